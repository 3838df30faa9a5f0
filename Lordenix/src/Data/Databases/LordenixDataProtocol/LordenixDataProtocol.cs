/*
 * Query options that callers fill in and query code turns into SQL: select columns and joins,
 * grouping, and a tree of filter conditions. FilterOption turns its operator into an SQL fragment.
 * For LIKE and IN operators it registers the right-hand values as named parameters on the
 * ConstructedQuery it is given, so the returned text holds parameter names, not values. Plain
 * comparisons return only the symbol and leave the right-hand side to the caller. The parameters
 * exist only in that query's Values.
 */
using System;

using System.Collections.Generic;


using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    /// <summary>
    /// Top-level list of conditions; AddCondition appends to it in order.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FilterQueryOption
    {
        public FilterQueryOption()
        {
            this.Filters = new List<FilterOption>();
        }

        public List<FilterOption> Filters { get; set; }

        public void AddCondition(FilterOption sub)
        {
            this.Filters.Add(sub);
        }
    }

    [ExcludeFromCodeCoverage]
    public class GroupQueryOption
    {
        public GroupQueryOption()
        {
            this.GroupBy = new List<string>();
        }

        public List<string> GroupBy { get; set; }
    }

    /// <summary>
    /// One condition, Left Operator Right, joined to its neighbours by Conjunction, with nested
    /// SubConditions. Both constructors create SubConditions, so AddSubCondition can be called
    /// straight away.
    /// </summary>
    public class FilterOption
    {
        public FilterOption()
        {
            this.SubConditions = new List<FilterOption>();
        }

        /// <summary>
        /// When no conjunction is given, the condition is joined with AND.
        /// </summary>
        public FilterOption(string left, Operators op, string right, Conjunction con = Conjunction.AND)
        {
            this.SubConditions = new List<FilterOption>();
            this.Left = left;
            this.Operator = op;
            this.Right = right;

            this.Conjunction = con;
        }

        public string Left { get; set; }

        public string Right { get; set; }

        public Operators Operator { get; set; }

        public Conjunction Conjunction { get; set; }

        public List<FilterOption> SubConditions { get; set; }

        /// <summary>
        /// When set, GetInList puts Right into the IN list verbatim instead of splitting it into
        /// parameters.
        /// </summary>
        public bool UseUnsafeLiteral { get; set; }

        public void AddSubCondition(FilterOption sub)
        {
            SubConditions.Add(sub);
        }

        /// <summary>
        /// Maps Operator to its SQL text, and any unlisted value falls back to "=". Each LIKE or
        /// parameterised IN call adds new entries to query.Values. Values is a dictionary, so its
        /// Add throws if a generated name is already present.
        /// </summary>
        public string GetOperator(ConstructedQuery query)
        {

            string paramName;

            switch (this.Operator)
            {

                case Operators.Equal:
                    return "=";

                case Operators.NotEqual:
                    return "!=";

                case Operators.Greater:
                    return ">";

                case Operators.Lesser:
                    return "<";

                case Operators.GreaterOrEqual:
                    return ">=";

                case Operators.LesserOrEqual:
                    return "<=";
                // Contains wraps Right in % on both sides: Right "abc" becomes the parameter value
                // "%abc%", and the result is "LIKE " followed by the generated name.
                case Operators.Contains:
                    paramName = query.GetUniqueParamName();
                    query.Values.Add(paramName, "%" + this.Right + "%");
                    return "LIKE " + paramName;
                case Operators.DoesNotContain:
                    paramName = query.GetUniqueParamName();
                    query.Values.Add(paramName, "%" + this.Right + "%");
                    return "NOT LIKE " + paramName;
                // StartsWith and EndsWith put the wildcard on one side only, giving "abc%" and
                // "%abc".
                case Operators.StartsWith:
                    paramName = query.GetUniqueParamName();
                    query.Values.Add(paramName, this.Right + "%");
                    return "LIKE " + paramName;
                case Operators.EndsWith:
                    paramName = query.GetUniqueParamName();
                    query.Values.Add(paramName, "%" + this.Right);
                    return "LIKE " + paramName;
                case Operators.In:
                    return string.Format("IN ({0})", this.GetInList(query));
                case Operators.NotIn:
                    return "NOT IN (" + this.GetInList(query) + ")";
                // Right is appended as is, so it must already contain the parenthesised subquery
                // text.
                case Operators.NotInQuery:
                    return "NOT IN " + this.Right;
                default:
                    return "=";
            }
        }

        /// <summary>
        /// Returns the generated parameter names joined by ", ", one name per item from
        /// SplitInValues, and binds each name to its item in query.Values. "a,b" yields two names.
        /// </summary>
        private string GetInList(ConstructedQuery query)
        {
            if (this.UseUnsafeLiteral)
            {
                return this.Right;
            }

            var names = new List<string>();

            foreach (var item in SplitInValues(this.Right))
            {
                var paramName = query.GetUniqueParamName();
                query.Values.Add(paramName, item);
                names.Add(paramName);
            }

            return string.Join(", ", names);
        }

        /// <summary>
        /// Splits an IN list on commas outside single quotes. Unquoted items are trimmed. Quoted
        /// items keep their text exactly, a doubled quote is read as one quote, and anything after
        /// the closing quote up to the next comma is dropped. Trace: "1,'a,b','it''s'" gives "1",
        /// "a,b" and "it's". Null or whitespace input gives an empty list, and a trailing comma
        /// yields a final empty item.
        /// </summary>
        private static List<string> SplitInValues(string list)
        {
            var values = new List<string>();

            if (string.IsNullOrWhiteSpace(list))
            {
                return values;
            }

            var current = new System.Text.StringBuilder();
            // quoted marks that the current item used quotes, so it is not trimmed and later stray
            // characters are ignored; inQuotes tracks whether the scan is inside the quotes.
            var quoted = false;
            var inQuotes = false;

            for (var i = 0; i < list.Length; i++)
            {
                var c = list[i];

                if (inQuotes)
                {
                    if (c != '\'')
                    {
                        current.Append(c);
                    }
                    else if (i + 1 < list.Length && list[i + 1] == '\'')
                    {
                        // A quote followed by another quote inside a quoted item is an escaped
                        // quote; i is advanced so the second quote is not read again.
                        current.Append('\'');
                        i++;
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else if (c == '\'')
                {
                    inQuotes = true;
                    quoted = true;
                }
                else if (c == ',')
                {
                    values.Add(quoted ? current.ToString() : current.ToString().Trim());
                    current.Clear();
                    quoted = false;
                }
                else if (!quoted)
                {
                    current.Append(c);
                }
            }

            // The last item has no trailing comma, so it is added after the loop.
            values.Add(quoted ? current.ToString() : current.ToString().Trim());

            return values;
        }

        /// <summary>
        /// Throws InvalidOperationException for any value other than AND or OR.
        /// </summary>
        public string GetConjunction()
        {
            switch (this.Conjunction)
            {
                case Conjunction.AND:
                    return "AND";
                case Conjunction.OR:
                    return "OR";
                default:
                    throw new InvalidOperationException("Conjunction not set !");
            }
        }
    }

    /// <summary>
    /// Columns and Joins start as empty lists, while Schema, From and Query start null.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SelectQueryOption
    {
        public List<string> Columns { get; set; } = new List<string>();

        public string Schema { get; set; }

        public string From { get; set; }

        public string Query { get; set; }

        public List<Data.Databases.MSSQL.SQLJoinType> Joins { get; set; } = new List<Data.Databases.MSSQL.SQLJoinType>();
    }
}
