/*
 * Runs the approval workflow for PMS batches and serves batch reads through the generic controller
 * base. The user service is injected through MEF in the constructor and composed again at the
 * start of RejectBatch and ApproveBatch, which turn the authenticated user into a workflow user
 * ID. Both build a FlowStatus whose category comes from MapBatchTypeToWorkflowCategory. Rejection
 * resets the batch to New, approval advances the workflow one step, and FinalApproveBatch marks a
 * batch finished.
 */
using ElriDex.UserModule.Services;
using Lordenix.Data;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Controllers;

using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services;
using BudgetModule.BLL.Services.PMS;

using Evoflow;

using System;
using System.ComponentModel.Composition;
using System.Security.Cryptography;

namespace BudgetModule.BLL.Services.PMS
{
    public class BatchService : BaseController<Batch>
    {
        /// <summary>
        /// Filled by MEF composition, not by the constructor's arguments.
        /// </summary>
        [Import(typeof(IUserService))]
        private IUserService userService;

        public BatchService(Lordenix.LordenixCore core) : base(core) { CompositionHelper.MefCompose(this); }

        #region Public Methods
        public void FinalApproveBatch(int objectID)
        {
            Batch batch = new Batch().LoadById<Batch>(objectID);
            // Sets both the workflow status and the batch's own status to finished before a single
            // save.
            batch.WorkflowStatus = ElriDex.Enums.WorkflowStatus.Finished;
            batch.Status = Enums.Enums.BatchStatus.Finished;
            batch.Save(false);
        }

        public bool RejectBatch(long batchId, long authUserId, string reason)
        {
            CompositionHelper.MefCompose(this);
            var user = userService.GetById(authUserId);

            var batch = new Batch().LoadById<Batch>(batchId);

            // The flow status here uses the batch's workflow id with the category mapped from the batch type.
            FlowStatus status = new FlowStatus((int)batch.WorkflowId, ModelCoreProviderHelper.CoreFetcher().Database)
            {
                CategoryID = (int)MapBatchTypeToWorkflowCategory(batch.BatchTypeID),
                ObjectID = (int)batch.ID
            };

            // The flow status and batch are saved only when the reject succeeds; on failure
            // nothing is written and false is returned.
            var success = status.Reject((int)user.EvolutionUserId, reason, 1, ModelCoreProviderHelper.CoreFetcher().Database);
            if (success)
            {
                status.Save(false);

                // The batch is reset only after the flow status is saved, so a failed reject
                // leaves the batch as it was.
                batch.WorkflowStatus = ElriDex.Enums.WorkflowStatus.Delegate;
                batch.Status = Enums.Enums.BatchStatus.New;
                batch.Save(false);
                return true;
            }
            return false;
        }

        public bool ApproveBatch(long batchId, long authUserId)
        {
            CompositionHelper.MefCompose(this);

            var user = userService.GetById(authUserId);
            var batch = new Batch().LoadById<Batch>(batchId);
            
            var wfc = MapBatchTypeToWorkflowCategory(batch.BatchTypeID);
            // Unlike RejectBatch, this flow status is keyed by batch ID and mapped category rather
            // than by the batch's stored workflow ID.
            FlowStatus status = new FlowStatus((int)batchId, (int)wfc, null);

            //If the workflow still has steps
            if (status.NextStep(out var id, (int)user.EvolutionUserId, ModelCoreProviderHelper.CoreFetcher().Database))
            {
                // Only a successful step is saved; the batch record itself is not changed here.
                status.ResaveToDatabase((int)user.EvolutionUserId, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Five batch types map one to one onto workflow categories; any other value throws instead
        /// of falling back to a default.
        /// </summary>
        private Enums.Enums.WorkflowCategories MapBatchTypeToWorkflowCategory(Enums.Enums.BatchType type)
        {
            switch(type)
            {
                case Enums.Enums.BatchType.Actual:
                    return Enums.Enums.WorkflowCategories.Actuals;
                case Enums.Enums.BatchType.CompetencyRating:
                    return Enums.Enums.WorkflowCategories.CompetencyRatings;
                case Enums.Enums.BatchType.KpiOwnRating:
                    return Enums.Enums.WorkflowCategories.KpiOwnRatings;
                case Enums.Enums.BatchType.KpiPanelRating:
                    return Enums.Enums.WorkflowCategories.KpiPanelRatings;
                case Enums.Enums.BatchType.CompetencyOwnRating:
                    return Enums.Enums.WorkflowCategories.CompetencyOwnRatings;
                default:
                    throw new BudgetModuleArgumentOutOfRangeException("Batch type", type, "Batch type was not recognized and could not be mapped to a workflow category");
            }
        }
        #endregion

        #region HTTP Methods
        public override ElriDex.Models.ActionResult<Batch> Get(long id)
        {
            var ret = base.Get(id);
            if (ret.Valid)
            {
                // Related data is loaded only for a valid result: the period and department first,
                // then the year description through the data's PmsPeriod.
                ret.Data.LoadPeriodAndDepartment();
                ret.Data.PmsPeriod.LoadYearDescription();
            }
            return ret;
        }

        #endregion
    }
}
