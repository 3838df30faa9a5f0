// Stand-in for DevExpress DashboardWeb (not served by NuGet; the dashboard renderer and designer
// are not rebuilt): the storages the program hands over, the configurator that holds them, and a
// dashboard route that serves the stored dashboards and data sources as XML.
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Routing;
using System.Xml.Linq;
using DevExpress.DataAccess.Web;

namespace DevExpress.DashboardWeb
{
    public class DashboardInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }

    public interface IEditableDashboardStorage
    {
        IEnumerable<DashboardInfo> GetAvailableDashboardsInfo();

        XDocument LoadDashboard(string dashboardID);

        void SaveDashboard(string dashboardID, XDocument dashboard);

        string AddDashboard(XDocument dashboard, string dashboardName);
    }

    public interface IDataSourceStorage
    {
        IEnumerable<string> GetDataSourcesID();

        XDocument GetDataSource(string dataSourceID);
    }

    public class DataSourceInMemoryStorage : IDataSourceStorage
    {
        private readonly Dictionary<string, XElement> dataSources = new Dictionary<string, XElement>();

        public void RegisterDataSource(string dataSourceID, XElement dataSource)
        {
            dataSources[dataSourceID] = dataSource;
        }

        public IEnumerable<string> GetDataSourcesID()
        {
            return dataSources.Keys.ToList();
        }

        public XDocument GetDataSource(string dataSourceID)
        {
            return new XDocument(new XElement(dataSources[dataSourceID]));
        }
    }

    public class DashboardConfigurator
    {
        public static DashboardConfigurator Default { get; } = new DashboardConfigurator();

        public IEditableDashboardStorage DashboardStorage { get; private set; }
        public IDataSourceStorage DataSourceStorage { get; private set; }
        public IDataSourceWizardConnectionStringsProvider ConnectionStringsProvider { get; private set; }

        public void SetDashboardStorage(IEditableDashboardStorage storage)
        {
            DashboardStorage = storage;
        }

        public void SetDataSourceStorage(IDataSourceStorage storage)
        {
            DataSourceStorage = storage;
        }

        public void SetConnectionStringsProvider(IDataSourceWizardConnectionStringsProvider provider)
        {
            ConnectionStringsProvider = provider;
        }
    }
}

namespace DevExpress.DashboardWeb.Mvc
{
    public static class RouteCollectionExtension
    {
        /// <summary>
        /// Maps "{url}/dashboards", "{url}/dashboards/{id}" and "{url}/datasources" to the
        /// storages of DashboardConfigurator.Default.
        /// </summary>
        public static void MapDashboardRoute(this RouteCollection routes, string url)
        {
            // The DevExpress MapDashboardRoute serves the Web Dashboard's own backend requests.
            // This route only answers reads of {kind}/{id} as XML, so nothing can save or add a
            // dashboard through it.
            routes.Add(new Route(url.TrimEnd('/') + "/{kind}/{id}", new RouteValueDictionary { { "id", "" } }, new DashboardRouteHandler()));
        }

        private class DashboardRouteHandler : IRouteHandler, IHttpHandler
        {
            public bool IsReusable => true;

            public IHttpHandler GetHttpHandler(RequestContext requestContext)
            {
                return this;
            }

            public void ProcessRequest(HttpContext context)
            {
                var values = context.Request.RequestContext.RouteData.Values;
                var kind = ((string)values["kind"] ?? "").ToLowerInvariant();
                var id = (string)values["id"];
                var configurator = DashboardConfigurator.Default;
                XDocument answer = null;
                if (kind == "dashboards" && configurator.DashboardStorage != null)
                    answer = string.IsNullOrEmpty(id)
                        ? new XDocument(new XElement("Dashboards", configurator.DashboardStorage.GetAvailableDashboardsInfo()
                            .Select(d => new XElement("Dashboard", new XAttribute("ID", d.ID ?? ""), new XAttribute("Name", d.Name ?? "")))))
                        : configurator.DashboardStorage.LoadDashboard(id);
                else if (kind == "datasources" && configurator.DataSourceStorage != null)
                    answer = string.IsNullOrEmpty(id)
                        ? new XDocument(new XElement("DataSources", configurator.DataSourceStorage.GetDataSourcesID().Select(s => new XElement("DataSource", new XAttribute("ID", s)))))
                        : configurator.DataSourceStorage.GetDataSource(id);

                if (answer == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                context.Response.ContentType = "application/xml";
                context.Response.Write(answer.ToString());
            }
        }
    }
}
