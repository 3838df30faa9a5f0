/*
 * Turns workflow events for budget-module records into status changes, postings and notification
 * emails. InitializeWorkflows registers the flow categories with FlowManager and turns on group
 * approval. Each Handle method takes a FlowStatus and switches on its CategoryID, using ObjectID
 * to find the record, and throws NotImplementedException for any category it does not list.
 * StartWorkflow and SetStatus share one pattern: create a T from Core by reflection, load it by
 * id, and save it only if it implements IHasWorkflow.
 */
using Lordenix;
using ElriDex.EvoflowModule;
using ElriDex.Enums;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.BLL.Services.PMS;
using BudgetModule.Controllers.Budgeting;
using Evoflow;
using Evoflow.Models;
using System;
using System.Collections.Generic;

namespace BudgetModule.Helpers
{
    public class WorkflowHelper
    {
        /// <summary>
        /// Passed to every setting, service and reflected object the handlers create, so they all
        /// work against the same core.
        /// </summary>
        private readonly LordenixCore Core;
        /// <summary>
        /// Created once per helper and used by both the rejection and the authorization email paths
        /// for Actuals.
        /// </summary>
        private readonly MailService mailService;

        public WorkflowHelper(LordenixCore core)
        {
            Core = core;
            mailService = new MailService();
        }

        public void InitializeWorkflows()
        {
            // Only Accounts, Budget, Virements and Actuals are registered here, each with the
            // display name given.
            new FlowManager(new List<FlowCategory>
            {
                new FlowCategory(Core, (int)FlowCategoryType.Accounts, "Accounts"),
                new FlowCategory(Core, (int)FlowCategoryType.Budget, "Budgets"),
                new FlowCategory(Core, (int)FlowCategoryType.Virements, "Virements"),
                new FlowCategory(Core, (int)FlowCategoryType.Actuals, "Actuals")
            }, false);

            AllowGroupApproval();
        }

        private static void AllowGroupApproval()
        {
            // A static property on FlowManager, so the setting applies to the type rather than to
            // this helper instance.
            FlowManager.AllowGroupApproval = true;
        }

