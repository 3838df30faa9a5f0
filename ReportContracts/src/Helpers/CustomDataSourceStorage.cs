/*
 * Serves DevExpress dashboard data sources from ReportDashboardSource records, using each record's
 * Name as the data source ID. GetDataSource parses the stored XML into a DashboardSqlDataSource,
 * sets server-side data processing and returns the re-serialized XML, so any mode in the stored
 * XML is replaced on every load.
 */
using Lordenix;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb;
using ReportContracts.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace ReportContracts.Helpers
{
    public class CustomDataSourceStorage : IDataSourceStorage
    {
        LordenixCore core;

        public CustomDataSourceStorage(LordenixCore core)
        {
            this.core = core;
        }

        public IEnumerable<string> GetDataSourcesID()
        {
            return new ReportDashboardSource(core).GetList<ReportDashboardSource>().Select(d => d.Name);
        }

        public XDocument GetDataSource(string dataSourceId)
        {
            // Takes the first record whose Name equals the requested ID.
            var record =new ReportDashboardSource(core).GetList<ReportDashboardSource>(new Dictionary<string, object> { { "Name", dataSourceId } }).FirstOrDefault().DatasourceXML;
            XDocument doc = XDocument.Parse(record);
            DashboardSqlDataSource ds = new DashboardSqlDataSource();
            ds.LoadFromXml(doc.Root);
            ds.DataProcessingMode = DataProcessingMode.Server;
            return XDocument.Parse(ds.SaveToXml().ToString());
        }
    }
}
