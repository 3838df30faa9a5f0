/*
 * Marks an object that is linked to a workflow by ID and status.
 */
using ElriDex.Enums;

namespace ElriDex.EvoflowModule
{
    public interface IHasWorkflow
    {
        long WorkflowId { get; set; }
        WorkflowStatus WorkflowStatus { get; set; }
    }
}
