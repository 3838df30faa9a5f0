/*
 * Inherits every member of the base escalate group service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.EscalateGroup
{
    using EvolutionLibrary.Contracts.Services.EscalateGroup;

    public class EscalateGroupService : BaseEvolutionEscalateGroupService
    {
    }
}
