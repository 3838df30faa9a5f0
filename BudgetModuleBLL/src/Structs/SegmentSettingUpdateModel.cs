/*
 * Carries a new boolean setting value for SCOA ids and updated parent ids under one SCOA version.
 */
using System;

namespace BudgetModule.BLL.Structs
{
    public struct SegmentSettingUpdateModel
    {
        public int ScoaVersion { get; set; }
        public Guid[] ScoaIds { get; set; }
        public Guid[] UpdatedParentIds { get; set; }
        public bool NewValue { get; set; }
    }
}
