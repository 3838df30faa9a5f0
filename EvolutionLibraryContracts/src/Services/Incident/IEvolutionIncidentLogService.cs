/*
 * Incident log entries: the three reads plus Create and Update, where Update takes the row id
 * separately from the model.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Incident;

namespace EvolutionLibrary.Contracts.Services.Incident
{
	public interface IEvolutionIncidentLogService : IBaseService<EvolutionIncidentLog>
	{
		EvolutionIncidentLog Create(EvolutionIncidentLog model);

		EvolutionIncidentLog Update(long id, EvolutionIncidentLog model);
	}
}
