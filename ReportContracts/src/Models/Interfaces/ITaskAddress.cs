/*
 * Email recipients, subject and body for a report task, linked to the task by its id.
 */
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface ITaskAddress : IDataAwareObject
    {
        string To { get; set; }
        string Cc { get; set; }
        string Bcc { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        long ReportTask { get; set; }
    }
}
