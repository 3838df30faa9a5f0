/*
 * Answers an OData-style HTTP request against a registered data store and returns the rows with a
 * total count. GetODataMetadataByRequests reads options from the GET query or POST body and
 * resolves query options and a database through ADataManager. Custom processors adjust these
 * before and after the request's own select, sort and filter settings are merged in, and then the
 * rows are counted and fetched. Column lists sent by the client must match a regular expression
 * before they go into the query.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Lordenix.AData.Extensions;
using Lordenix.AData.Helpers;
using Lordenix.Data.Databases.MSSQL;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Lordenix.AData.Models;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Helpers;

namespace Lordenix.AData.Services
{
    public class ADataRequestService
    {
        // HTTP GET /ADataRequest/Procedure/parameters?$filter=AccountID eq 100&$orderby=MessageDate asc&$take=20&$skip=0&$inlinecount=allpages
        public ODataMetadata GetODataMetadataByRequests(HttpRequestMessage request, long authenticatedUserId = -1, IDatabaseObject customDbObject = null)
        {
            ADataManager.GetInstance().Setup();

            ADataRequestOptions aDataRequestOptions;
            // Only GET and POST are handled; any other verb throws NotImplementedException.
            if(request.Method == HttpMethod.Get)
            {
                aDataRequestOptions = request.GetAdataOptionsFromGetRequest<ADataRequestOptions>();
            } else if(request.Method == HttpMethod.Post)
            {
                aDataRequestOptions = request.GetAdataOptionsFromPostRequest<ADataRequestOptions>();
            } else
            {
                throw new System.NotImplementedException("AData http request method");
            }

            // Create a new search filter when the search value is not empty
            //keep Contains keyword for backward compatibility
            if (!string.IsNullOrWhiteSpace(aDataRequestOptions.SearchValue))
            {
                // Each comma-separated search expression becomes its own Contains filter on the
                // same search value, joined by OR. For example, SearchExpr "Name,City" with value
                // "ab" adds two filters.
                foreach (var searchString in aDataRequestOptions.SearchExpr.Split(','))
                {
                    aDataRequestOptions.Filters.Add(new FilterOption()
                    {
                        Left = searchString,
                        Operator = Operators.Contains,
                        Right = aDataRequestOptions.SearchValue,
                        Conjunction = Conjunction.OR
                    });
                }
            }

			// Injecting authenticatedUser Id
			aDataRequestOptions.TemporaryParameters.Add("@AuthenticatedUser", authenticatedUserId.ToString());

            var options = ADataManager.GetInstance().SqlQueryOptionsProvider(aDataRequestOptions);

            // A database object passed in by the caller takes precedence over DatabaseProvider.
            var db = customDbObject ?? ADataManager.GetInstance().DatabaseProvider(aDataRequestOptions, options);

            // A null database gives a one-row table with an Error column and Count 1 instead of an
            // exception.
            if (db == null)
            {
                var dt = new DataTable();
                dt.Columns.Add("Error");
                dt.Rows.Add($"Table '{aDataRequestOptions.TableName}' is either not available or allowed on the server.");

                return new ODataMetadata()
                {
                    Results = dt,
                    Count = 1
                };
            }

            // PreProcess runs before the request's select, sort and filter settings are merged
            // into options.
            foreach (var processor in ADataManager.GetInstance().CustomProcessors)
            {
                processor.PreProcess(request.RequestUri.Query, aDataRequestOptions, options);
            }

            // A Distinct request skips the rest of the method. It selects only the distinct
            // columns from the store's FROM clause, with no filters, sorting or paging, and
            // returns Count 0.
            if (!string.IsNullOrWhiteSpace(aDataRequestOptions.Distinct))
            {
                if (!IsColumnList(aDataRequestOptions.Distinct))
                {
                    throw new ArgumentException("Invalid distinct column list.");
                }
                var distinctOptions = new SQLQueryOptions(db)
                {
                    Select =
                    {
                        From = options.Select.From,
                        Columns = new List<string>
                        {
                            $"DISTINCT {aDataRequestOptions.Distinct}"
                        }
                    }
                };

                var distinctQuery = db.CreateSelectQuery(distinctOptions);

                var distResult = db.FillTable(distinctQuery);
                return new ODataMetadata()
                {
                    Results = distResult,
                    Count = 0
                };
            }
            if (!string.IsNullOrWhiteSpace(aDataRequestOptions.SelectString))
            {
                if (!IsColumnList(aDataRequestOptions.SelectString))
                {
                    throw new ArgumentException("Invalid select column list.");
                }
                // The validated list replaces the store's columns and is split at every comma.
                options.Select.Columns = aDataRequestOptions.SelectString.Split(',').ToList();
            }

						// The WITH (NOLOCK) hint is added unless the FROM text already contains
						// NOLOCK anywhere.
						if (!options.Select.From.Contains("NOLOCK"))
						{
							options.Select.From += " WITH (NOLOCK)";
						}

            options.Skip = aDataRequestOptions.Skip;
            options.Take = aDataRequestOptions.Take;

            // Client sorts replace the store's default sort order rather than extending it. When
            // the client sends no sorts, the defaults stay.
            if (aDataRequestOptions.Sorts != null && aDataRequestOptions.Sorts.Any() )
            {
                options.Sort.SortBy.Clear();
                foreach (var sort in aDataRequestOptions.Sorts)
                {
                    options.Sort.AddOption(new SortOption(sort.selector, sort.desc));
                }
            }

            // The store's filters are folded into the first of them as sub-conditions, and the
            // request's filters are folded the same way. This changes those first objects and
            // leaves at most two top-level filters: the store's group, then the request's group.
            FilterOption filter = null;
            if (options.Filter.Filters.Any())
            {
                filter = options.Filter.Filters[0];
                for (int i = 1; i < options.Filter.Filters.Count; i++)
                {
                    filter.AddSubCondition(options.Filter.Filters[i]);
                }
            }

            FilterOption redundantFilter = null;
            if (aDataRequestOptions.Filters.Any())
            {
                redundantFilter = aDataRequestOptions.Filters[0];
                for (int i = 1; i < aDataRequestOptions.Filters.Count; i++)
                {
                    redundantFilter.AddSubCondition(aDataRequestOptions.Filters[i]);
                }
            }

            options.Filter.Filters.Clear();
            if (filter != null)
            {
                options.Filter.Filters.Add(filter);
            }

            if (redundantFilter != null)
            {
                options.Filter.Filters.Add(redundantFilter);
            }

            // PostProcess receives the final options, just before the count is taken and the query
            // is built.
            foreach (var processor in ADataManager.GetInstance().CustomProcessors)
            {
                processor.PostProcess(request.RequestUri.Query, aDataRequestOptions, options);
            }

            // The count is taken before the main query runs. With Inlinecount "countOnly", only
            // the count is returned and Results is null.
            var count = ADataHelper.GetRowCount(options, aDataRequestOptions, db);
            if (aDataRequestOptions.Inlinecount == "countOnly")
            {
                return new ODataMetadata()
                {
                    Results = null,
                    Count = count
                };
            }

            var predefinitionResult = string.Empty;

            // Execute a stored procedure with a predefined query
            if (!string.IsNullOrWhiteSpace(options.Predefinition))
            {
                // Each URL parameter is applied to the predefinition text in turn by
                // UpdateQueryWithPredefinition.
                if (aDataRequestOptions.UrlParameters.Any())
                {
                    aDataRequestOptions.UrlParameters.ToList().ForEach(x =>
                    {
                        options.Predefinition = ADataHelper.UpdateQueryWithPredefinition(x, options.Predefinition);
                    });
                }
                
                // The finished predefinition is held aside and cleared from options before
                // CreateSelectQuery. It is then put in front of the generated query text,
                // separated by a newline.
                predefinitionResult = options.Predefinition + Environment.NewLine;
                options.Predefinition = string.Empty;
            }

            var query = db.CreateSelectQuery(options);

            // Constant parameters, then temporary ones, then URL parameters are added as query
            // values. The temporary set holds @AuthenticatedUser as a string, which is -1 when no
            // user id was passed.
            ADataManager.GetInstance().ConstantParameters.ToList().ForEach(x =>
            {
                query.Values.Add(x.Key, x.Value);
            });

            aDataRequestOptions.TemporaryParameters.ToList().ForEach(x =>
            {
                query.Values.Add(x.Key, x.Value);
            });

            aDataRequestOptions.UrlParameters.ToList().ForEach(x =>
            {
                query.Values.Add(x.Key, x.Value);
            });

            query.Query = predefinitionResult + query.Query;
            var result = db.FillTable(query);

            if (aDataRequestOptions.CamelCaseString)
            {
                // The result table is passed by ref, so ToJsonFormat may replace it.
                ADataHelper.ToJsonFormat(ref result);
            }

            return new ODataMetadata()
            {
                Results = result,
                Count = count
            };
        }

        // A column list item is a column (a.b, [a b], a.*, *), a number, a quoted text or a function
        // of those (one level of nesting), optionally named by "alias = item" or "item [AS] alias".
        private const string Identifier = @"(\[[^\[\]]+\]|[\p{L}_][\w@$#]*)";
        /// <summary>
        /// A column is "*", or identifiers joined by dots with an optional trailing ".*". For
        /// example, dbo.Orders.* and [Order Lines].Qty both match.
        /// </summary>
        private const string Column = @"(\*|" + Identifier + @"(\.(" + Identifier + @"|\*))*)";
        /// <summary>
        /// Values also cover signed numbers such as -3 or 1.5, and single-quoted text with an
        /// optional N prefix that contains no quote inside.
        /// </summary>
        private const string Value = @"(" + Column + @"|-?\d+(\.\d+)?|N?'[^']*')";
        private const string Call = Identifier + @"\s*\(\s*(" + Value + @"(\s*,\s*" + Value + @")*)?\s*\)";
        private const string Argument = @"(" + Call + "|" + Value + ")";
        /// <summary>
        /// A term may be a function whose arguments are themselves single calls, which allows one
        /// level of nesting. For example, ISNULL(LEFT(Name, 3), 'x') matches.
        /// </summary>
        private const string Term = @"(" + Identifier + @"\s*\(\s*(" + Argument + @"(\s*,\s*" + Argument + @")*)?\s*\)|" + Value + ")";
        /// <summary>
        /// An item is either "alias = term", or a term followed by an optional alias with or
        /// without AS, with whitespace allowed around it.
        /// </summary>
        private const string Item = @"\s*(" + Identifier + @"\s*=\s*" + Term + "|" + Term + @"(\s+(AS\s+)?" + Identifier + @")?)\s*";

        /// <summary>
        /// The pattern is anchored at both ends and ignores case, so the whole string must be a
        /// comma-separated list of items. Anything outside these forms, such as a semicolon outside
        /// quotes, fails the match.
        /// </summary>
        private static readonly Regex ColumnListPattern = new Regex("^" + Item + "(," + Item + ")*$", RegexOptions.IgnoreCase);

        private static bool IsColumnList(string value)
        {
            return ColumnListPattern.IsMatch(value);
        }
    }
}
