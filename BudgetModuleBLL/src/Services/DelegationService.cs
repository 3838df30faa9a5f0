/*
 * Saves, activates, deactivates, retypes and deletes Delegation records. Each of these changes
 * also writes a DelegationLog entry holding the acting user's ID, the current local time, and the
 * delegator and delegatee IDs. Activate, Deactivate and ChangeAssignType set one field and then
 * pass the delegation to the single-argument Save inherited from BaseController. The two-argument
 * Save validates first and then saves through the model itself. LoadUsernames fills display names
 * from the imported user service, which is set only once the constructor's MEF composition has
 * run.
 */
using System;
using TorviVan.Controllers;
using BudgetModule.BLL.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using ElriDex.UserModule.Services;
using System.ComponentModel.Composition;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.IDP;
using ElriDex.Models;
using BudgetModule.BLL.Exceptions;
using System.Collections.Generic;
using ElriDex.Helpers;

namespace BudgetModule.BLL.Services
{
    public class DelegationService : BaseController<Delegation>
    {
        /// <summary>
        /// Filled by CompositionHelper.MefCompose in the constructor rather than by assignment, so
        /// it is null until that call.
        /// </summary>
        [Import(typeof(IUserService))]
        private IUserService userService;
        private readonly DelegationLogService delegationLogService;
        public DelegationService() : base(ModelCoreProviderHelper.CoreFetcher())
        {
            CompositionHelper.MefCompose(this);
            delegationLogService = new DelegationLogService();
        }

        /// <summary>
        /// When GetById returns null, the null-conditional access makes that username null; the IDs
        /// themselves are not changed.
        /// </summary>
        public void LoadUsernames(Delegation delegation)
        {
            delegation.DelegatorUserName = userService.GetById(delegation.DelegatorUserId)?.Username;
            delegation.DelegateeUserName = userService.GetById(delegation.DelegateeUserId)?.Username;
        }

        /// <summary>
        /// Fills each item in place. A null sequence throws as soon as the foreach starts.
        /// </summary>
        public void LoadUsernames(IEnumerable<Delegation> delegations)
        {
            foreach(Delegation delegation in delegations){
                LoadUsernames(delegation);
            }
        }
        
        public ActionResult<Delegation> Activate(Delegation delegation, long posterId)
        {
            if (delegation == null)
            {
                // A null delegation gives a failed result, and nothing is logged or saved.
                return ActionResultHelpers.ReturnFailedMessage<Delegation>(delegation, "delegation", null);
            }

            delegation.Active = true;
            DelegationLog log = new DelegationLog { ActionType = Enums.Enums.DelegationActionType.Activate, AssignedBy = posterId, Date = System.DateTime.Now, DelegatorUserId = delegation.DelegatorUserId, DelegateeUserId = delegation.DelegateeUserId };
            // The log is saved first and the delegation second, so the log entry stays written
            // whatever the base Save then returns.
            delegationLogService.Save(log);

            // Calls the inherited single-argument Save, not the two-argument overload below. No
            // Add log entry is written, and GetValidationErrors is not called here.
            return Save(delegation);
        }
        
        public ActionResult<Delegation> Deactivate(Delegation delegation, long posterId)
        {
            if (delegation == null)
            {
                return ActionResultHelpers.ReturnFailedMessage<Delegation>(delegation, "delegation", null);
            }

            delegation.Active = false;
            DelegationLog log = new DelegationLog { ActionType = Enums.Enums.DelegationActionType.Deactivate, AssignedBy = posterId, Date = System.DateTime.Now, DelegatorUserId = delegation.DelegatorUserId, DelegateeUserId = delegation.DelegateeUserId };
            delegationLogService.Save(log);

            return Save(delegation);
        }
        
        public ActionResult<Delegation> ChangeAssignType(Delegation delegation, long posterId, long assignType)
        {
            if (delegation == null)
            {
                return ActionResultHelpers.ReturnFailedMessage<Delegation>(delegation, "delegation", null);
            }

            // The long is cast directly to DelegationAssignType, and this method checks no range
            // before storing it.
            delegation.AssignType = (Enums.Enums.DelegationAssignType)assignType;
            
            DelegationLog log = new DelegationLog { ActionType = Enums.Enums.DelegationActionType.ChangeAssignType, AssignedBy = posterId, Date = System.DateTime.Now, DelegatorUserId = delegation.DelegatorUserId, DelegateeUserId = delegation.DelegateeUserId };
            delegationLogService.Save(log);

            return Save(delegation);
        }
        
        public ActionResult<Delegation> Save(Delegation delegation, long posterId)
        {
            if (delegation == null)
            {
                return ActionResultHelpers.ReturnFailedMessage<Delegation>(delegation, "delegation", null);
            }

            // Validation runs before anything is written. When it reports errors, the delegation
            // is returned unsaved and no log entry is made.
            ErrorCollection error = delegation.GetValidationErrors();
            if (error.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection(delegation, error);
            }

            // Saves through the model itself, unlike the inherited controller Save that Activate
            // and Deactivate use.
            delegation.Save();

            // Every call that passes validation logs the Add action once the model save has
            // returned.
            DelegationLog log = new DelegationLog { ActionType = Enums.Enums.DelegationActionType.Add, AssignedBy = posterId, Date = System.DateTime.Now, DelegatorUserId = delegation.DelegatorUserId, DelegateeUserId = delegation.DelegateeUserId };
            delegationLogService.Save(log);

            return ActionResultHelpers.ReturnValid(delegation);
        }
        
        public ActionResult<Delegation> Delete(Delegation delegation, long posterId)
        {
            if (delegation == null)
            {
                // Unlike the other methods, this one reports a null delegation as an
                // ArgumentNullException rather than as a message.
                return ActionResultHelpers.ReturnFailedException<Delegation>(delegation, new ArgumentNullException("delegation"));
            }
            // CanDelete comes from BaseController. Any error it reports stops the delete before
            // anything is removed or logged.
            ErrorCollection error = CanDelete(delegation);
            if (error.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection(delegation, error);
            }

            delegation.Delete();

            // The delegator and delegatee IDs are read from the in-memory object after Delete, so
            // the log still records which users the delegation linked.
            DelegationLog log = new DelegationLog { ActionType = Enums.Enums.DelegationActionType.Remove, AssignedBy = posterId, Date = System.DateTime.Now, DelegatorUserId = delegation.DelegatorUserId, DelegateeUserId = delegation.DelegateeUserId };
            delegationLogService.Save(log);

            return ActionResultHelpers.ReturnValid(delegation);
        }
    }
}
