/*
 * Builds a filtered SELECT over one table and runs it on the core's database. Both
 * GetResultByFilter overloads get their query from GetFilterQuery and pass it to FillTable, so
 * filter parsing and defaults are handled in one place.
 */
using System.Collections.Generic;
using System.Data;
using Lordenix.AData.Helpers;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.MSSQL;

namespace Lordenix.AData.Services
{
    public class ADataFilterService
    {
        public DataTable GetResultByFilter(string filterString, string tableName, LordenixCore core)
        {
            var query = GetFilterQuery(core, filterString, tableName);
            return core.Database.FillTable(query);
        }

        public DataTable GetResultByFilter(string filterString, string tableName, List<SQLJoinType> joins, List<string> columns, 
            LordenixCore core)
        {
            var query = GetFilterQuery(core, filterString, tableName, joins, columns);
            return core.Database.FillTable(query);
        }

        /// <summary>
        /// When joins or columns are null, no joins are added and every column is selected through
        /// "*". The filter string is turned into filter options by ADataHelper.ParseFilterString.
        /// </summary>
        public ConstructedQuery GetFilterQuery(LordenixCore core, string filerString, string tableName, List<SQLJoinType> joins = null, List<string> columns = null)
        {
            var queryOption =
                new SQLQueryOptions(core.Database)
                {
                    Select =
                    {
                        From = tableName,
                        Joins = joins ?? new List<SQLJoinType>(),
                        Columns = columns ?? new List<string> { "*" }
                    },
                    Filter = {Filters = ADataHelper.ParseFilterString(filerString)}
                };

            return core.Database.CreateSelectQuery(queryOption);
        }
    }
}
