/*
 * Holds the ordering for a query as a list of column-and-direction pairs, kept in the order
 * AddOption is called. Each pair can turn its descending flag into a direction keyword, "DESC" for
 * true and "ASC" for false.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    [ExcludeFromCodeCoverage]
    public class SortOption
    {
        public string ColumnName { get; set; }
        public bool IsDescending { get; set; }

        public SortOption(string ColName, bool isDesc)
        {
            ColumnName = ColName;
            IsDescending = isDesc;
        }

        public string GetDirection()
        {
            return IsDescending ? "DESC" : "ASC";
        }
    }

    [ExcludeFromCodeCoverage]
    public class SortQueryOption
    {
        public List<SortOption> SortBy { get; set; }

        public SortQueryOption()
        {
            SortBy = new List<SortOption>();
        }

        public void AddOption(SortOption option)
        {
            SortBy.Add(option);
        }
    }
}
