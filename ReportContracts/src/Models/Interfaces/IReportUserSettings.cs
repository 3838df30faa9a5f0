/*
 * A user's chosen preview, print and email layouts for one report, keyed by report and user id.
 */
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportUserSettings : IDataAwareObject
    {
        long Report { get; set; }
        long DefaultPreview { get; set; }
        long DefaultPrint { get; set; }
        long DefaultEmail { get; set; }
        long UserID { get; set; }
    }
}
