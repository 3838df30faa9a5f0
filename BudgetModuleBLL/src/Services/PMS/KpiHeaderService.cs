/*
 * Saves KPI headers after null and validation checks, reports whether a header has KPIs, and warns
 * against deleting a header that still has KPIs linked to it.
 */
using ElriDex.Models;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using Lordenix;
using Lordenix.Helpers.Extentions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.PMS;
using Lordenix.Helpers;
using ElriDex.Helpers;

namespace BudgetModule.BLL.Services.PMS
{
    public class KpiHeaderService : BaseController<KpiHeader>
    {
        public KpiHeaderService(LordenixCore core) : base(core) { }
        /// <summary>
        /// The guards run in order: null first, then validation; the header is saved only when both
        /// pass.
        /// </summary>
        public override ActionResult<KpiHeader> Save(KpiHeader data)
        {
            if (data == null)
            {
                return ActionResultHelpers.ReturnFailedException(data, new ArgumentNullException(nameof(data)));
            }
            ErrorCollection errors = data.GetValidationErrors();
            if (errors.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection(data, errors);
            }
            data.Save();
            return ActionResultHelpers.ReturnValid(data);
        }
        public ActionResult<bool> DoesHeaderHaveKpis(long id)
        {
            var data = new KpiHeader().LoadById(id);
            // A null from LoadById becomes a failed result with value false that carries a
            // not-found exception; otherwise HasKpis supplies the answer.
            if(data == null)
            {
                return ActionResultHelpers.ReturnFailedException(false, new BudgetModuleNotFoundException("kpiHeader", id));
            }
            return ActionResultHelpers.ReturnValid(data.HasKpis());
        }
        public override ErrorCollection CanDelete(KpiHeader data)
        {
            var errors = new ErrorCollection();
            // Counts KPIs pointing at the header through the database from
            // ModelCoreProviderHelper.CoreFetcher(); any count above zero adds a warning, not an
            // error.
            string query = $"SELECT COUNT(ID) FROM {new Kpi().TableName} WHERE KpiHeaderId = @id";
            if(ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(query, new Dictionary<string, object> { { "id", data.ID } }) > 0)
            {
                errors.Add(ElriDex.Enums.Severity.Warning, "This KPI header has KPI's linked to it.");
            }
            return errors;
        }
    }
}
