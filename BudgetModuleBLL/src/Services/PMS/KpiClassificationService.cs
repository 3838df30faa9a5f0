/*
 * Saves KPI classifications after null and validation checks, and warns against deletion while any
 * KPI still uses the classification, naming the codes of those KPIs.
 */
using ElriDex.Models;
using BudgetModule.BLL.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Controllers;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.PMS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using Lordenix.Helpers;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Helpers;
using Lordenix.Data.Databases;
using System.Web.Http.Cors;
using Lordenix;

namespace BudgetModule.BLL.Services.PMS
{
    public class KpiClassificationService : BaseController<KpiClassification>
    {
        public KpiClassificationService(LordenixCore core) : base(core) { }
        /// <summary>
        /// A null argument fails with an ArgumentNullException, and data is written only when
        /// validation finds no errors.
        /// </summary>
        public override ActionResult<KpiClassification> Save(KpiClassification data)
        {
            if(data == null)
            {
                return ActionResultHelpers.ReturnFailedException(data, new ArgumentNullException(nameof(data)));
            }
            ErrorCollection errors = data.GetValidationErrors();
            if(errors.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection(data, errors);
            }
            data.Save();
            return ActionResultHelpers.ReturnValid(data);
        }
        public override ErrorCollection CanDelete(KpiClassification data)
        {
            var errors = new ErrorCollection();
            // This query uses the database from ModelCoreProviderHelper.CoreFetcher() rather than
            // the Core given to the constructor, and it joins each KPI to its header.
            DataTable kpis = ModelCoreProviderHelper.CoreFetcher().Database.FillTable($@"SELECT * FROM {new Kpi().TableName} K
				LEFT JOIN {new KpiHeader().TableName} KH ON KH.ID = K.KpiHeaderId
				WHERE KpiClassificationId = @kpiClassificationId", new Dictionary<string, object>
            {
                {"@kpiClassificationId", data.ID }
            });
            if(kpis.Rows.Count > 0)
            {
                // The wording follows the row count: one KPI gives "KPI with code:", and two or
                // more give "KPI's with codes:", followed by every code joined with commas.
                errors.Add(Severity.Warning, $@"The KPI classification cannot be deleted because it is still in use by the KPI{(kpis.Rows.Count > 1 ? "'s" : "")} with code{(kpis.Rows.Count > 1 ? "s" : "")}: 
					{String.Join(", ", kpis.Rows.Cast<DataRow>().Select(row => row.FieldOrDefault<String>("Code")))}");
            }
            return errors;
        }
    }
}
