/*
 * Static helpers that turn the text parts of an ADataRequestOptions into query structures and
 * back. Filter, sort and URL-parameter strings are parsed into FilterOption lists, SortModel
 * sequences and dictionaries, and GetOperator and GetStringOperator map operator text to the
 * Operators enum both ways. GetSQLQueryOptions copies the registered SQLQueryOptions for a table
 * from the ADataManager singleton, and DefaultDbSelector picks the database. GetRowCount wraps the
 * built select query in a COUNT(*) bound with the same constant, temporary and URL parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Newtonsoft.Json;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.AData.Services;
using Lordenix.AData.Models;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;

namespace Lordenix.AData.Helpers
{
    public class ADataHelper
    {
        /// <summary>
        /// Matches a comma only when an even number of double quotes follows it up to the end, so
        /// only commas outside quoted text split. For example, ["Name","=","a,b"] splits into three
        /// parts and leaves the comma inside "a,b" alone.
        /// </summary>
        public const string FilterRegEx = @",(?=(?:(?:[^""]*""){2})*[^""]*$)";

        /// <summary>
        /// Renames every column in place through the ToJsonFormat string extension; the rows are
        /// untouched.
        /// </summary>
        public static void ToJsonFormat(ref DataTable table)
        {
            for (var i = 0; i < table.Columns.Count; i++)
            {
                table.Columns[i].ColumnName = table.Columns[i].ColumnName.ToJsonFormat();
            }
        }
        public static SQLQueryOptions GetSQLQueryOptions(ADataRequestOptions adataOptions)
        {

            // An unknown table name is logged as a KeyNotFoundException and yields null, which
            // DefaultDbSelector in turn maps to a null database.
            if (!ADataManager.GetInstance().Data.ContainsKey(adataOptions.TableName))
            {
                var core = ModelCoreProviderHelper.CoreFetcher.Invoke();
                core.LogManager.Write(new KeyNotFoundException("Adata tablename: '" + adataOptions.TableName + "' was not found." ), "");
                return null;
            }
            // The JSON round trip gives the caller its own copy, so later edits do not touch the
            // registered options. DBObject is then set back from the registered entry so the copy
            // uses that same database object.
            var options = JsonConvert.DeserializeObject<SQLQueryOptions>(JsonConvert.SerializeObject(ADataManager.GetInstance().Data[adataOptions.TableName]));
            options.DBObject = ADataManager.GetInstance().Data[adataOptions.TableName].DBObject;

            return options;
        }
        /// <summary>
        /// Returns null when no options were found, the table's own DBObject for single-database
        /// tables, and the core's current Database when MultiDatabase is set.
        /// </summary>
        public static IDatabaseObject DefaultDbSelector(ADataRequestOptions adataOptions, SQLQueryOptions options)
        {
            if (options == null)
                return null;
            if (!options.MultiDatabase)
                return options.DBObject;
            var core = ModelCoreProviderHelper.CoreFetcher.Invoke();
            return core.Database;
        }
        public static long GetRowCount(SQLQueryOptions qryOptions, ADataRequestOptions adataOptions, IDatabaseObject dbObject)
        {
            // Copied by JSON round trip so that clearing sorts and paging here leaves the caller's
            // options unchanged. Without Skip and Take, the inner select yields the whole filtered
            // set to be counted.
            SQLQueryOptions countOptions = JsonConvert.DeserializeObject<SQLQueryOptions>(JsonConvert.SerializeObject(qryOptions));
            countOptions.Sort.SortBy.Clear();
            countOptions.Take = 0;
            countOptions.Skip = 0;

            string countQueryString = string.Empty;
            // Predefinition text is moved in front of the COUNT wrapper rather than left inside
            // the subquery built from countOptions.
            if (!string.IsNullOrWhiteSpace(countOptions.Predefinition))
            {
                countQueryString = countOptions.Predefinition + Environment.NewLine;
                countOptions.Predefinition = string.Empty;
            }
            var countQuery = dbObject.CreateSelectQuery(countOptions);

            ADataManager.GetInstance().ConstantParameters.ToList().ForEach(x => countQuery.Values.Add(x.Key, x.Value));
            adataOptions.TemporaryParameters.ToList().ForEach(x => countQuery.Values.Add(x.Key, x.Value));
            // Each URL parameter is bound as a value, and every DECLARE piece of the predefinition
            // that mentions its key is dropped, so the script does not also declare a variable
            // passed as a parameter.
            adataOptions.UrlParameters.ToList().ForEach(x =>
            {
                countQuery.Values.Add(x.Key, x.Value);
                countQueryString = UpdateQueryWithPredefinition(x,countQueryString);
            });
            // For example, SELECT a FROM t WHERE b = @p becomes SELECT COUNT(*) FROM (SELECT a
            // FROM t WHERE b = @p) x after any kept predefinition, and the scalar result is parsed
            // as a long.
            countQueryString += string.Format("SELECT COUNT(*) FROM (" + countQuery.Query + ") x");
            return long.Parse(dbObject.RunScalar(countQueryString, countQuery.Values).ToString());
        }

        public static string UpdateQueryWithPredefinition(KeyValuePair<string,object> parameter, string queryString)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            var qry = queryString.Split(new string[] { "DECLARE" }, StringSplitOptions.RemoveEmptyEntries);
            foreach(var part in qry)
            {
                if (!part.Contains(parameter.Key))
                {
                    sb.Append("DECLARE" + part);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Surrounding spaces and case are ignored, so " StartsWith " gives StartsWith. Any
        /// unrecognised text falls back to Equal rather than failing.
        /// </summary>
        public static Operators GetOperator(string opStr)
        {
            switch (opStr.Trim().ToLower())
            {
                case "=":
                    return Operators.Equal;
                case "<>":
                    return Operators.NotEqual;
                case ">":
                    return Operators.Greater;
                case "<":
                    return Operators.Lesser;
                case ">=":
                    return Operators.GreaterOrEqual;
                case "<=":
                    return Operators.LesserOrEqual;
                case "startswith":
                    return Operators.StartsWith;
                case "endswith":
                    return Operators.EndsWith;
                case "contains":
                    return Operators.Contains;
                case "notcontains":
                    return Operators.DoesNotContain;
                case "in":
                    return Operators.In;
                case "notin":
                    return Operators.NotIn;
            }
            return Operators.Equal;
        }

        /// <summary>
        /// Inverse of GetOperator: it produces the lowercase text that GetOperator reads back and
        /// is used when ParseFilterOptions rebuilds a filter string. An unlisted enum value becomes
        /// "=".
        /// </summary>
        public static string GetStringOperator(Operators op)
        {
            switch (op)
            {
                case Operators.Equal:
                    return "=";
                case Operators.NotEqual:
                    return "<>";
                case Operators.Greater:
                    return ">";
                case Operators.Lesser:
                    return "<";
                case Operators.GreaterOrEqual:
                    return ">=";
                case Operators.LesserOrEqual:
                    return "<=";
                case Operators.StartsWith:
                    return "startswith";
                case Operators.EndsWith:
                    return "endswith";
                case Operators.Contains:
                    return "contains";
                case Operators.DoesNotContain:
                    return "notcontains";
                case Operators.In:
                    return "in";
                case Operators.NotIn:
                    return "notin";
            }
            return "=";

        }
        public static IEnumerable<SortModel> ParseSortString(string sortString)
        {
            // Text without a colon, such as "Name", becomes a single descending sort on that
            // selector. Anything containing a colon is read as a JSON array of SortModel. Null or
            // blank input deserializes to nothing, so the result is an empty sequence.
            var result = sortString?.ToCharArray().Contains(':') == false && !string.IsNullOrWhiteSpace(sortString) ?
                            new[] { new SortModel() { selector = sortString, desc = true } } :
                             JsonConvert.DeserializeObject<IEnumerable<SortModel>>(sortString ?? "");
            return result ?? Enumerable.Empty<SortModel>();
        }
        public static string ParseFilterOptions(List<FilterOption> options)
        {
            string result = string.Empty;

            foreach (var f in options)
            {
                // In and NotIn lists have their commas turned into semicolons; ParseFilterString
                // turns semicolons back into commas.
                string value = f.Operator == Operators.In || f.Operator == Operators.NotIn ? f.Right.Replace(',', ';') : f.Right;
                if (string.IsNullOrEmpty(result))
                {
                    result = f.Left + "," + GetStringOperator(f.Operator) + ",\"" + value + "\"";
                }
                else
                {
                    // For example, Age > 30 followed by OR Name = Bob gives
                    // [Age,>,"30",OR,"Name",=,"Bob"]. The first entry has no conjunction, and each
                    // later one is preceded by its own; an empty list gives "[]".
                    result = string.Format("{0},{1},\"{2}\",{3},\"{4}\"", result, f.Conjunction, f.Left, GetStringOperator(f.Operator), value);
                }
            }
            return "[" + result + "]";
        }

        public static Dictionary<string, object> ParseUrlParametersString(string urlParametersString)
        {
            var result = new Dictionary<string, object>();
            if (urlParametersString == null)
                return result;
            // Brackets and quotes are stripped and the rest is read as alternating key,value
            // pairs. For example, ["@id","5","@name","x"] gives @id→"5" and @name→"x"; values stay
            // strings, and a comma inside a value is taken as a separator.
            string data = urlParametersString.Replace("[", "").Replace("]", "").Replace("\"", "");
            if (string.IsNullOrWhiteSpace(data))
                return result;
            var split = data.Split(',');
            for (var i = 0; i < split.Count(); i += 2)
            {
                var selector = split[i];
                var value = split[i + 1];
                result.Add(selector, value);
            }

            return result;
        }

        public static List<FilterOption> ParseFilterString(string filterString)
        {
            List<FilterOption> result = new List<FilterOption>();
            if (filterString == null || string.IsNullOrWhiteSpace(filterString))
                return result;
            // Splits on commas outside quotes, then removes brackets and quotes from each token,
            // leaving a flat list read as column, operator, value.
            var filters = Regex.Split(filterString, FilterRegEx);
            if (filters.Length < 0)
                return result;
            for (var i = 0; i < filters.Length; i++)
            {
                var trimmed = filters[i].Replace("[", "");
                trimmed = trimmed.Replace("]", "");
                trimmed = trimmed.Replace("\"", "");
                filters[i] = trimmed;
            }
            // An OR or AND token (in any case) sets the conjunction of the triple after it. i is
            // moved past the token so that the loop's += 3 lands on the next conjunction. For
            // example, Age,>,30,or,Name,=,Bob gives Age > 30 with AND, then Name = Bob with OR.
            for (var i = 0; i < filters.Count(); i += 3)
            {
                var conjunction = filters[i].ToLower();
                switch (conjunction)
                {
                    case "or":
                        i++;
                        if (filters.Count() < i + 2)
                            continue;
                        result.Add(new FilterOption(filters[i], GetOperator(filters[i + 1]), filters[i + 2].Replace(';', ','), Data.Databases.LordenixDataProtocol.Conjunction.OR));
                        continue;
                    case "and":
                        i++;
                        if (filters.Count() < i + 2)
                            continue;
                        result.Add(new FilterOption(filters[i], GetOperator(filters[i + 1]), filters[i + 2].Replace(';', ','), Data.Databases.LordenixDataProtocol.Conjunction.AND));
                        continue;
                }

                // The first triple without a conjunction defaults to AND. A two-token filter such
                // as ["Id","5"] is read as Id = 5, without the semicolon-to-comma step.
                if (result.Count == 0)
                {
                    if (filters.Count() == 2)
                        result.Add(new FilterOption(filters[i], GetOperator("="), filters[i + 1], Data.Databases.LordenixDataProtocol.Conjunction.AND));
                    else if (filters.Count() >= i + 2)
                        result.Add(new FilterOption(filters[i], GetOperator(filters[i + 1]), filters[i + 2].Replace(';', ','), Data.Databases.LordenixDataProtocol.Conjunction.AND));
                }
                else
                {
                    // Later triples without an OR or AND token are joined with AND as well.
                    if (filters.Count() >= i + 2)
                        result.Add(new FilterOption(filters[i], GetOperator(filters[i + 1]), filters[i + 2].Replace(';', ','), Data.Databases.LordenixDataProtocol.Conjunction.AND));
                }
            }
            return result;
        }
    }
}
