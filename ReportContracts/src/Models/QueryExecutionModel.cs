/*
 * Plain input for running a query: its text, a database login ID and the report parameters.
 */
using ReportModuleApi.Models;

namespace ReportContracts.Models
{
    public class QueryExecutionModel
    {
        public string Query { get; set; }
        public long DbLoginId { get; set; }
        public ReportParameterModel Parameters { get; set; }
    }
}
