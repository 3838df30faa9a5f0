/*
 * Inherits every member of the base incident log service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.Incident
{
    using EvolutionLibrary.Contracts.Services.Incident;

    public class IncidentLogService : BaseEvolutionIncidentLogService
    {
    }
}
