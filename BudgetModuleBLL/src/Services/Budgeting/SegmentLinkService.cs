/*
 * Looks up the segment links for one SCOA version and wraps them in an action result instead of
 * letting errors escape.
 */
using System;
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class SegmentLinkService :BaseController<SegmentLink>
    {
        public SegmentLinkService(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// On success the result holds the list, which may be empty; any exception during the
        /// lookup is caught and returned as a failed result with null data.
        /// </summary>
        public ActionResult<IEnumerable<SegmentLink>> GetByScoaVersion(int scoaVersionId)
        {
            try
            {
                var filter = new Dictionary<string, object>()
                {
                    {"SCOAVersion", scoaVersionId }
                };

                var result = new SegmentLink(Core).GetList<SegmentLink>(filter);

                return ActionResultHelpers.ReturnValid((IEnumerable<SegmentLink>)result);
            }
            catch(Exception ex)
            {
                return ActionResultHelpers.ReturnFailedException((IEnumerable<SegmentLink>)null, ex);
            }
        }
    }
}
