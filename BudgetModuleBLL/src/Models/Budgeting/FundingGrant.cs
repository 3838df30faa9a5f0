/*
 * Stores a grant amount against a segment, identified by Guid, within a SCOA version. The private
 * scoaVersions property loads the version record once and caches it. SCOAVersionName, Segment and
 * ScoaName all read through that cache, so SCOAVersion must be set before any of them is used; a
 * later change to it still returns the record loaded first.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Helpers;
using System;

namespace BudgetModule.BLL.Models.Budgeting
{
    public class FundingGrant : DataAwareObject
    {
        public FundingGrant():base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {}

        public FundingGrant(LordenixCore core):base(core)
        {}

        public int SCOAVersion { get; set; }

        private ScoaVersions _scoaVersions;
        [IgnoreProperty]
        private ScoaVersions scoaVersions
        {
            get
            {
                if(_scoaVersions == null)
                    _scoaVersions = new ScoaDatabaseHelper(LinkedLordenixCore).GetScoaVersionByInternalVersion(SCOAVersion);

                return _scoaVersions;
            }
        }

        [IgnoreProperty]
        public string SCOAVersionName => scoaVersions.Name;

        public Guid SegmentId { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment
        {
            get
            {
                // An empty Guid means no segment, and null is returned without a lookup.
                if (this.SegmentId == Guid.Empty)
                    return null;

                // Not cached, so segment details are fetched again on every read.
                return new SegmentHelper(LinkedLordenixCore).GetSegmentModelDetails(scoaVersions, this.SegmentId.ToString());
            }
        }

        public double Grant { get; set; }

        [IgnoreProperty]
        public double AllocatedAmount { get; set; }

        [IgnoreProperty]
        public string ScoaName
        {
            get
            {
                // Reads the short description from the version's own table, through the database
                // that GetScoaDb returns for this object's core.
                var scoaTable = this.scoaVersions.ScoaTableName;
                return new ScoaDatabaseHelper(LinkedLordenixCore).GetScoaDb(this.core).RunScalar<string>($"SELECT ShortDescription FROM {scoaTable} WHERE SCOAId = '{this.SegmentId}'");
            }
        }
    }
}
