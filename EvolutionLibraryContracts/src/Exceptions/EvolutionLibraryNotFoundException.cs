namespace EvolutionLibrary.Contracts.Exceptions
{
	/// <summary>
	/// No record of the named kind has the given id.
	/// </summary>
	public class EvolutionLibraryNotFoundException : EvolutionLibraryException
	{
		public string EntityName { get; }

		public long Id { get; }

		public EvolutionLibraryNotFoundException(string entityName, long id)
			: base($"{entityName} with id: {id} was not found")
		{
			EntityName = entityName;
			Id = id;
		}
	}
}
