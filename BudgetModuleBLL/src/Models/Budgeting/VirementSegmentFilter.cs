using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Helpers;
using System.Collections.Generic;

namespace BudgetModule.BLL.Models.Budgeting
{
    /// <summary>
    /// Narrows the accounts of a virement batch to one node of a segment. NodeId 0 means no
    /// filter. At level 0 (and for Evolution segments) the node is a segment model row, at higher
    /// levels a node of the SCOA chart.
    /// </summary>
    [Audit]
    public class VirementSegmentFilter : DataAwareObject
    {
        public VirementSegmentFilter() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public VirementSegmentFilter(LordenixCore core) : base(core) { }

        public long VirementBatchId { get; set; }
        public long SegmentSetupId { get; set; }
        public int FilterOnLevel { get; set; }
        public bool IsMandatory { get; set; }
        public long NodeId { get; set; }

        [IgnoreProperty]
        public int SCOAVersion { get; set; }

        [IgnoreProperty]
        public string MscoaTreeviewValueName { get; set; }

        [IgnoreProperty]
        public string AccountNumber { get; set; }

        /// <summary>
        /// Fills the SCOA version of the batch, the tree view name of the segment and the account
        /// number of the filtered node.
        /// </summary>
        public void LoadAdditionalFields()
        {
            SCOAVersion = new VirementBatch(core).LoadById(VirementBatchId)?.SCOAVersion ?? SCOAVersion;

            var segmentSetup = new SegmentSetupExtension(core).LoadById(SegmentSetupId);
            MscoaTreeviewValueName = new MscoaTreeviewValues(core).LoadById(segmentSetup.TreeviewSegmentValueId)?.Name;

            if (FilterOnLevel == 0 || MscoaTreeviewValueName == "EvolutionSegments")
            {
                AccountNumber = new SegmentModel(core).LoadById(NodeId)?.AccountNumber;
                return;
            }

            var scoaHelper = new ScoaDatabaseHelper(core);
            var scoaVersion = scoaHelper.GetScoaVersionByInternalVersion(SCOAVersion);
            AccountNumber = scoaHelper.GetScoaDb(core).RunScalar<string>($"SELECT AccountNumber FROM {scoaVersion.ScoaTableName} WHERE ID = @ID", new Dictionary<string, object> { { "@ID", NodeId } });
        }
    }
}
