/*
 * Handles OpeningBalance records through the base controller. Delete first collects
 * AccountService.CanDelete errors for every linked account extension. Only when none are reported
 * does it delete those accounts and then the opening balance. GetSelectedMscoaAccounts returns an
 * opening balance's account extensions after AccountValidationHelper has validated them.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using TorviVan;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class OpeningBalanceService : BaseController<OpeningBalance>
    {
        public OpeningBalanceService(Lordenix.LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// All checks finish before any row is deleted. On an error the result is a failed
        /// ActionResult holding every collected error, and nothing is removed.
        /// </summary>
        public override ActionResult<OpeningBalance> Delete(OpeningBalance data)
        {
            var accountService = new AccountService(Core);
            var accounts = new AccountExtension(Core).GetList<AccountExtension>(new Dictionary<string, object>() { { nameof(AccountExtension.OpeningBalanceId), data.ID } });



            ErrorCollection errors = CanDelete(accounts, accountService);
            if (errors.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection(data, errors);
            }



            // The accounts are removed before the opening balance that they reference.
            foreach(var account in accounts)
            {
                account.Delete();
            }

            data.Delete();



            return ActionResultHelpers.ReturnValid(data);
        }

        /// <summary>
        /// Merges the errors of every account so that all reasons come back together. No accounts
        /// gives an empty collection.
        /// </summary>
        private ErrorCollection CanDelete(IEnumerable<AccountExtension> accounts, AccountService accountService)
        {
            var errors = new ErrorCollection();

            foreach(var account in accounts)
            {
                errors.Merge(accountService.CanDelete(account));
            }

            return errors;
        }

        public ActionResult<IEnumerable<AccountExtension>> GetSelectedMscoaAccounts(long openingBalanceId)
        {
            // An id of 0 returns a failed result with a not-found exception, without querying.
            if (openingBalanceId == 0)
                return ActionResultHelpers.ReturnFailedException<IEnumerable<AccountExtension>>(null, new Exceptions.BudgetModuleNotFoundException("Opening Balance", openingBalanceId));

            var accountQuery = new AccountExtension(Core);

            IEnumerable<AccountExtension> accounts = accountQuery.GetList<AccountExtension>(new Dictionary<string, object>() { { nameof(AccountExtension.OpeningBalanceId), openingBalanceId } });

            accounts = new AccountValidationHelper(Core).ValidateAccounts(accounts);

            return ActionResultHelpers.ReturnValid(accounts);
        }
    }
}
