/*
 * Saves verification runs through the base service after stamping them with the creating user's id
 * and name.
 */
using BudgetModule.BLL.Models.AssetVerification;
using ElriDex.Models;

namespace BudgetModule.BLL.Services.AssetVerification
{
	public class VerificationRunService : BaseService<VerificationRun>
	{
		public ActionResult<VerificationRun> Save(VerificationRun item, long userId, string userName)
		{
			item.CreatedByUserId = userId;
			item.CreatedByUserName = userName;
			return base.Save(item);
		}
	}
}
