using ElriDex.Enums;
using ElriDex.EvoflowModule;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System.Collections.Generic;
using static BudgetModule.BLL.Enums.Enums;

namespace BudgetModule.BLL.Models.Budgeting
{
    /// <summary>
    /// A batch of virement lines for one SCOA version, budget year and budget type, with the
    /// segment filters that narrow the accounts the lines may use. Approved through the workflow.
    /// </summary>
    [Audit]
    public class VirementBatch : DataAwareObject, IHasWorkflow
    {
        public VirementBatch() : base(ModelCoreProviderHelper.CoreFetcher())
        {
            VirementStatus = VirementStatus.New;
            WorkflowStatus = WorkflowStatus.Draft;
        }
        public VirementBatch(LordenixCore core) : base(core)
        {
            VirementStatus = VirementStatus.New;
            WorkflowStatus = WorkflowStatus.Draft;
        }

        public string Code { get; set; }
        public string Description { get; set; }
        public int SCOAVersion { get; set; }
        public long FilterYearId { get; set; }
        public long BudgetTypeId { get; set; }
        public VirementStatus VirementStatus { get; set; }

        public WorkflowStatus WorkflowStatus { get; set; }
        public long WorkflowId { get; set; }

        [IgnoreProperty]
        public DataAwareCollection<VirementLine> VirementLines { get; set; }

        [IgnoreProperty]
        public DataAwareCollection<VirementSegmentFilter> VirementFilters { get; set; }

        /// <summary>
        /// Replaces the lines and filters with the ones stored for this batch.
        /// </summary>
        public void LoadChildren()
        {
            VirementLines = new VirementLine(core).GetList<VirementLine>(new Dictionary<string, object> { { nameof(VirementLine.VirementBatchId), ID } });
            VirementFilters = new VirementSegmentFilter(core).GetList<VirementSegmentFilter>(new Dictionary<string, object> { { nameof(VirementSegmentFilter.VirementBatchId), ID } });
        }

        /// <summary>
        /// Lines may only change while the batch is not pending or approved in the workflow.
        /// </summary>
        public bool CheckValidFlowStatus()
        {
            return WorkflowStatus != WorkflowStatus.Pending && WorkflowStatus != WorkflowStatus.Approved;
        }
    }
}
