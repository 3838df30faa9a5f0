using System.Collections.Generic;

namespace Lordenix.Data.Databases
{
    /// <summary>
    /// A query text together with the parameter values it refers to (key = parameter name including the @).
    /// </summary>
    public class ConstructedQuery
    {
        public ConstructedQuery()
        {
            this.Values = new Dictionary<string, object>();
        }

        public ConstructedQuery(string query) : this()
        {
            this.Query = query;
        }

        public string Query { get; set; }

        public Dictionary<string, object> Values { get; set; }

        /// <summary>
        /// Returns a parameter name that is not yet used by this query's values.
        /// </summary>
        public string GetUniqueParamName()
        {
            int index = this.Values.Count;
            string name = "@Param" + index;

            while (this.Values.ContainsKey(name))
            {
                ++index;
                name = "@Param" + index;
            }

            return name;
        }
    }
}
