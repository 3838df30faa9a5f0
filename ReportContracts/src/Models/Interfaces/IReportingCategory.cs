/*
 * A named, described category that reports, datasources and dashboards reference by id.
 */
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportingCategory : IDataAwareObject
    {
        string Name { get; set; }
        string Description { get; set; }
    }
}
