/*
 * Builds ADataRequestOptions-derived request objects from an incoming HTTP request: from the JSON
 * body for POST, or from query-string keys such as $table, $filter, $skip and $top for GET. Both
 * paths then copy each header whose name starts with the prefix into TemporaryParameters under an
 * @-prefixed lowercase key, which is the form GetRowCount later adds to the query values.
 */
using Lordenix.AData.Helpers;
using Lordenix.AData.Models;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace Lordenix.AData.Extensions
{
    public static class HttpRequestMessageExtensions
    {
        /// <summary>
        /// Compared against the lowercased header name, so the prefix must stay lowercase to match
        /// anything.
        /// </summary>
        static readonly string tempVarPrefix = "as-adata-";

        public static T GetAdataOptionsFromPostRequest<T>(this HttpRequestMessage request) where T : ADataRequestOptions, new()
        {
            var adataOptions = JsonConvert.DeserializeObject<T>(request.Content.ReadAsStringAsync().Result);
            foreach (var keyValue in request.Headers)
            {
                if (keyValue.Key.ToLower().StartsWith(tempVarPrefix))
                {
                    string tempKey = keyValue.Key.Substring(tempVarPrefix.Length);
                    // The prefix is cut from the original name and the rest is lowercased. For
                    // example, header As-Adata-UserId: 5 becomes key "@userid" with value "5", and
                    // only the first value of a multi-valued header is kept.
                    adataOptions.TemporaryParameters.Add("@" + tempKey.ToLower(), keyValue.Value.FirstOrDefault());
                }
            }
            return adataOptions;
        }

        public static T GetAdataOptionsFromGetRequest<T>(this HttpRequestMessage request) where T: ADataRequestOptions, new()
        {
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.RequestUri.Query);
            // ParseQueryString puts bare values without '=' under a null key; removing them leaves
            // only named keys for the lookups and for QueryStringParameters.
            queryString.Remove(null);
            // $useCamelCase counts as true only for the text "true" in any case.
            // QueryStringParameters keeps the whole query, including the $ keys read into the
            // other properties.
            T adataOptions = new T()
            {
                TableName = queryString.GetOrDefault<string>("$table", null),
                SelectString = queryString.GetOrDefault<string>("$select", null),
                Inlinecount = queryString.GetOrDefault<string>("$inlinecount", null),
                FilterString = queryString.GetOrDefault<string>("$filter", null),
                SortString = queryString.GetOrDefault<string>("$orderBy", null),
                Distinct = queryString.GetOrDefault<string>("$distinct", null),
                CamelCaseString = queryString.GetOrDefault("$useCamelCase", "false").ToLower() == "true",
                QueryStringParameters = queryString.ToDictionary(),
                SearchValue = queryString.GetOrDefault<string>("searchValue", null),
                SearchOperation = queryString.GetOrDefault<string>("searchOperation", null),
                SearchExpr = queryString.GetOrDefault<string>("searchExpr", null),
                UrlParametersString = queryString.GetOrDefault<string>("$params", null)
            };
            foreach (var keyValue in request.Headers)
            {
                if (keyValue.Key.ToLower().StartsWith(tempVarPrefix))
                {
                    string tempKey = keyValue.Key.Substring(tempVarPrefix.Length);
                    adataOptions.TemporaryParameters.Add("@" + tempKey.ToLower(), keyValue.Value.FirstOrDefault());
                }
            }
            int result;
            // $skip and $top are applied only when they parse as integers; otherwise Skip and Take
            // keep whatever value the new T has.
            if (int.TryParse(queryString.Get("$skip"), out result))
                adataOptions.Skip = result;
            if (int.TryParse(queryString.Get("$top"), out result))
                adataOptions.Take = result;
            return adataOptions;
        }
    }
}
