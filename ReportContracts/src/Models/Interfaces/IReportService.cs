/*
 * Generates a report from a layout id and named parameter values.
 */
using System;
using System.Collections.Generic;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportService
    {
        /// <summary>
        /// Kept for callers that pass a report id; the layout already links to its report, so use
        /// the two-argument overload.
        /// </summary>
        [Obsolete("The reportId was not needed because the reportmodel is linked to the reportlayout, use the GenerateReport method without the reportId parameter instead.")]
        ReportGenerationResult GenerateReport(long reportId, long reportLayoutId, Dictionary<string, object> parameters);

        ReportGenerationResult GenerateReport(long reportLayoutId, Dictionary<string, object> parameters);
    }
}
