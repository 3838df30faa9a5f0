/*
 * Saves KPI types after model validation and blocks deleting a type that any KPI still references.
 */
using Lordenix;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.PMS;
using ElriDex.Models;
using ElriDex.Helpers;
using TorviVan.Controllers;
using static Lordenix.Helpers.ModelCoreProviderHelper;

namespace BudgetModule.BLL.Services.PMS
{
    public class KpiTypeService : BaseController<KpiType>
    {
        public KpiTypeService(LordenixCore core) : base(core) { }

		public override ActionResult<KpiType> Save(KpiType data)
		{
			if(data == null)
			{
				return data.ReturnFailedException(new ArgumentNullException(nameof(data)));
			}

			ErrorCollection errors = data.GetValidationErrors();

			if (errors.HasErrors())
			{
				return data.ReturnFailedErrorCollection(errors);
			}

			data.Save(false);

			return data.ReturnValid();
		}

		public override ErrorCollection CanDelete(KpiType data)
		{
			var errors = new ErrorCollection();
			// KPIs are joined to their headers and filtered on KpiTypeId. This query runs through
			// CoreFetcher.Invoke() rather than the Core field.
			var result = CoreFetcher.Invoke().Database.FillTable($@"SELECT * FROM {new Kpi().TableName} K
				LEFT JOIN {new KpiHeader().TableName} KH ON KH.ID = K.KpiHeaderId
				WHERE KpiTypeId = @kpiTypeId", new Dictionary<string, object>
				{
						{ "@kpiTypeId", data.ID }
				});

			// Any matching row adds one error. The count only changes the wording: 1 row gives
			// "KPI with code", and 2 or more give "KPI's with codes".
			if(result.Rows.Count > 0)
			{
				errors.Add(ElriDex.Enums.Severity.IS_ERROR, "The KPI classification cannot be deleted because it is still in use by the KPI" + (result.Rows.Count > 1 ? "'s" : "") + " with code" + (result.Rows.Count > 1 ? "s" : ""));
			}

			return errors;
		}
	}
}
