/*
 * Manages PMS periods per year and the set of period templates. Bulk saves first validate every
 * item and then save every item, so a ValidationException is thrown before any row is written.
 * SaveTemplate treats the passed array as the complete template list and deletes existing
 * templates that are absent from it. Deletion of a period is blocked by linked KPI actuals.
 */
using Lordenix;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using BudgetModule.BLL.Models.PMS;
using TorviVan.Controllers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using ElriDex.Helpers;
using BudgetModule.BLL.Structs;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;

namespace BudgetModule.BLL.Services.PMS
{
	public class PmsPeriodService : BaseController<PmsPeriod>
	{
		public PmsPeriodService(LordenixCore core) : base(core) { }

		public IEnumerable<PmsPeriod> GetPeriodsByYear(long yearId)
		{
			return new PmsPeriod(Core).GetList<PmsPeriod>(new Dictionary<string, object>
			{
				{ nameof(PmsPeriod.YearId), yearId },
			});
		}

		public override ActionResult<PmsPeriod> Save(PmsPeriod data)
		{

			if(data == null)
			{
				return data.ReturnFailedException(new ArgumentNullException(nameof(data)));
			}

			var errors = data.GetValidationErrors();

			if (errors.HasErrors())
			{
				return data.ReturnFailedErrorCollection(errors);
			}

			data.Save(false);

			return data.ReturnValid();
		}

		/// <summary>
		/// Existing templates whose ID is absent from periods are scheduled for deletion. For
		/// example, with existing IDs 1, 2 and 3 and passed IDs 1 and 3, ID 2 is deleted. Unless
		/// canForceDelete is set, each such template's CanDelete must be error-free, or the call
		/// throws before anything is saved.
		/// </summary>
		public void SaveTemplate(PmsPeriodTemplate[] periods, bool canForceDelete)
		{
			var currentExisting = new PmsPeriodTemplate(Core).Get().Select(p => p.ID);
			var updatedList = periods.Select(p => p.ID);
			var deleteItems = new List<long>();

			foreach(var curIt in currentExisting)
			{
				if(!updatedList.Contains(curIt))
				{
					if(!canForceDelete)
					{
						var template = new PmsPeriodTemplate().Get(curIt);
						var errors = template.CanDelete();

						if (errors.HasErrors())
						{
							throw new ValidationException(errors);
						}
					}

					deleteItems.Add(curIt);
				}
			}

			foreach(var period in periods)
			{
				var errors = period.GetValidationErrors();

				if (errors.HasErrors())
				{
					throw new ValidationException(errors);
				}
			}

			foreach(var period in periods)
			{
				period.Save(false);
			}

			// Deletes run last, after all saves have succeeded.
			foreach(var deleteId in deleteItems)
			{
				new PmsPeriodTemplate(Core).Get(deleteId).Delete();
			}
		}

		/// <summary>
		/// yearId is stamped on each period before it is validated, so validation sees the target
		/// year. All periods are validated before any is saved.
		/// </summary>
		public void SavePeriods(long yearId, PmsPeriod[] periods)
		{
			foreach(var period in periods)
			{
				period.YearId = yearId;
				var errors = period.GetValidationErrors();

				if (errors.HasErrors())
				{
					throw new ValidationException(errors);
				}
			}

			foreach(var period in periods)
			{
				period.Save(false);
			}

		}

		public IEnumerable<PmsPeriodTemplate> GetTemplate()
		{
			return new PmsPeriodTemplate().GetList<PmsPeriodTemplate>(new Dictionary<string, object>
			{
				{ nameof(PmsPeriodTemplate.IsInactive), 0 }
			});
		}

		/// <summary>
		/// Throws if the template does not exist. Otherwise it reports whether the template's
		/// CanDelete has no errors and echoes canForce unchanged.
		/// </summary>
		public ActionResult<PmsCanDelete> CheckCanDelete(long id, bool canForce)
		{
			var canDeleteOverall = true;
			var template = new PmsPeriodTemplate(Core).LoadById(id);

			if (template == null)
			{
				throw new BudgetModuleException($"No pms period template found for id {id}");
			}

			if (template.CanDelete().HasErrors())
			{
				canDeleteOverall = false;
			}

			return new PmsCanDelete
			{
				CanDelete = canDeleteOverall,
				CanForce = canForce
			}.ReturnValid();
		}
		/// <summary>
		/// Loads the period by id and throws ValidationException when none is found, then applies
		/// the entity overload.
		/// </summary>
		public ErrorCollection CanDelete(long id)
		{
			var period = new PmsPeriod(Core).LoadById(id);

			if(period == null)
			{
				throw new ValidationException($@"No PMS period found with id {id}");
			}

			return CanDelete(period);
		}

		public override ErrorCollection CanDelete(PmsPeriod data)
		{
			var errors = new ErrorCollection();

			// Any KpiActual row that references this period blocks deletion.
			var sql = $@"SELECT COUNT(ID) FROM {new KpiActual(Core).TableName} WHERE PmsPeriodId = @id";

			if (Core.Database.RunScalar<int>(sql, new Dictionary<string, object>
			{
				{ "id", data.ID }
			}) > 0)
			{
				errors.Add(ElriDex.Enums.Severity.IS_ERROR, $@"This PMS period has KPI actuals linked to it.");
			}

			return errors;
		}
	}
}
