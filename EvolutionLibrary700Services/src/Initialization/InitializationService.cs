/*
 * Sets up the static Pastel Evolution database context from the login result's business and common
 * database connection strings. If a username is given, it also selects that agent as the current
 * agent.
 */
namespace EvolutionLibrary._7._00.Services.Initialization
{
    using Lordenix;

    using EvolutionLibrary.Contracts.Services.Initialization;

    using Pastel.Evolution;

    public class InitializationService : BaseEvolutionInitializationService
    {
        public override void InitializeDatabaseContext(EvolutionDatabaseLoginResult connections, string username)
        {
            DatabaseContext.Initialise(connections.BusinessDatabase.GetConnectionString(), connections.EvolutionCommonDatabase.GetConnectionString(), "YOUR_SERIAL_NUMBER", "YOUR_AUTH_CODE");
            // A null, empty or whitespace username leaves the current agent as it was.
            if (!string.IsNullOrWhiteSpace(username))
            {
                DatabaseContext.CurrentAgent = Pastel.Evolution.Agent.GetByName(username);
            }
        }
    }
}
