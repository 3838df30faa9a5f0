/*
 * Inherits every member of the base incident type group service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.IncidentTypeGroup
{
    using EvolutionLibrary.Contracts.Services.IncidentTypeGroup;

    public class IncidentTypeGroupService : BaseEvolutionIncidentTypeGroupService
    {
    }
}
