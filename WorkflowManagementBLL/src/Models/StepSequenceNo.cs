/*
 * Plain pair of an ID and its sequence number, with no behavior.
 */
namespace WorkflowManagement.BLL.Models
{
    public class StepSequenceNo
    {
        public int ID { get; set; }
        public int SequenceNo { get; set; }
    }
}
