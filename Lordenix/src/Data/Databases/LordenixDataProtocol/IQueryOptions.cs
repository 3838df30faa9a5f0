/*
 * Options a query carries: selection, filter, sort and grouping, a predefinition and a literal
 * filter as text, and Skip and Take counts.
 */
namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    public interface IQueryOptions
    {
        SelectQueryOption Select { get; set; }
        FilterQueryOption Filter { get; set; }
        SortQueryOption Sort { get; set; }
        GroupQueryOption Group { get; set; }
        string Predefinition { get; set; }
        string LiteralFilter { get; set; }
        int Skip { get; set; }
        int Take { get; set; }
    }
}
