/*
 * Connects the DevExpress dashboard web component to the database logins held by the core, and
 * stores custom SQL queries as dashboard data sources. EnableDashboards maps the dashboard route,
 * installs a custom dashboard storage, registers in-memory data sources for every reader login and
 * sets the connection-string provider. Logins are read once per call, so a login added later is
 * not registered until it runs again. AddQuery builds one source from a single login and SQL text
 * and saves its XML as a record.
 */
using Lordenix;
using Lordenix.Helpers.Extentions;
using DevExpress.DashboardWeb.Mvc;
using System.Web.Routing;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DashboardCommon;
using DevExpress.DataAccess.Sql;
using ReportContracts.Models;
using DevExpress.DashboardWeb;
using DevExpress.DataAccess.Web;

namespace ReportContracts.Helpers
{
    public static class MvcHelpers
    {
        public static void EnableDashboards(LordenixCore core)
        {
            RouteCollectionExtension.MapDashboardRoute(RouteTable.Routes, "api/dashboard");
            DashboardConfigurator.Default.SetDashboardStorage(new CustomDashboardStorage(core));
            var dblogin = new Lordenix.Report.DatareaderLogins(core);
            var dbs = dblogin.GetList<Lordenix.Report.DatareaderLogins>();
            DataSourceInMemoryStorage dataSourceStorage = new DataSourceInMemoryStorage();
            foreach (var db in dbs)
            {
                // Uses SQL Server authentication with the login's stored user name and password.
                var connection = new MsSqlConnectionParameters(db.ServerName, db.DatabaseName, db.UserName, db.PassWord, MsSqlAuthorizationType.SqlServer);
                // Each login yields two sources over one connection, one processed client-side and
                // one server-side. The prefixes keep their names apart, so a login named Sales
                // gives 'Client-based: Sales' and 'Server-based: Sales'.
                var clientSqlDataSource = new DashboardSqlDataSource("Client-based: " + db.Name, connection);
                clientSqlDataSource.DataProcessingMode = DataProcessingMode.Client;
                var serverDataSource = new DashboardSqlDataSource("Server-based: " + db.Name, connection);
                serverDataSource.DataProcessingMode = DataProcessingMode.Server;
                dataSourceStorage.RegisterDataSource("Client-based: " + db.Name, clientSqlDataSource.SaveToXml());
                dataSourceStorage.RegisterDataSource("Server-based: " + db.Name, serverDataSource.SaveToXml());
            }
            DashboardConfigurator.Default.SetDataSourceStorage(dataSourceStorage);
            DashboardConfigurator.Default.SetConnectionStringsProvider(new DBLoginConnectionStringsProvider(core));
        }

        public static void AddQuery(LordenixCore core, string queryName, string querySQL, long dbLoginId)
        {
            var dblogin = new Lordenix.Report.DatareaderLogins(core).LoadById<Lordenix.Report.DatareaderLogins>(dbLoginId);
            var connection = new MsSqlConnectionParameters(dblogin.ServerName, dblogin.DatabaseName, dblogin.UserName, dblogin.PassWord, MsSqlAuthorizationType.SqlServer);

            var dataSource = new DashboardSqlDataSource(connection);
            dataSource.Name = queryName;
            var query = new CustomSqlQuery();
            query.Name = queryName;
            query.Sql = querySQL;
            dataSource.Queries.Add(query);
            // Fills in the query's result columns before serializing.
            dataSource.RebuildResultSchema();

            new ReportDashboardSource(core) { Name = queryName, DatasourceXML = dataSource.SaveToXml().ToString() }.Save(false);
        }
    }
}
