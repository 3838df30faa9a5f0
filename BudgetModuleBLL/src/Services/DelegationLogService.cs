/*
 * Fills the delegator, delegatee and assigned-by user names on delegation logs by looking up each
 * user id through an IUserService. It also saves a log after checking its validation errors.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.UserModule.Services;
using Lordenix.Helpers;
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Services
{
    public class DelegationLogService
    {
        /// <summary>
        /// Set by CompositionHelper.MefCompose in the constructor; every lookup depends on that
        /// composition having supplied an IUserService.
        /// </summary>
        [Import(typeof(IUserService))] private IUserService userService;

        public DelegationLogService()
        {
            CompositionHelper.MefCompose(this);
        }

        /// <summary>
        /// An id that GetById does not resolve leaves that name null instead of throwing.
        /// </summary>
        public void LoadUsernames(DelegationLog delegationLog)
        {
            delegationLog.DelegatorUserName = userService.GetById(delegationLog.DelegatorUserId)?.Username;
            delegationLog.DelegateeUserName = userService.GetById(delegationLog.DelegateeUserId)?.Username;
            delegationLog.AssignedByUserName = userService.GetById(delegationLog.AssignedBy)?.Username;
        }

        public void LoadUsernames(IEnumerable<DelegationLog> delegationLogs)
        {
            foreach (DelegationLog log in delegationLogs)
            {
                LoadUsernames(log);
            }
        }


        /// <summary>
        /// Follows the same order as BaseService&lt;T&gt;.Save, except that a null log returns a
        /// failed message naming the parameter instead of a not-found exception.
        /// </summary>
        public ActionResult<DelegationLog> Save(DelegationLog delegationLog)
        {
            if (delegationLog == null)
                return ActionResultHelpers.ReturnFailedMessage<DelegationLog>(delegationLog,
                    nameof(delegationLog));

            var validationErrors = delegationLog.GetValidationErrors();

            if (validationErrors.HasErrors())
                return ActionResultHelpers.ReturnFailedErrorCollection<DelegationLog>(delegationLog,
                    validationErrors);

            delegationLog.Save();
            return ActionResultHelpers.ReturnValid(delegationLog);
        }
    }
}
