/*
 * Persisted lookup definition in _as_RPM_ReportLookup. It holds a query string with a long DbLogin
 * value, display and value member names, a DisplayColumns string, the value's parameter type and a
 * MultiSelect flag. ReportFilter refers to one through its ReportLookup property.
 */
using ReportContracts.Models.Interfaces;
using System;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;
using ReportContracts.Enums;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportLookup")]
    public class ReportLookup : DataAwareObject, IReportLookup
    {
        #region Constructors
        public ReportLookup() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportLookup(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public long DbLogin { get; set; }
        public string Query { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public string DisplayColumns { get; set; }
        public ReportParameterTypes ValueType { get; set; }
        public bool MultiSelect { get; set; }
        #endregion
    }
}
