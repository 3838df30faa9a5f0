/*
 * A stored, audited KPI classification with a code and a name. Validation adds a database check
 * that no other classification uses the same code.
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
    public class KpiClassification : Lordenix.DataAwareObject.DataAwareObject, IValidatable
    {
        public KpiClassification() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
        {
        }

        public KpiClassification(LordenixCore core) : base(core)
        {
        }

        public string Code { get; set; }

        public string Name { get; set; }


        #region Validation

        /// <summary>
        /// Annotation validation runs first for all properties, and the code check then adds its
        /// error to the same collection.
        /// </summary>
        public ErrorCollection GetValidationErrors()
        {
            var context = new System.ComponentModel.DataAnnotations.ValidationContext(this);
            System.Collections.Generic.ICollection<System.ComponentModel.DataAnnotations.ValidationResult> errors
                = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, context, errors, true);
            var ec = new ErrorCollection(errors);
            // ID <> @id leaves this record's own row out of the count, so saving an existing
            // classification with its code unchanged passes. Any other row with the same code adds
            // one error.
            var query = $"SELECT COUNT(ID) FROM {tableName} WHERE Code = @code AND ID <> @id";

            if (LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, dynamic>
            {
                {"code", Code },
                {"id", ID }
            }) > 0)
            {
                ec.Add(Severity.ERROR, "A KPI classification with this code already exists.");
            }

            return ec;
        }
        #endregion
    }
}
