/*
 * Switches SCOA tree segments visible or invisible, then sets the selected flag on the affected
 * parent nodes, passing both database updates to the segment helper.
 */
using System;
using Lordenix;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Structs;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class SegmentSettingService
    {
        private readonly LordenixCore Core;

        public SegmentSettingService(LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Updates the segments to be visible or invisible
        /// </summary>
        /// <param name="segmentUpdate">The list of updated segment ids</param>
        public void Update(SegmentSettingUpdateModel segmentUpdate)
        {
            // A model equal to its default value means nothing was bound from the request body, so
            // it is rejected before any update runs.
            if (segmentUpdate.Equals(default(SegmentSettingUpdateModel)))
            {
                throw new BudgetModuleNotFoundException(nameof(segmentUpdate), "No segment update was found in the body of the request");
            }

            // ScoaIds and UpdatedParentIds are read together by index, so UpdatedParentIds needs
            // at least as many entries as ScoaIds or the indexing throws.
            for (var i = 0; i < segmentUpdate.ScoaIds.Length; i++)
            {
                new SegmentHelper(Core).UpdateScoaTreeIsVisible(segmentUpdate.ScoaVersion, segmentUpdate.ScoaIds[i], segmentUpdate.NewValue, segmentUpdate.UpdatedParentIds[i]);
            }

            // Parents are updated only after every visibility change has been made, and each one
            // gets the same NewValue.
            foreach (var updatedParentId in segmentUpdate.UpdatedParentIds)
            {
                new SegmentHelper(Core).UpdateScoaTreeIsSelected(segmentUpdate.ScoaVersion, updatedParentId, segmentUpdate.NewValue);
            }

        }
    }
}
