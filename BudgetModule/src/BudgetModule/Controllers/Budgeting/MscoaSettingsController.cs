/*
 * Reads and saves the segment setup behind the chart-of-accounts tree view under
 * api/MscoaSettings. It works directly on data-aware model objects and Core's database instead of
 * going through a service. Reads return tree-view values, the segment setup table and the account
 * segment separator. Saving writes each posted segment and then calls
 * SegmentSetupTableHelper.ResetSegmentSetupTable once, after all segments are saved.
 */
using Lordenix.DataAwareObject;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/MscoaSettings")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class MscoaSettingsController : BaseApiController
    {
        [Authorize]
        [HttpGet]
        [Route("GetTreeviewValues")]
        public HttpResponseMessage GetTreeviewValues()
        {
            // A new MscoaTreeviewValues bound to Core serves only as the entry point for loading
            // the full list.
            var treeviewValues = (new MscoaTreeviewValues(Core)).GetList<MscoaTreeviewValues>();

            return JsonResponse(treeviewValues);
        }

        [Authorize]
        [HttpGet]
        [Route("GetTreeviewSegments")]
        public HttpResponseMessage GetTreeviewSegments()
        {
            var dt = (new SegmentSetupExtension(Core)).GetTable();

            return JsonResponse(dt);
        }

        [Authorize]
        [HttpGet]
        [Route("GetAccountCharSeparator")]
        public HttpResponseMessage GetAccountCharSeparator()
        {
            var dt = Core.Database.FillTable("select cGLSegmentSeparator from entities");

            // Only the first character of the stored separator is returned. If the query yields no
            // row, or the value is null or empty, "/" is used.
            var separator = dt.Rows.Count > 0 ? dt.Rows[0][0]?.ToString() : null;
            return JsonResponse(string.IsNullOrEmpty(separator) ? "/" : separator.Substring(0, 1));
        }

        [HttpPost]
        [Route("SaveTreeviewSegments")]
        [Authorization("38cf64a1-4d1d-46f4-9ce5-135262ccd3fb")]
        public HttpResponseMessage SaveTreeviewSegments(List<SegmentSetupExtension> segments)
        {
            foreach (var segment in segments)
            {
                // If one save throws, the segments before it stay saved and the reset below is
                // skipped.
                segment.Save(false);
            }

            SegmentSetupTableHelper.ResetSegmentSetupTable();

            return JsonResponse("Segments saved succesfully.");
        }

    }
}
