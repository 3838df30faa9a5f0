/*
 * Incident actions can only be read: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Incident;

namespace EvolutionLibrary.Contracts.Services.Incident
{
	public interface IEvolutionIncidentActionService : IBaseService<EvolutionIncidentAction>
	{
	}
}
