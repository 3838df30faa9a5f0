/*
 * A named dashboard data source stored as XML, as AddQuery writes it.
 */
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportDashboardSource : IDataAwareObject
    {
        string Name { get; set; }
        string DatasourceXML { get; set; }
    }
}
