/*
 * Persisted filter row for a data source, holding a field name, two parameter types and a default
 * value stored as a string. ReportLookup carries IgnoreProperty, unlike the Database Fields.
 * GetDisplayValue turns the stored string into display text, and
 * ReportParameterModel.GetParameters turns a list of these filters into a dictionary keyed by
 * FieldName.
 */
using ReportContracts.Models.Interfaces;
using System.Linq;
using System;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;
using ReportContracts.Enums;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportFilters")]
    public class ReportFilter : DataAwareObject, IReportFilter
    { 
        #region Constructors
        public ReportFilter() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportFilter(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public long Datasource { get; set; }
        public long Lookup { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public ReportParameterTypes Type { get; set; }
        public ReportParameterTypes LookupValueType { get; set; }
        public string DefaultValueStream { get; set; }
        public bool Fixed { get; set; }
        #endregion
        
        #region IReportFilter Implementation
        [IgnoreProperty]
        public IReportLookup ReportLookup { get; set; }

        /// <summary>
        /// Gets the display value of the filter value.
        /// </summary>
        /// <returns>The display value.</returns>
        public string GetDisplayValue()
        {
            if (this.DefaultValueStream == "NULL" || this.DefaultValueStream == null) { return "-"; }
            // For Date filters only the part before the first 'T' is kept, so a stored value like
            // yyyy-MM-ddThh:mm:ss shows as yyyy-MM-dd. A value with no 'T' is returned whole. Both
            // null and the literal string NULL show as a dash.
            if (this.Type == ReportParameterTypes.Date) { return this.DefaultValueStream.Split('T')[0]; }
            return this.DefaultValueStream;
        }
        #endregion
    }
}
