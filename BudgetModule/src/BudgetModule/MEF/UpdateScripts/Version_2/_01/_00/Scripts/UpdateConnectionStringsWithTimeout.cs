/*
 * Adds a 300-second connection timeout to stored server connection strings. Only strings that
 * contain no timeout setting yet are changed.
 */
using System;
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using static TorviVan.WebApiCore;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts {
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class UpdateConnectionStringsWithTimeout : IUpdateScripts {
        public int UpdateScriptRunOrder {
            get {
                return 9;
            }
        }

        public string UpdateScriptName {
            get {
                return "Update the connection strings in the server info table by appending a timeout";
            }
        }

        /// <summary>
        /// The database name is read each time the query is built. Any ']' is doubled so the name
        /// stays valid inside square brackets, and null becomes empty. The CASE avoids a double
        /// semicolon: "Server=x;Database=y" becomes "Server=x;Database=y;Connection Timeout=300;".
        /// The NOT LIKE filter makes reruns leave the rows unchanged.
        /// </summary>
        public string UpdateScriptQuery {
            get {
                return @"UPDATE  A
Set A.ConnectionString =
    CASE WHEN RIGHT(ConnectionString,1) = ';'
        THEN
            ConnectionString +' Connection Timeout=300;'
        ELSE
            ConnectionString +';Connection Timeout=300;'
    END
FROM [" + (LordenixCore.Database.DatabaseName ?? string.Empty).Replace("]", "]]") + @"].dbo._as_DORDERA_ServerInfo A
WHERE ConnectionString Not like '%Timeout%'";
            }
        }

        public Dictionary<string, object> Parameters {
            get {
                return new Dictionary<string, object>();
            }
        }
    }
}
