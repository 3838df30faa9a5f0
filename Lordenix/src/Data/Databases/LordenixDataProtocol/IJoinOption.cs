/*
 * Describes a join to another table on a left and right column, with GetJoinString producing its
 * text.
 */
namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    public interface IJoinOption
    {
        string TableName { get; set; }
        string LeftColumn { get; set; }
        string RightColumn { get; set; }
        JoinType Join { get; set; }
        string GetJoinString();
    }
}
