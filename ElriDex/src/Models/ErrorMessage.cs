/*
 * One error entry: message text, severity and a payload object of any type.
 */
using ElriDex.Enums;
namespace ElriDex.Models
{
    public class ErrorMessage
    {
        public string Message { get; set; }
        public Severity Severity { get; set; }
        public object PayLoad { get; set; }
    }
}
