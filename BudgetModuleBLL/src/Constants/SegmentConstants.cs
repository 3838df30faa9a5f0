/*
 * Supplies default values for a segment of a given SCOA version, as groups of strings.
 * GetDefaultsForSegment hands only the Cost segment on to the costing lookup, which then picks by
 * version; every other segment number gets an empty sequence rather than null.
 */
using System.Collections.Generic;
using System.Linq;

namespace BudgetModule.BLL.Constants
{
    public class SegmentConstants
    {
        public IEnumerable<IEnumerable<string>> GetDefaultsForSegment(long scoaVersion, long segmentNo)
        {
            switch (segmentNo)
            {
                case (long)Enums.Enums.SegmentNumber.Cost:
                    return GetDefaultsForCostingSegment(scoaVersion);
                default:
                    return Enumerable.Empty<IEnumerable<string>>();
            }
        }

        private IEnumerable<IEnumerable<string>> GetDefaultsForCostingSegment(long scoaVersion)
        {
            switch (scoaVersion)
            {
                case (long)Enums.Enums.ScoaVersionInternal.SCOA_V6_1:
                case (long)Enums.Enums.ScoaVersionInternal.SCOA_V6_2:
                case (long)Enums.Enums.ScoaVersionInternal.SCOA_V6_3:
                    // Versions 1 to 3 share the same single group of three GUID strings, so the
                    // caller gets a sequence holding exactly one inner sequence.
                    return new[]{ new[] { "00000000-0000-0000-0000-000000000000",
                                          "1deb6fa3-b56a-4a06-a4bf-6a9fcf0900bd",
                                          "47c7ba65-c270-4a7f-91ba-3842eb629ddf" } };
                default:
                    // An empty List<List<string>> is returned through interface covariance, so an
                    // unlisted version yields no groups instead of null.
                    return new List<List<string>>();
            }
        }
    }
}
