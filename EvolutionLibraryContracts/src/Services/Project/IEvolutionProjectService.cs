/*
 * Projects: the three reads plus Create, Update by id, and Delete by id, which returns a long.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Project;

namespace EvolutionLibrary.Contracts.Services.Project
{
	public interface IEvolutionProjectService : IBaseService<EvolutionProject>
	{
		EvolutionProject Create(EvolutionProject model);

		EvolutionProject Update(long id, EvolutionProject model);

		long Delete(long id);
	}
}
