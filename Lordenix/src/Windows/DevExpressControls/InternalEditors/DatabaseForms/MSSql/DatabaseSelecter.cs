/*
 * Holds the data a database picker lists. Each entry groups SQL connections under one server name
 * and gets its own new Guid; the settings class holds the list of entries.
 */
using Lordenix.Data.Databases.MSSQL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace Lordenix.Windows.DevExpressControls.InternalEditors.DatabaseForms.MSSql
{
    [ExcludeFromCodeCoverage]
    public class DatabaseSelectorObjects
    {
        public Guid ID { get; set; }
        public string Server { get; set; }
        public List<SqlDatabaseConnection> Connections { get; set; }

        public DatabaseSelectorObjects()
        {
            Server = "Not Specified";
            Connections = new List<SqlDatabaseConnection>();
            ID = Guid.NewGuid();
        }

        public override string ToString()
        {
            // Joins the connections' database names, so server S with databases A and B prints
            // Server: S - Databases: A - B.
            return "Server: " + Server + " - Databases: " + string.Join(" - ", Connections.Select(c => c.Database).ToArray());
        }
    }

    [ExcludeFromCodeCoverage]
    public class DatabaseSelecterSettings
    {
        public List<DatabaseSelectorObjects> DataSource { get; set; }
    }
}
