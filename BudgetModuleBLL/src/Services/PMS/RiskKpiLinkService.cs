/*
 * Manages links between risks and KPIs on top of the generic controller. Queries are raw SQL run
 * through the core database, built around the RiskKpiLink table name with the IDs passed as
 * parameters. ValidateSave rejects new links that already exist or that point to a cancelled risk
 * before the base validation runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

using Lordenix.Data;
using Lordenix.DataAwareObject;

using TorviVan.Controllers;

using Lordenix.Helpers.Extentions;
using ElriDex.Enums;
using ElriDex.Models;

using BudgetModule.BLL.Models.PMS;
using System.Data;

namespace BudgetModule.BLL.Services.PMS
{
    public class RiskKpiLinkService : BaseController<RiskKpiLink>
    {
        public RiskKpiLinkService(Lordenix.LordenixCore core) : base(core)
        {
        }

        public async Task UnlinkKpi(long kpiId, long riskId)
        {
            // Deletes every row for the pair; if none match, nothing happens.
            await Core.Database.RunAsync(@"
DELETE FROM " + new RiskKpiLink().TableName + @"
WHERE KpiId = @kpiId
AND RiskId = @riskId", new Dictionary<string, object>
            {
                { "@riskId", riskId },
                { "@kpiId", kpiId }
            });
        }

        public async Task<DataTable> GetLinkedKpis(long riskId)
        {
            // The LEFT JOINs keep a link whose KPI or header is missing, returning null name
            // columns for it.
            return await Core.Database.FillTableAsync(@"
SELECT kpi.ID as KpiId, header.Name, header.IdpReferenceNo 
FROM " + new RiskKpiLink().TableName + @" link
LEFT JOIN _as_DORDERA_Kpi kpi
	ON link.KpiId = kpi.ID
LEFT JOIN _as_DORDERA_KpiHeader header
	ON kpi.KpiHeaderId = header.ID
WHERE link.RiskId = @riskId", new Dictionary<string, object>
            {
                { "@riskId", riskId }
            });
        }

        public async Task<DataTable> GetReadableKpis()
        {
            // Returns every KPI with no filter, hence the empty parameter dictionary.
            return await Core.Database.FillTableAsync(@"
SELECT 
	kpi.ID as KpiId, 
	header.Name, 
	header.IdpReferenceNo 
FROM _as_DORDERA_Kpi kpi
LEFT JOIN _as_DORDERA_KpiHeader header
	ON kpi.KpiHeaderId = header.ID", new Dictionary<string, object>
            {
            });
        }

        public override ActionResult<RiskKpiLink> ValidateSave(RiskKpiLink data)
        {
            // The existing-link check runs first, so an existing pair is reported even if the risk
            // is cancelled.
            if(Core.Database.RunScalar<int>($@"SELECT COUNT(*) FROM {new RiskKpiLink().TableName} WHERE RiskId = @riskId AND KpiId = @kpiId", new Dictionary<string, object>
            {
                { "@riskId", data.RiskId },
                { "@kpiId", data.KpiId }
            }) > 0)
            {
                return ElriDex.Helpers.ActionResultHelpers.ReturnFailedMessage(data, "Link already exists between this KPI and risk");
            }

            Risk r = new Risk();
            // The risk's status is read after Load; a cancelled risk blocks new links to it.
            r.Load(data.RiskId);
            if(r.Status == Enums.RiskMitigationStatus.Cancelled)
            {
                return ElriDex.Helpers.ActionResultHelpers.ReturnFailedMessage(data, "Cannot link to cancelled risk");
            }
            return base.ValidateSave(data);
        }
    }
}
