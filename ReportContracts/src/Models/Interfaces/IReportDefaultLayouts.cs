/*
 * Default layout references for preview, print and email, each held as a long id.
 */
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportDefaultLayouts : IDataAwareObject
    {
        long DefaultPreview { get; set; }
        long DefaultPrint { get; set; }
        long DefaultEmail { get; set; }
    }
}