        public void HandleNextStep(FlowStatus status)
        {
            // No listed category does anything at this step, so the switch only serves to throw
            // for a category it does not know.
            switch (status.CategoryID)
            {
                case (int)FlowCategoryType.Accounts:
                case (int)FlowCategoryType.Budget:
                case (int)FlowCategoryType.Virements:
                case (int)FlowCategoryType.Actuals:
                case (int)FlowCategoryType.Adjustment:
                case (int)FlowCategoryType.Roll:
                case (int)FlowCategoryType.SupVirement:
                case (int)FlowCategoryType.AddVirement:
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        internal void HandleReopened(FlowStatus status)
        {
            // Accounts, Budget and Virements records go back to Pending. Actuals goes through
            // StartWorkflow, which also sets Pending but rewrites the stored WorkflowId as well.
            // The remaining four categories are accepted with no change.
            switch (status.CategoryID)
            {
                case (int)FlowCategoryType.Accounts:
                    SetStatus<Sdbip>(status.ObjectID, WorkflowStatus.Pending);
                    break;

                case (int)FlowCategoryType.Budget:
                    SetStatus<BudgetYear>(status.ObjectID, WorkflowStatus.Pending);
                    break;

                case (int)FlowCategoryType.Virements:
                    SetStatus<VirementBatch>(status.ObjectID, WorkflowStatus.Pending);
                    break;

                case (int)FlowCategoryType.Actuals:
                    StartWorkflow<Batch>(status.ObjectID, status.WorkflowId);
                    break;

                case (int)FlowCategoryType.Adjustment:
                case (int)FlowCategoryType.Roll:
                case (int)FlowCategoryType.SupVirement:
                case (int)FlowCategoryType.AddVirement:
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        internal void HandleFullyRejected(FlowStatus status)
        {
            switch (status.CategoryID)
            {
                case (int)FlowCategoryType.Accounts:
                    SetStatus<Sdbip>(status.ObjectID, WorkflowStatus.Rejected);
                    break;

                case (int)FlowCategoryType.Budget:
                    SetStatus<BudgetYear>(status.ObjectID, WorkflowStatus.Rejected);
                    break;

                case (int)FlowCategoryType.Virements:
                    SetStatus<VirementBatch>(status.ObjectID, WorkflowStatus.Rejected);
                    break;

                // The rejected status is saved before the settings are read, so it sticks even
                // when emails are switched off.
                case (int)FlowCategoryType.Actuals:
                    SetStatus<Batch>(status.ObjectID, WorkflowStatus.Rejected);
                    Settings settings = new Settings(Core);
                    settings.Load();
                    var pmsSettings = new PmsSettings(Core);
                    pmsSettings.Load();
                    // Both the general and the PMS email switch must be on. For example, general
                    // on and PMS off sends nothing.
                    if (settings.EmailNotificationEnabled && pmsSettings.PmsEmailNotificationsEnabled)
                    {
                        var batchServices = new BatchService(Core);
                        // The batch is loaded again after SetStatus saved it, to get its period
                        // and department names for the email.
                        var batch = (Batch)batchServices.Get(status.ObjectID);
                        // The brace-wrapped keys are passed as given, each mapped to a name from
                        // the batch.
                        var rejectedEmailVariables = new Dictionary<string, string>
                        {
                            { "{period}", batch.PmsPeriod.Name },
                            { "{department}", batch.Department.Name }
                        };
                        // The email goes to the requester of the flow rather than to the
                        // approvers.
                        mailService.SendEmailByEvolutionId(
                            EmailType.KpiActualRejection, status.RequesterId, true, rejectedEmailVariables);
                    }
                    break;

                case (int)FlowCategoryType.Adjustment:
                case (int)FlowCategoryType.Roll:
                case (int)FlowCategoryType.SupVirement:
                case (int)FlowCategoryType.AddVirement:
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        public void HandleStartFlow(FlowStatus status)
        {
            // All four registered categories mark their record Pending and store the flow's
            // WorkflowId through StartWorkflow. The other four categories are accepted and left
            // unchanged.
            switch (status.CategoryID)
            {
                case (int)FlowCategoryType.Accounts:
                    StartWorkflow<Sdbip>(status.ObjectID, status.WorkflowId);
                    break;

                case (int)FlowCategoryType.Budget:
                    StartWorkflow<BudgetYear>(status.ObjectID, status.WorkflowId);
                    break;

                case (int)FlowCategoryType.Virements:
                    StartWorkflow<VirementBatch>(status.ObjectID, status.WorkflowId);
                    break;

                case (int)FlowCategoryType.Actuals:
                    StartWorkflow<Batch>(status.ObjectID, status.WorkflowId);
                    break;

                case (int)FlowCategoryType.Adjustment:
                case (int)FlowCategoryType.Roll:
                case (int)FlowCategoryType.SupVirement:
                case (int)FlowCategoryType.AddVirement:
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        internal void HandleFullyAuthorized(FlowStatus status)
        {
            switch (status.CategoryID)
            {
                case (int)FlowCategoryType.Accounts:
                    // Accounts are created before the SDBIP is marked Approved, so if creation
                    // throws, the status stays as it was.
                    new MscoaController().CreateAccountsForSDBIP(status.ObjectID);
                    SetStatus<Sdbip>(status.ObjectID, WorkflowStatus.Approved);
                    break;

                case (int)FlowCategoryType.Budget:
                    // Budget and Virements set no status here. Approval and posting are left
                    // entirely to the called service and controller.
                    new BudgetYearSwitchApproveService(Core).ApproveBudgetYear(status.ObjectID, status.RequesterId, true, batchMode: false);
                    break;

                case (int)FlowCategoryType.Virements:
                    new VirementController().PostVirements(status.ObjectID);
                    break;

                case (int)FlowCategoryType.Adjustment:
                case (int)FlowCategoryType.Roll:
                case (int)FlowCategoryType.SupVirement:
                case (int)FlowCategoryType.AddVirement:
                    // These four batch categories, like Actuals below, end in FinalApproveBatch,
                    // which is the only action they get in any handler.
                    new BatchService(Core).FinalApproveBatch(status.ObjectID);
                    break;

                case (int)FlowCategoryType.Actuals:
                    new BatchService(Core).FinalApproveBatch(status.ObjectID);
                    Settings settings = new Settings(Core);
                    settings.Load();
                    var pmsSettings = new PmsSettings(Core);
                    pmsSettings.Load();
                    // This uses the same two-switch test as the rejection path, but sends the
                    // approval email type.
                    if (settings.EmailNotificationEnabled && pmsSettings.PmsEmailNotificationsEnabled)
                    {
                        var batchServices = new BatchService(Core);
                        var batch = (Batch)batchServices.Get(status.ObjectID);
                        var authorisedEmailVariables = new Dictionary<string, string>
                        {
                            { "{period}", batch.PmsPeriod.Name },
                            { "{department}", batch.Department.Name }
                        };
                        mailService.SendEmailByEvolutionId(
                            EmailType.KpiActualApproval, status.RequesterId, true, authorisedEmailVariables);
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        private void StartWorkflow<T>(long id, long workflowId)
            where T : DataAwareObject
        {
            // T must have a public constructor that takes the core, or Activator.CreateInstance
            // throws. The loaded object returned by LoadById replaces the empty instance.
            var obj = (T)Activator.CreateInstance(typeof(T), Core);
            obj = obj.LoadById(id);
            // A type that does not implement IHasWorkflow is loaded but neither changed nor saved.
            if (obj is IHasWorkflow)
            {
                (obj as IHasWorkflow).WorkflowStatus = WorkflowStatus.Pending;
                (obj as IHasWorkflow).WorkflowId = workflowId;
                obj.Save(false);
            }
        }

        private void SetStatus<T>(long id, WorkflowStatus status) where T : DataAwareObject
        {
            // Builds and loads the record in the same way as StartWorkflow, but changes only
            // WorkflowStatus and leaves WorkflowId as it is.
            var obj = (T)Activator.CreateInstance(typeof(T), Core);
            obj = obj.LoadById(id);
            if (obj is IHasWorkflow)
            {
                (obj as IHasWorkflow).WorkflowStatus = status;
                obj.Save(false);
            }
        }
    }
}
