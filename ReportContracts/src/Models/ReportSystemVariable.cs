/*
 * Persisted variable row in _as_RPM_SystemVariable with a name, a tag, a parameter type and an SQL
 * expression.
 */
using ReportContracts.Enums;
using ReportContracts.Models.Interfaces;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_SystemVariable")]
    public class ReportSystemVariable : DataAwareObject, IReportSystemVariable
    {
        public ReportSystemVariable() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportSystemVariable(Lordenix.LordenixCore core) : base(core) { }

        public string Name { get; set; }
        public string Tag { get; set; }
        public ReportParameterTypes Type { get; set; }
        public string SQLExpression { get; set; }
        /// <summary>
        /// ResolvedValue carries IgnoreProperty, unlike the other fields, and starts out null.
        /// </summary>
        [IgnoreProperty()]
        public string ResolvedValue { get; set; }
    }
}
