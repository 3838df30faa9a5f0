/*
 * Contract for an AData request: raw text for table, select, filter, sort, distinct and search,
 * integer paging, parsed read-only Filters and Sorts, and the parameter dictionaries.
 */
using System.Collections.Generic;
using Lordenix.Data.Databases.LordenixDataProtocol;

namespace Lordenix.AData
{
    public interface IADataRequestOptions
    {
        string TableName { get; set; }

        string SelectString { get; set; }

        string Inlinecount { get; set; }

        int Skip { get; set; }

        int Take { get; set; }

        string FilterString { get; set; }

        List<FilterOption> Filters { get; }

        string SortString { get; set; }

        IEnumerable<SortModel> Sorts { get; }

        string Distinct { get; set; }

        bool CamelCaseString { get; set; }
        IDictionary<string, string> QueryStringParameters { get; set; }
        Dictionary<string, object> TemporaryParameters { get; set; }

        string SearchValue { get; set; }

        string SearchOperation { get; set; }

        string SearchExpr { get; set; }
    }
}
