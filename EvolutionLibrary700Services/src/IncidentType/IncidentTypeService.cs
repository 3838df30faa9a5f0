/*
 * Inherits every member of the base incident type service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.IncidentType
{
    using EvolutionLibrary.Contracts.Services.IncidentType;

    public class IncidentTypeService : BaseEvolutionIncidentTypeService
    {
    }
}
