/*
 * A stored, audited actual for one KPI in one PMS period, holding target, budgets, achieved
 * result, cost and explanations. Saving first makes sure a draft Actual batch exists for the
 * period and the KPI's responsible person. It then checks that no other actual has the same period
 * and KPI, and throws on the first error before writing. Loading from a data row also sets the
 * IsDate flag by testing whether Target is made only of digits. GetBySdbip and GetByPeriodAndKpi
 * read actuals by Sdbip and by period and KPI.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Models.PMS
{
    [Audit(DataAwareAudit.AuditType.Audit)]
    public class KpiActual : Lordenix.DataAwareObject.DataAwareObject, IValidatable
    {
        public KpiActual() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
        {
        }

        public KpiActual(LordenixCore core) : base(core)
        {
        }

        /// <see cref="PmsPeriod"/>
        public long PmsPeriodId { get; set; }

        /// <see cref="Kpi"/>
        public long KpiId { get; set; }

        /// <summary>
        /// Annual target to solve for
        /// </summary>
        [SizeConstraint(1000)]
        public string Target { get; set; }

        /// <summary>
        /// Estimated cost to use for calculations
        /// </summary>
        public decimal EstimatedBudget { get; set; }

        /// <summary>
        /// Actual budget
        /// </summary>
        public decimal ActualBudget { get; set; }

        /// <summary>
        /// The actual performance achieved
        /// </summary>
        [SizeConstraint(255)]
        public string ActualAchieved { get; set; }

        /// <summary>
        /// The actual cost for the performance achieved
        /// </summary>
        public decimal ActualCost { get; set; }
        /// <summary>
        /// Whether the kpi has been achieved or not
        /// </summary>
        public bool Achieved { get; set; }

        /// <summary>
        /// Explanation of reason for variance
        /// </summary>
        [SizeConstraint(1000)]
        public string ReasonForVariance { get; set; }

        /// <summary>
        /// Explanation of measure to be taken to prevent non-performance in the future
        /// </summary>
        [SizeConstraint(1000)]
        public string CorrectiveMeasure { get; set; }

        /// <summary>
        /// Whether the POE has been completed or not
        /// </summary>
        public bool PoeCompleted { get; set; }

        public long CreatedUserId { get; set; }
        public long EnteredActualUserId { get; set; }
        public DateTime? ActualEditedDate { get; set; }

        /// <summary>
        /// Not serialised by Newtonsoft.Json. It is set from CheckIfDate in LoadFromDataRow, so it
        /// reflects Target as it was loaded, not later edits.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [IgnoreProperty]
        public bool IsDate { get; set; }

        public string Comment { get; set; }

        public DataTable GetBySdbip(long id)
        {
            // After the LEFT JOINs, the Header.SdbipId columns are null for rows whose KPI or
            // header is missing, so the WHERE clause drops those rows. The result is every actual
            // under headers of the given Sdbip id.
            return LinkedLordenixCore.Database.FillTable(
                $@"SELECT Actual.* FROM {tableName} Actual
				LEFT JOIN {new Kpi().TableName} Kpi ON Actual.KpiId = Kpi.ID
				LEFT JOIN {new KpiHeader().TableName} Header ON Header.ID = Kpi.KpiHeaderId
				WHERE Header.SdbipId = {id}"
            );
        }

        #region Validation

        public ErrorCollection GetValidationErrors()
        {
            var context = new System.ComponentModel.DataAnnotations.ValidationContext(this);
            System.Collections.Generic.ICollection<System.ComponentModel.DataAnnotations.ValidationResult> errors
                = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, context, errors, true);
            var ec = new ErrorCollection(errors);

            // Allows one actual per period and KPI; ID <> @id stops a saved record from matching
            // itself.
            var query = $"SELECT COUNT(ID) FROM {tableName} WHERE PmsPeriodId = @PmsPeriodId AND KpiId = @KpiId AND ID <> @id";

            if (LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, dynamic>
            {
                {"PmsPeriodId", PmsPeriodId },
                {"KpiId", KpiId },
                {"id", ID }
            }) > 0)
            {
                ec.Add(Severity.ERROR, "An KPI actual for this KPI for this period already exists.");
            }

            return ec;
        }

        public KpiActual GetByPeriodAndKpi(long periodId, long kpiId)
        {
            // Returns null when no row matches; otherwise returns the first row GetList yields.
            return new KpiActual().GetList<KpiActual>(new Dictionary<string, dynamic>()
            {
                { "PmsPeriodId", periodId },
                { "KpiId", kpiId }
            }).FirstOrDefault();
        }

        /// <summary>
        /// True only when Target has at least one non-digit character. For example, "150" gives
        /// false, "12.5" and "30/06" give true, and null or an empty string give false, because All
        /// is true on an empty sequence.
        /// </summary>
        public bool CheckIfDate()
        {
            return Target != null && !Target.All(char.IsDigit);
        }

        public override void LoadFromDataRow(DataRow row, bool withPastelData = true)
        {
            base.LoadFromDataRow(row, withPastelData);
            IsDate = CheckIfDate();
        }
        #endregion

        public override void Save(bool saveLinkedData = true)
        {
            // The KPI is loaded to find its responsible person, which is part of the key for the
            // batch lookup.
            var kpi = new Kpi().LoadById<Kpi>(this.KpiId);

            // A new batch starts as New and Draft and is saved with saveLinkedData false. It is
            // saved before validation runs, so a batch can exist even when this save then throws.
            if (new Batch().Get(Enums.Enums.BatchType.Actual, this.PmsPeriodId, kpi.ResponsiblePersonId) == null)
                    new Batch()
                    {
                        BatchTypeID = Enums.Enums.BatchType.Actual,
                        ResponsiblePersonId = kpi.ResponsiblePersonId, 
                        PmsPeriodId = this.PmsPeriodId,
                        Status = Enums.Enums.BatchStatus.New,
                        WorkflowStatus = ElriDex.Enums.WorkflowStatus.Draft
                    }.Save(false);

            // Only the first error's message is passed to the exception, and base.Save runs only
            // when there are no errors.
            var validationErrors = GetValidationErrors();
            if (validationErrors.HasErrors())
                throw new BudgetModuleException(validationErrors.Errors.First().Message);

            base.Save(saveLinkedData);
        }
    }
}
