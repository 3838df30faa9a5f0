/*
 * Bundle of report and data source import records. Each list starts empty, so records can be added
 * without any setup.
 */
using ReportContracts.Models.Interfaces;
using System.Collections.Generic;

namespace ReportContracts.Models
{
    public class ReportExport
    {
        public List<ImportRecord<ReportModel>> ReportRecords { get; set; } = new List<ImportRecord<ReportModel>>();
        public List<ImportRecord<Datasource>> DatasourceRecords { get; set; } = new List<ImportRecord<Datasource>>();
    }
}
