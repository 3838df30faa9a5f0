/*
 * A stored, audited KPI row that ties a KPI header to a year and a responsible user, with
 * free-text target fields capped by size constraints. Validation combines data-annotation checks
 * with two database lookups. The first rejects a second KPI for the same header and year. The
 * second rejects a responsible person id that has no matching UM_User row. Both lookups run
 * through the linked core's database, so the object needs a core before GetValidationErrors is
 * called.
 */
using System.Collections.Generic;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;

namespace BudgetModule.BLL.Models.PMS
{
    [Audit(DataAwareAudit.AuditType.Audit)]
    public class Kpi : Lordenix.DataAwareObject.DataAwareObject, IValidatable
    {
        /// <summary>
        /// Gets its core from the shared CoreFetcher delegate; the overload below takes a core
        /// explicitly.
        /// </summary>
        public Kpi() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
        {
        }

        public Kpi(LordenixCore core) : base(core)
        {
        }

        public long KpiHeaderId { get; set; }
        public long ResponsiblePersonId { get; set; }
        public long YearId { get; set; }
        [SizeConstraint(1000)]
        public string Demand { get; set; }
        [SizeConstraint(1000)]
        public string Baseline { get; set; }
        [SizeConstraint(1000)]
        public string Backlog { get; set; }
        [SizeConstraint(1000)]
        public string AnnualTarget { get; set; }
        [SizeConstraint(1000)]
        public string OriginalAnnualTarget { get; set; }
        [SizeConstraint(1000)]
        public string PortfolioOfEvidence { get; set; }
        public double Weight { get; set; }

        #region Validation

        /// <summary>
        /// Annotation results for all properties are collected first, and the database errors are
        /// then added to the same collection, so callers see every problem at once.
        /// </summary>
        public ErrorCollection GetValidationErrors()
        {
            var context = new System.ComponentModel.DataAnnotations.ValidationContext(this);
            var errors = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, context, errors, true);
            var ec = new ErrorCollection(errors);
            ValidateUniqueKpi(ec);
            ValidateResponsiblePerson(ec);
            return ec;
        }

        public void ValidateUniqueKpi(ErrorCollection ec)
        {
            // ID <> @id leaves this record's own row out of the count, so re-validating a saved
            // KPI whose header and year are unchanged does not match itself.
            var query = $"SELECT COUNT(ID) FROM {tableName} WHERE KpiHeaderId = @KpiHeaderId AND YearId = @YearId AND ID <> @id";

            if (LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, dynamic>
            {
                {"id", ID },
                {"KpiHeaderId", KpiHeaderId },
                {"YearId", YearId }
            }) > 0)
            {
                ec.Add(Severity.ERROR, "An KPI for this year and KPI header already exists");
            }
            
        }

        public void ValidateResponsiblePerson(ErrorCollection ec)
        {
            // The COUNT result is read as a boolean, so the error is added only when no UM_User
            // row has the given id.
            if (!LinkedLordenixCore.Database.RunScalar<bool>(
                "SELECT COUNT(*) FROM UM_User WHERE ID = @ID", new Dictionary<string, dynamic>()
                {
                    {"@ID", this.ResponsiblePersonId }
                }
                ))
            {
                ec.Add(Severity.ERROR, $"Responsible person could no be set. No user found for id: {this.ResponsiblePersonId}");
            }
            
        }

        #endregion
    }
}
