using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.BaseClasses
{
	/// <summary>
	/// The read operations every Evolution service offers for its model.
	/// </summary>
	public interface IBaseService<TModel>
	{
		IEnumerable<TModel> Get();

		IEnumerable<TModel> Get(string filter);

		TModel Get(long id);
	}
}
