/*
 * Request model naming a data source, report and layout by ID. Its filter list is turned into a
 * dictionary by GetParameters.
 */
using System;
using System.Collections.Generic;

namespace ReportModuleApi.Models
{
    public class ReportParameterModel
    {
        public Int64 DatasourceId { get; set; }
        public Int64 ReportId { get; set; }
        public Int64 LayoutId { get; set; }
        public List<ReportContracts.Models.ReportFilter> Filters { get; set; }
        public ReportContracts.Enums.ReportType ReportType { get; set; }
        public string ReportName { get; set; }

        public Dictionary<string, object> GetParameters()
        {
            var parameters = new Dictionary<string, object>();
            if (this.Filters != null)
            {
                foreach (ReportContracts.Models.ReportFilter filter in this.Filters)
                {
                    // Each filter's FieldName becomes a key and its raw DefaultValueStream the
                    // value. A repeated FieldName makes Add throw ArgumentException and a null one
                    // ArgumentNullException. A null Filters list yields an empty dictionary.
                    parameters.Add(filter.FieldName, filter.DefaultValueStream);
                }
            }
            return parameters;
        }
    }
}
