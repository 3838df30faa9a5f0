/*
 * Pairs a report model with extra database names it may also access.
 */
using System.Collections.Generic;

namespace ElriDex.ReportModule.Models.Interfaces
{
    public interface IReportInitializationModel
    {
        IReportModel ReportModel { get; }
        IEnumerable<string> AdditionalDatabaseNameAccess { get; }
    }
}
