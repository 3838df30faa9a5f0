/*
 * Runs lookups against the workflow database. It checks whether a named table exists, and it finds
 * which user ids are linked through the delegation table, in either direction. Each method uses
 * the passed db when one is given, otherwise FlowManager.Database, and sends its input as a
 * parameter.
 */
using Lordenix.Data.Databases;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Evoflow
{
    public class DataLookup
    {
        /// <summary>
        /// Yields 1 or 0. INFORMATION_SCHEMA.TABLES lists views as well as tables and matches on
        /// name only, in any schema, so a view such as AgentView also counts as existing.
        /// </summary>
        private static readonly string tableExistQuery = @"IF (EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES
                                                        WHERE  TABLE_NAME = @tableName))
                                                            select 1;
                                                        ELSE
	                                                        select 0;";

        public static bool DoesTableExist(string tableName, IDatabaseObject db = null)
        {
            var targetDb = db == null ? FlowManager.Database : db;

            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("@tableName", tableName);

            if (targetDb.RunScalar<int>(tableExistQuery, parms) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the DeligatorID of each row whose DeligateeID is userID, that is, the users who
        /// delegated to this one. Returns an empty list when there are no such rows.
        /// </summary>
        public static List<int> GetDeligators(int userID, IDatabaseObject db = null)
        {
            var targetDb = db == null ? FlowManager.Database : db;

            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("@userID", userID);
            string sql = "select DeligatorID from _as_epo_DeligateAssignment where DeligateeID = @userID";

            using (var dt = targetDb.FillTable(sql, parms))
            {
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows.OfType<DataRow>().Select(dr => dr.Field<int>("DeligatorID")).ToList();
                }
            }
            return new List<int>();
        }

        /// <summary>
        /// Mirror of GetDeligators: returns the DeligateeID of each row whose DeligatorID is
        /// userID, or an empty list when there are none.
        /// </summary>
        public static List<int> GetDeligatees(int userID, IDatabaseObject db = null)
        {
            var targetDb = db == null ? FlowManager.Database : db;

            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("@userID", userID);
            string sql = "select DeligateeID from _as_epo_DeligateAssignment where DeligatorID = @userID";

            using (var dt = targetDb.FillTable(sql, parms))
            {
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows.OfType<DataRow>().Select(dr => dr.Field<int>("DeligateeID")).ToList();
                }
            }
            return new List<int>();
        }
    }
}
