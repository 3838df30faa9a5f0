/*
 * Result of a query run: an optional DataTable, one main message and a list of further messages.
 */
using System.Data;
using System.Collections.Generic;
using ReportContracts.Enums;

namespace ReportContracts.Models
{
    public class QueryResult
    {
        public DataTable Data { get; set; }
        public QueryMessage MainMessage { get; set; }
        public List<QueryMessage> Messages { get; set; } = new List<QueryMessage>();

        /// <summary>
        /// Data defaults to null and the main message to the Info type. Messages starts empty
        /// rather than null.
        /// </summary>
        public QueryResult(string mainMessage, DataTable data = null, QueryMessageType type = QueryMessageType.Info)
        {
            Data = data;
            MainMessage = new QueryMessage(mainMessage, type);
        }
    }
}
