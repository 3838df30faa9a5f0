/*
 * Carries a lookup's query result table, its display, value and column settings, and any exception
 * text.
 */
using System.Data;

namespace ReportModuleApi.Models { public class LookupSettingsModel { public DataTable QueryResult { get; set; } public string DisplayMember { get; set; } public string ValueMember { get; set; } public string VisibleColumns { get; set; }
        public string DisplayColumns { get; set; }

        public string ExceptionInfo { get; set; } } }
