/*
 * Request options whose raw strings are filled from an HTTP request. UrlParameters, Filters and
 * Sorts are parsed by ADataHelper on first read and then cached. Filters and Sorts are left out of
 * JSON, so a serialized copy carries their raw strings instead.
 */
using Lordenix.AData.Helpers;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Lordenix.AData.Models
{
    public class ADataRequestOptions : IADataRequestOptions
    {
        #region Properties

        public string TableName { get; set; }
        public string SelectString { get; set; }
        public string Inlinecount { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string FilterString { get; set; }
        public string SortString { get; set; }
        public string Distinct { get; set; }
        public bool CamelCaseString { get; set; }
        public string UrlParametersString { get; set; }
        public IDictionary<string, string> QueryStringParameters { get; set; } 
        public Dictionary<string, object> TemporaryParameters { get; set; }

        public Dictionary<string, object> UrlParameters
        {
            get
            {
                // Parsed once and cached, so setting UrlParametersString after the first read no
                // longer changes the result.
                return urlParameters ?? (urlParameters = ADataHelper.ParseUrlParametersString(UrlParametersString));
            }
        }

        public string SearchValue { get; set; }

        public string SearchOperation { get; set; }
        

        public string SearchExpr { get; set; }
        #endregion
        #region virtual Properties
        /// <summary>
        /// Cached in the same way: the first read fixes the list, so FilterString must be set
        /// before Filters is used, and edits to the returned list change the cached one.
        /// </summary>
        [JsonIgnore]
        public List<FilterOption> Filters
        {
            get
            {
                return filters ?? (filters = ADataHelper.ParseFilterString(FilterString));
            }
        }
        [JsonIgnore]
        public IEnumerable<SortModel> Sorts
        {
            get
            {
                return sorts ?? (sorts = ADataHelper.ParseSortString(SortString));
            }
        }
        #endregion
        
        #region Datas

        IEnumerable<SortModel> sorts;

        List<FilterOption> filters;

        private Dictionary<string, object> urlParameters;
        #endregion

        /// <summary>
        /// TemporaryParameters starts empty so the request extensions can add header values
        /// directly; QueryStringParameters starts null.
        /// </summary>
        public ADataRequestOptions()
        {
            TemporaryParameters = new Dictionary<string, object>();
        }
    }
}
