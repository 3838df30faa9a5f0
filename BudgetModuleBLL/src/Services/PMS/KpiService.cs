using Lordenix;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElriDex.Helpers;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Exceptions;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Services.PMS
{
    /// <summary>
    /// Service for KPIs; save and delete also tidy up KPI headers, so a header never outlives its
    /// last KPI.
    /// </summary>
    public class KpiService : BaseController<Kpi>
    {
        public KpiService(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// This query can be done manually without using this service,
        /// but decided to shift the SQL to the business logic for abstraction and maintainability.
        /// </summary>
        public DataTable GetBySdbip(long id)
        {
            // The left join plus the filter on Header.SdbipId drops KPIs without a header, so only
            // KPIs under headers of this SDBIP come back.
            return Core.Database.FillTable($@"SELECT Kpi.* FROM {new Kpi(Core).TableName} Kpi
				LEFT JOIN {new KpiHeader(Core).TableName} Header ON Header.ID = Kpi.KpiHeaderId
				WHERE Header.SdbipId = {id}");
        }

        /// <summary>
        /// This service is only different from the base controller save as soon as there is
        /// a deletion happening.
        /// </summary>
        public override ActionResult<Kpi> Save(Kpi data)
        {
            try
            {
                if (data == null)
                {
                    throw new BudgetModuleNotFoundException(nameof(data), "No KPI is found in the parameter");
                }
                // Rejects the save while an upload batch for the same year is still pending, so a
                // manual KPI cannot race an import.
                if (!CanAddKpi((int)data.YearId))
                {
                    throw new BudgetModuleException("No KPI could be saved for this year, because there are pending batches waiting for approval");
                }
                // KpiHeaderId and YearId together identify an existing row, so a second save for
                // the same header and year updates instead of adding.
                data.Upsert(new string[] { nameof(Kpi.KpiHeaderId), nameof(Kpi.YearId) });

                return data.ReturnValid();
            }
            catch(Exception e)
            {
                // On any failure, headers with no KPI are removed, so a header created before the
                // failing step is not left behind.
                Core.Database.Run($@"DELETE FROM {new KpiHeader(Core).TableName} WHERE ID NOT IN (
					SELECT KpiHeaderId FROM {new Kpi(Core).TableName}
				)");
                return data.ReturnFailedException(e);
            }
        }

        public override ActionResult<Kpi> Delete(Kpi data)
        {
            if (data == null)
            {
                return data.ReturnFailedException(new BudgetModuleException($"data not found."));
            }

            // Deletion is refused once any actual for this KPI has been edited; untouched actuals
            // do not block it.
            var errors = CanDelete(data);

            if (errors.HasErrors())
            {
                return data.ReturnFailedErrorCollection(errors);
            }

            data.Delete();

            var header = new KpiHeader().LoadById(data.KpiHeaderId);

            // The header is removed only when this was its last KPI, keeping the same rule as the
            // cleanup in Save.
            if (!header.HasKpis())
            {
                header.Delete();
            }
            
            return data.ReturnValid();
        }

        public override ErrorCollection CanDelete(Kpi data)
        {
            var errors = new ErrorCollection();

            // Only actuals with an ActualEditedDate count, so empty placeholder actuals never
            // block a delete.
            var sql = $@"SELECT COUNT(ID) FROM {new KpiActual().TableName} WHERE KpiId = @id AND ActualEditedDate IS NOT NULL";

            if (Core.Database.RunScalar<int>(sql, new Dictionary<string, object>
            {
                { "id", data.ID }
            }) > 0)
            {
                errors.Add(ElriDex.Enums.Severity.IS_ERROR, $@"There are KPI actuals that are linked to this KPI.");
            }

            return errors;
        }

        /// <summary>
        /// UI should disable the create button if there is a pending or busy upload for this financial year.
        /// This will then prevent saving, and is server side validation.
        /// </summary>
        public bool CanAddKpi(int yearId)
        {
            // True only when no batch of type 1, 3 or 4 in any period of the year sits in workflow
            // status 2.
            var sql = $@"SELECT COUNT(*) FROM {new Batch(Core).TableName}
				WHERE PmsPeriodId IN ( SELECT ID FROM {new PmsPeriod(Core).TableName} WHERE YearId = @YearId )
				AND BatchTypeID IN ( {1}, {3}, {4} )
				AND WorkflowStatus = {2}";
			var count = Core.Database.RunScalar<int>(sql, new Dictionary<string, object>
			{
				{ "@YearId", yearId },
			});
			return count == 0;
        }
    }
}
