/*
 * Manages virement batches: reading them with their lines and filters, saving a batch with its
 * children, and approving it by posting budget changes. Each read loads the children and validates
 * the lines, so callers see current validation messages. Saving advances the batch status, saves
 * the header through the base controller, then saves lines and filters under the batch id and
 * removes stored lines no longer in the batch. PostVirements needs a batch whose lines all pass
 * validation; it builds transactions, posts the active budget years and marks the batch approved.
 */
using System.Collections.Generic;
using Lordenix;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using TorviVan.Controllers;
using static BudgetModule.BLL.Enums.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System.Linq;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class VirementBatchService : BaseController<VirementBatch>
    {
        public VirementBatchService(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Gets all the VirementBatches and their children from the backend.
        /// </summary>
        /// <returns>Returns the operation result containing all the VirementBatches.</returns>
        public override ActionResult<IEnumerable<VirementBatch>> Get()
        {
            var data = base.Get();

            if (data.Valid)
            {
                // Children are loaded and validated one batch at a time, and only when the base
                // read succeeded; a failed read is returned unchanged.
                foreach (var batch in data.Data)
                {
                    batch.LoadChildren();
                    new VirementValidationHelper(Core).ValidateVirementLines(batch.VirementLines);
                }
            }
            return data;
        }

        /// <summary>
        /// Gets a VirementBatch and its children by id
        /// </summary>
        /// <param name="id">Id to search on.</param>
        /// <returns>Returns the operation result containing the VirementBatch.</returns>
        public override ActionResult<VirementBatch> Get(long id)
        {
            var data = base.Get(id);
            if (data.Valid)
            {
                data.Data.LoadChildren();
                new VirementValidationHelper(Core).ValidateVirementLines(data.Data.VirementLines);
            }

            return data;
        }

        public override ActionResult<VirementBatch> Save(VirementBatch data)
        {
            // The status is advanced before the base save so that the new value is written
            // together with the header.
            UpdateBatchStatus(data);
            var result = base.Save(data);

            // Children are saved only after the header save succeeds, because each child is
            // stamped with result.Data.ID from that save.
            if (result.Valid)
            {
                if (result.Data.VirementLines != null)
                {
                    SaveVirementLines(result);
                }

                if (result.Data.VirementFilters != null)
                {
                    SaveVirementFilters(result);
                }
            }
            return result;

        }

        private void SaveVirementFilters(ActionResult<VirementBatch> result)
        {
            var vfs = new VirementFilterService(Core);
            foreach (var virementFilter in result.Data.VirementFilters)
            {
                virementFilter.VirementBatchId = result.Data.ID;
                var vfr = vfs.Save(virementFilter);
                // A failed filter or line save does not stop the loop; its messages are merged
                // into the batch result so the caller sees them.
                if (!vfr.Valid)
                {
                    result.Messages.Merge(vfr.Messages);
                }
            }
        }

        private void SaveVirementLines(ActionResult<VirementBatch> result)
        {
            var vls = new VirementLineService(Core);
            foreach (var line in result.Data.VirementLines)
            {
                line.VirementBatchId = result.Data.ID;
                var vlr = vls.Save(line);
                if (!vlr.Valid)
                {
                    result.Messages.Merge(vlr.Messages);
                }
            }

            //Now delete all the lines on the database where it is in the batch but doesnt exist in the batch lines
            //because that means it got deleted from the virement batch.
            var databaseLines = new VirementLine().GetList<VirementLine>(new Dictionary<string, object>() { { "VirementBatchId", result.Data.ID } });
            foreach (var virementLine in databaseLines.Where(ol => result.Data.VirementLines.All(l => l.ID != ol.ID)))
            {
                vls.Delete(virementLine);
            }
        }

        private static void UpdateBatchStatus(VirementBatch data)
        {
            // New becomes HeaderSaved, and HeaderSaved or FiltersSaved become FiltersSaved; any
            // other status is left as it is.
            switch (data.VirementStatus)
            {
                case VirementStatus.New:
                    data.VirementStatus = VirementStatus.HeaderSaved;
                    break;
                case VirementStatus.HeaderSaved:
                case VirementStatus.FiltersSaved:
                    data.VirementStatus = VirementStatus.FiltersSaved;
                    break;
            }
        }

        public override ActionResult<VirementBatch> Delete(VirementBatch data)
        {
            // Lines and filters are deleted directly on their models before the base delete
            // removes the batch; null collections are skipped.
            if (data.VirementLines != null)
            {
                foreach (var line in data.VirementLines)
                {
                    line.Delete();
                }
            }

            if (data.VirementFilters != null)
            {
                foreach (var filter in data.VirementFilters)
                {
                    filter.Delete();
                }
            }

            return base.Delete(data);
        }

        public DataAwareCollection<VirementSegmentFilter> GetNewFilters()
        {
            DataAwareCollection<VirementSegmentFilter> virementFilters = new DataAwareCollection<VirementSegmentFilter>();
            var headerFilters = new SegmentSetupExtension().GetList<SegmentSetupExtension>();
            foreach (var headerFilter in headerFilters)
            {
                // Only segment setups flagged as visible virement filters produce a filter, which
                // copies their filter level and mandatory flag.
                if (headerFilter.IsVisibleAsFilterInVirements)
                {
                    // NodeId and VirementBatchId are zero, so the new filter is not yet tied to a
                    // node or to a saved batch.
                    virementFilters.Add(new VirementSegmentFilter()
                    {
                        FilterOnLevel = headerFilter.FilterOnSegmentLevel,
                        IsMandatory = headerFilter.IsManditoryInVirements,
                        NodeId = 0,
                        SegmentSetupId = headerFilter.ID,
                        VirementBatchId = 0
                    });
                }
            }
            return virementFilters;
        }

        public void PostVirementLines(long virementBatchId, IEnumerable<VirementLine> lines)
        {
            if (lines == null)
            {
                throw new BudgetModuleNotFoundException(nameof(lines));
            }

            // Arguments are checked before the batch is loaded: a null line list and any id below
            // 1 are rejected.
            if (virementBatchId < 1)
            {
                throw new BudgetModuleException($"{virementBatchId} is not a valid id.");
            }

            var batch = new VirementBatch(Core).LoadById(virementBatchId);

            // Lines may be written only while the batch workflow status allows it; the error
            // message names Pending and Approved as the blocked states.
            if (!batch.CheckValidFlowStatus())
            {
                throw new BudgetModuleException("Virement lines cannot be saved when the batch it belongs to is in workflow status Pending or Approved");
            }

            foreach (var line in lines)
            {
                // Each line is reassigned to the target batch before saving, overriding any batch
                // id it already carried.
                line.VirementBatchId = virementBatchId;
                line.Save(false);
            }
        }

        public void PostVirements(long virementBatchId, long authId)
        {
            var batch = new VirementBatch(Core).LoadById(virementBatchId);
            if (batch == null)
            {
                throw new BudgetModuleException("No Virement Batch found with id " + virementBatchId);
            }
            batch.LoadChildren();
            // Validation runs on freshly loaded lines, and a single line with any validation
            // message stops the whole approval before anything is written.
            new VirementValidationHelper(Core).ValidateVirementLines(batch.VirementLines);
            foreach (var vl in batch.VirementLines)
            {
                if (vl.ValidationMessages.Any())
                {
                    throw new BudgetModuleException("Cannot approve batch because not all lines are valid");
                }
            }

            // Transactions are built and the budget extension is updated under authId before any
            // budget year is posted.
            var transactions = new VirementHelper(Core).CreateVirementTransactions(batch);

            new VirementHelper(Core).UpdateEtblBudgetExtention(batch, authId);

            //Then post all the children
            foreach (var virementBy in transactions.Select(t => t.BudgetYear))
            {
                // Only active budget years are posted, after their budget lines and goals info
                // have been loaded.
                if (virementBy.IsActiveBudget)
                {
                    virementBy.LoadBudgetLines();
                    virementBy.LoadGoalsInfo();
                    new BudgetHelper(Core).PostBudgets(virementBy, authId);
                }
            }
            // The batch becomes Approved only after all the posting above has finished without
            // throwing.
            batch.WorkflowStatus = ElriDex.Enums.WorkflowStatus.Approved;
            batch.Save(false);
        }
    }
}
