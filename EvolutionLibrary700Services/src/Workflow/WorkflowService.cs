namespace EvolutionLibrary._7._00.Services.Workflow
{
    using EvolutionLibrary.Contracts.Services.Workflow;

    /// <summary>
    /// Inherits every member of the base workflow service unchanged.
    /// </summary>
    public class WorkflowService : BaseEvolutionWorkflowService
    {
    }
}
