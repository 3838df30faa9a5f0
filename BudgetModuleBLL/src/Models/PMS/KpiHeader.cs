/*
 * A stored, audited KPI header that describes a KPI once, while individual Kpi rows per year point
 * back to it through KpiHeaderId. It holds department, classification, type, contract, Sdbip, Kpa
 * and area keys, descriptive text, calculation method, value type and two scorecard flags.
 * Validation enforces a unique IdpReferenceNo through a database count. HasKpis reports whether
 * any Kpi row references this header.
 */
using System.Collections.Generic;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Models.PMS
{
    [Audit(DataAwareAudit.AuditType.Audit)]
    public class KpiHeader : Lordenix.DataAwareObject.DataAwareObject, IValidatable
    {
        public KpiHeader() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
        {
        }

        public KpiHeader(LordenixCore core) : base(core)
        {
        }

        public long DepartmentId { get; set; }
        public long KpiClassificationId { get; set; }
        public long KpiTypeId { get; set; }
        public long ContractId { get; set; }
        public long SdbipId { get; set; }
        public long KpaId { get; set; }
        [SizeConstraint(255)]
        public string IdpReferenceNo { get; set; }
        [SizeConstraint(255)]
        public string Name { get; set; }
        [SizeConstraint(128)]
	    public string PriorityArea { get; set; }
        [SizeConstraint(1000)]
        public string Description { get; set; }
        [SizeConstraint(255)]
        public string UnitOfMeasure { get; set; }


        public Enums.Enums.CalcMethod CalcMethod { get; set; }
        public Enums.Enums.KpiValueType ValueType { get; set; }

        /// <summary>
        /// The Flag that controls whether the KPI included in the Departmental Scorecard
        /// </summary>
        public bool IncludeOnDepartmentalScorecard { get; set; }

        /// <summary>
        /// The Flag that controls whether the KPI included in the Municipal Scorecard
        /// </summary>
        public bool IncludeOnOrganizationalScorecard { get; set; }

        /// <summary>
        /// Foreign Key for Kpi area e.g. Municipality, Town
        /// </summary>
        public long AreaId { get; set; }

        #region Validation

        /// <summary>
        /// Annotation checks for all properties come first, and the reference-number check then
        /// adds its error to the same collection.
        /// </summary>
        public ErrorCollection GetValidationErrors()
        {
            var context = new System.ComponentModel.DataAnnotations.ValidationContext(this);
            System.Collections.Generic.ICollection<System.ComponentModel.DataAnnotations.ValidationResult> errors
                = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, context, errors, true);
            var ec = new ErrorCollection(errors);
            // IDP reference numbers must be unique across headers. ID <> @id keeps this record
            // from matching itself, and the error message quotes the value that clashes.
            var query = $"SELECT COUNT(ID) FROM {tableName} WHERE IdpReferenceNo = @code AND ID <> @id";

            if (LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, dynamic>
            {
                {"id", ID },
                {"code", IdpReferenceNo }
            }) > 0)
            {
                ec.Add(Severity.ERROR, $"A KpiHeader with IDP Reference number: {IdpReferenceNo} already exists.");
            }

            return ec;
        }
        #endregion

        /// <summary>
        /// Counts Kpi rows whose KpiHeaderId equals this header's ID and returns true when there
        /// are one or more. The Kpi table name comes from a new Kpi instance, which gets its own
        /// core from CoreFetcher, while the query itself runs on this header's core.
        /// </summary>
        public bool HasKpis()
        {
            return LinkedLordenixCore.Database.RunScalar<int>(
                $"SELECT COALESCE(COUNT(ID), 0) FROM {new Kpi().TableName} WHERE KpiHeaderId = @kpiHeaderId",
                new Dictionary<string, dynamic>
                {
                    {"@kpiHeaderId", ID }
                }) > 0;
        }
    }
}
