/*
 * A stored dashboard: name, title and its XML definition, placed in a reporting category.
 */
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportDashboard : IDataAwareObject, ICategorizable
    {
        string Name { get; set; }
        string Title { get; set; }
        string DashboardXML { get; set; }
    }
}
