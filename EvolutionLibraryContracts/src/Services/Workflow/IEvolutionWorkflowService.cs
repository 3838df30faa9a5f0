/*
 * Workflows can only be read: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Workflow;

namespace EvolutionLibrary.Contracts.Services.Workflow
{
	public interface IEvolutionWorkflowService : IBaseService<EvolutionWorkflow>
	{
	}
}
