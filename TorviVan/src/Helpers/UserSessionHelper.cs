/*
 * Checks whether a user's session is still active in the _as_UM_UserSession table and, when it is,
 * records its use.
 */
using TorviVan.Models.UserModule;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace TorviVan.Helpers
{
    public static class UserSessionHelper
    {
        public static bool IsSessionValid(long userId, long databaseId, Guid sessionId)
        {
            #region SQL
            // A row counts only if user, session and database all match and ValidUntil has not yet
            // passed by the database server's UTC clock.
            string sql = @"SELECT * FROM _as_UM_UserSession
						  WHERE UserId = @UserId
						  AND SessionId = @SessionId
						  AND DatabaseId = @DatabaseId
						  AND ValidUntil >= GETUTCDATE()";
            #endregion

            // A missing core or database yields an empty table, so the session is reported
            // invalid.
            var userSessionMatches = (WebApiCore.LordenixCore?.Database?.FillTable(sql, new Dictionary<string, object>()
            {
                    { "UserId", userId },
                    { "DatabaseId", databaseId },
                    { "SessionId", sessionId }
            }) ?? new DataTable()).AsEnumerable();

            if (!userSessionMatches.Any())
            {
                return false;
            }

            #region SQL
            sql = @"UPDATE _as_UM_UserSession SET LastUsedDate = @LastUsedDate
						  WHERE ID IN (@SessionIds)";
            #endregion

            // Sets LastUsedDate to the current UTC time, passing the matched row IDs joined by
            // commas as the SessionIds parameter.
            WebApiCore.LordenixCore?.Database?.Run(sql, new Dictionary<string, object>()
            {
                { "LastUsedDate", DateTime.UtcNow },
                { "SessionIds", string.Join(",", userSessionMatches.Select(x => x.Field<long>("ID")).ToArray()) }
            });


            return true;
        }
    }
}
