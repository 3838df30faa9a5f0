/*
 * Gives a report view of one AccountExtensionAllVersions object. The constructor copies the id,
 * name, description, SCOA version and active flag, and it fills segments 0 to 5 with
 * SegmentHelper.GetSegmentModelDetails, using the source object's linked core. AllAccountsMapped,
 * MappedAccounts and SdbipCode are not set by the constructor, so they keep their defaults (false,
 * null, null) until a caller assigns them.
 */
using System.Collections.Generic;
using BudgetModule.BLL.Helpers;

namespace BudgetModule.BLL.Models.Budgeting
{
    public class AccountMappingReport
    {
        public long AccountExtensionId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public SegmentModel Segment0 { get; set; }
        public SegmentModel Segment1 { get; set; }
        public SegmentModel Segment2 { get; set; }
        public SegmentModel Segment3 { get; set; }
        public SegmentModel Segment4 { get; set; }
        public SegmentModel Segment5 { get; set; }

        public int SCOAVersion { get; set; }
        public bool Active { get; set; }
        public bool AllAccountsMapped { get; set; }

        /// <summary>
        /// Filled by the caller; the constructor leaves it null.
        /// </summary>
        public IEnumerable<AccountExtensionAllVersions> MappedAccounts { get; set; }

        public string SdbipCode { get; set; }
    
        public AccountMappingReport(AccountExtensionAllVersions accountExtensionAllVersions)
        {
            // Every segment lookup uses the core linked to the source object, not a newly fetched
            // one.
            var core = accountExtensionAllVersions.LinkedLordenixCore;
            
            AccountExtensionId = accountExtensionAllVersions.AccountExtensionId;
            Name = accountExtensionAllVersions.Name;
            Description = accountExtensionAllVersions.Description;
            // Only segments 0 to 5 are resolved; the report has no properties for segments 6 to 9.
            Segment0 = new SegmentHelper(core).GetSegmentModelDetails(accountExtensionAllVersions, 0);
            Segment1 = new SegmentHelper(core).GetSegmentModelDetails(accountExtensionAllVersions, 1);
            Segment2 = new SegmentHelper(core).GetSegmentModelDetails(accountExtensionAllVersions, 2);
            Segment3 = new SegmentHelper(core).GetSegmentModelDetails(accountExtensionAllVersions, 3);
            Segment4 = new SegmentHelper(core).GetSegmentModelDetails(accountExtensionAllVersions, 4);
            Segment5 = new SegmentHelper(core).GetSegmentModelDetails(accountExtensionAllVersions, 5);
            SCOAVersion = accountExtensionAllVersions.SCOAVersion;
            Active = accountExtensionAllVersions.Active;
        }
    }
}
