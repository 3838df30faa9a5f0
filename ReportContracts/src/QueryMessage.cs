/*
 * A message text with a QueryMessageType that defaults to Info. QueryResult builds its main
 * message from one of these.
 */
using ReportContracts.Enums;

namespace ReportContracts
{
    public class QueryMessage
    {
        public string Message { get; set; }
        public QueryMessageType Type { get; set; }
        
        public QueryMessage(string message, QueryMessageType type = QueryMessageType.Info)
        {
            Message = message;
            Type = type;
        }
    }
}
