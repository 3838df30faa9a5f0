/*
 * Saves KPI templates only after model validation. A null template or any validation error returns
 * a failed result and nothing is written.
 */
using Lordenix;
using Lordenix.Helpers;
using System;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.PMS;
using ElriDex.Models;
using ElriDex.Helpers;
using TorviVan.Controllers;

namespace BudgetModule.BLL.Services.PMS
{
	public class KpiTemplateService : BaseController<KpiTemplate>
    {
        public KpiTemplateService(LordenixCore core) : base(core) { }

		public override ActionResult<KpiTemplate> Save(KpiTemplate data)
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

			// This is reached only once validation reports no errors.
			data.Save(false);

			return data.ReturnValid();
		}
	}
}
