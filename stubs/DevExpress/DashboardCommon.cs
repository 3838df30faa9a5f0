// Stand-in for DevExpress DashboardCommon (not served by NuGet): the dashboard SQL data source,
// a SQL data source that also keeps whether its data is processed on the client or the server.
using System.Xml.Linq;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;

namespace DevExpress.DashboardCommon
{
    public enum DataProcessingMode
    {
        Server,
        Client
    }

    public class DashboardSqlDataSource : SqlDataSource
    {
        public DashboardSqlDataSource()
        {
        }

        public DashboardSqlDataSource(DataConnectionParametersBase connectionParameters) : base(connectionParameters)
        {
        }

        public DashboardSqlDataSource(string name, DataConnectionParametersBase connectionParameters) : base(name, connectionParameters)
        {
        }

        public DataProcessingMode DataProcessingMode { get; set; }

        public override XElement SaveToXml()
        {
            var element = base.SaveToXml();
            element.SetAttributeValue("DataProcessingMode", DataProcessingMode.ToString());
            return element;
        }

        public override void LoadFromXml(XElement element)
        {
            base.LoadFromXml(element);
            DataProcessingMode = (string)element.Attribute("DataProcessingMode") == DataProcessingMode.Client.ToString()
                ? DataProcessingMode.Client : DataProcessingMode.Server;
        }
    }
}
