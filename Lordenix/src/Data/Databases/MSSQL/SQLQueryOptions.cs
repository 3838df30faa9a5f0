/*
 * Bundles the select, filter, sort and group parts of an MSSQL query with paging values. The
 * constructor creates every part, so a new instance has none of them null.
 */
using Lordenix.Data.Databases.LordenixDataProtocol;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Databases.MSSQL
{
    /// <summary>
    /// SQL Specific Query Options
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SQLQueryOptions : IQueryOptions
    {
        /// <summary>
        /// Chains to the main constructor with no database object.
        /// </summary>
        public SQLQueryOptions() : this(null)
        {
        }

        public SQLQueryOptions(IDatabaseObject DBObject)
        {
            this.Select = new SelectQueryOption();
            this.Filter = new FilterQueryOption();
            this.Sort = new SortQueryOption();            
            this.Group = new GroupQueryOption();
            this.DBObject = DBObject;
        }

        /// <summary>
        /// Excluded from JSON, so a deserialized instance has no DBObject until one is assigned.
        /// </summary>
        [JsonIgnore]
        public IDatabaseObject DBObject { get; set; }

        public SelectQueryOption Select { get; set; }

        public FilterQueryOption Filter { get; set; }

        public SortQueryOption Sort { get; set; }

        public GroupQueryOption Group { get; set; }
        public bool MultiDatabase { get; set; }
        public string Predefinition { get; set; }
        public string LiteralFilter { get; set; }
        /// <summary>
        /// Skip and Take start at 0 until set.
        /// </summary>
        public int Skip { get; set; }
        public int Take { get; set; }

    }
}
