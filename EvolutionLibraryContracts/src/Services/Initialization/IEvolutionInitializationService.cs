/*
 * Initialize returns a bool; InitializeDatabaseContext takes the login's connections and a
 * username.
 */
using Lordenix;

namespace EvolutionLibrary.Contracts.Services.Initialization
{
	public interface IEvolutionInitializationService
	{
		bool Initialize();

		void InitializeDatabaseContext(EvolutionDatabaseLoginResult connections, string username);
	}
}
