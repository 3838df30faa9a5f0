/*
 * Executes the _as_CopyAccounts stored procedure against the database of the core passed to the
 * constructor, with no parameters and no result.
 */
using Lordenix;

namespace BudgetModule.BLL.Services
{
    public class UserSyncService
    {
        private readonly LordenixCore Core;
        public UserSyncService(LordenixCore core)
        {
            Core = core;
        }

        public void SyncUsersToSage()
        {
            Core.Database.Run("exec _as_CopyAccounts");
        }
    }
}
