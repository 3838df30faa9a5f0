/*
 * Inherits every member of the base incident action service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.Incident
{
    using EvolutionLibrary.Contracts.Services.Incident;

    public class IncidentActionService : BaseEvolutionIncidentActionService
    {
    }
}
