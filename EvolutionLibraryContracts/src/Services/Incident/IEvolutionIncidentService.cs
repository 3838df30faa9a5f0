/*
 * Incidents: the three reads plus Create and Update, where Update takes the row id apart from the
 * model.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Incident;

namespace EvolutionLibrary.Contracts.Services.Incident
{
	public interface IEvolutionIncidentService : IBaseService<EvolutionIncident>
	{
		EvolutionIncident Create(EvolutionIncident model);

		EvolutionIncident Update(long id, EvolutionIncident model);
	}
}
