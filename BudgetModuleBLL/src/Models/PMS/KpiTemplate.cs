/*
 * A stored, audited template with KPI fields that also appear on KpiHeader (name, description,
 * classification, unit, calculation method) and on Kpi (weight, demand, baseline, backlog, annual
 * target, evidence). TargetType uses the same enum as KpiHeader.ValueType.
 */
using System.Collections.Generic;
using Lordenix;
using ElriDex.Models;
using Lordenix.DataAwareObject;

namespace BudgetModule.BLL.Models.PMS
{
	[Audit(DataAwareAudit.AuditType.Audit)]
	public class KpiTemplate : Lordenix.DataAwareObject.DataAwareObject
	{
		public KpiTemplate() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
		{
		}

		public KpiTemplate(LordenixCore core) : base(core)
		{
		}

	    public string Name { get; set; }
		public string Description { get; set; }
		public long KpiClassificationId { get; set; }
		public string UnitOfMeasure { get; set; }
		public Enums.Enums.KpiValueType TargetType { get; set; }
		public Enums.Enums.CalcMethod CalcMethod { get; set; }
		public double Weight { get; set; }
		[SizeConstraint(1000)]
		public string Demand { get; set; }
		[SizeConstraint(1000)]
		public string Baseline { get; set; }
		[SizeConstraint(1000)]
		public string Backlog { get; set; }
		/// <summary>
		/// AnnualTarget is capped at 255 here, while Kpi allows 1000 for the same field.
		/// </summary>
		[SizeConstraint(255)]
		public string AnnualTarget { get; set; }
		[SizeConstraint(1000)]
		public string PortfolioOfEvidence { get; set; }

		#region Validation

		/// <summary>
		/// Only data-annotation checks run here: there is no database uniqueness check, and the
		/// class does not declare IValidatable.
		/// </summary>
		public ErrorCollection GetValidationErrors()
		{
			var context = new System.ComponentModel.DataAnnotations.ValidationContext(this);
			var errors = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
			System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, context, errors, true);
			var ec = new ErrorCollection(errors);

			return ec;
		}
		#endregion
	}
}
