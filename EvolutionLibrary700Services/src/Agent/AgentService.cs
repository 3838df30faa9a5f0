/*
 * Inherits every member of the base agent service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.Agent
{
    using EvolutionLibrary.Contracts.Services.Agent;

    public class AgentService : BaseEvolutionAgentService
    {
    }
}
