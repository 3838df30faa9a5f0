/*
 * Describes one imported account-extension record as a data-aware object, with no logic of its
 * own. Each of segments 0 to 5 has a guid, a description and breakdown text, and segment 6 has
 * only a description. The record also holds the SCOA version, the account type, SDBIP details, an
 * import status, the id of the account extension it relates to and the batch it arrived in.
 */
using System;
using BudgetModule.BLL.Enums;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.Budgeting
{
    public class AccountExtensionImport : DataAwareObject
    {
        public AccountExtensionImport()
            : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }
        /// <summary>
        /// Constructor that allows you to use a specific LordenixCore instance
        /// </summary>
        /// <param name="core">LordenixCore instance to use</param>
        public AccountExtensionImport(LordenixCore core)
            : base(core)
        {
        }

        public string Description { get; set; }
        public int AccountType { get; set; }
        public int SCOAVersion { get; set; }

        /// <summary>
        /// Guid, description and breakdown text are kept as separate strings here, whereas
        /// AccountExtensionAllVersions folds the breakdown number into its guid string.
        /// </summary>
        public String SegmentModel0Guid { get; set; }
        public String SegmentModel0Description { get; set; }
        public String Segment0Breakdown { get; set; }

        public String SegmentModel1Guid { get; set; }
        public String SegmentModel1Description { get; set; }
        public String Segment1Breakdown { get; set; }

        public String SegmentModel2Guid { get; set; }
        public String SegmentModel2Description { get; set; }
        public String Segment2Breakdown { get; set; }

        public String SegmentModel3Guid { get; set; }
        public String SegmentModel3Description { get; set; }
        public String Segment3Breakdown { get; set; }

        public String SegmentModel4Guid { get; set; }
        public String SegmentModel4Description { get; set; }
        public String Segment4Breakdown { get; set; }

        public String SegmentModel5Guid { get; set; }
        public String SegmentModel5Description { get; set; }
        public String Segment5Breakdown { get; set; }

        /// <summary>
        /// Segment 6 has a description but no guid or breakdown, matching the lack of a segment 6
        /// guid on AccountExtensionAllVersions.
        /// </summary>
        public String SegmentModel6Description { get; set; }

        public Int64 SDBIPID { get; set; }
        public String SDBIPCode { get; set; }

        /// <summary>
        /// Import outcome for this record, taken from the ImportStatus enum.
        /// </summary>
        public ImportStatus Status { get; set; }

        /// <summary>
        /// Id of the account extension this record relates to.
        /// </summary>
        public Int64 AccountExtensionId { get; set; }

        /// <summary>
        /// Ties the record to the import batch it came in with.
        /// </summary>
        public Int64 ImportBatchId { get; set; }
    }
}
