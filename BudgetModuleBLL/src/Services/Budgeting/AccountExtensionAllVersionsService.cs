/*
 * Adds two things to the base persistence controller for AccountExtensionAllVersions records: a
 * lookup by SCOA version and account-extension ID, and a save that first calls LoadReportingFields
 * on the record.
 */
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
	public class AccountExtensionAllVersionsService : BaseController<AccountExtensionAllVersions>
	{
		public AccountExtensionAllVersionsService(LordenixCore core)
			: base(core)
		{

		}

		public AccountExtensionAllVersions GetAccountExtensionAllVersions(int scoaVersion, long accountExtensionId)
		{
			var accountExtensionAllVersionsHelper = new AccountExtensionAllVersions();
			// The filter matches both columns. FirstOrDefault returns null when no row matches,
			// and the first row when several do.
			return accountExtensionAllVersionsHelper.GetList<AccountExtensionAllVersions>(new Dictionary<string, object>(){
					{"SCOAVersion", scoaVersion},
					{"AccountExtensionId", accountExtensionId}
				}).FirstOrDefault();
		}

        public override ActionResult<AccountExtensionAllVersions> Save(AccountExtensionAllVersions data)
        {
            // This runs before base.Save so that whatever it sets on data is in place when the
            // record is persisted.
            data.LoadReportingFields();
            return base.Save(data);
        }
    }
}
