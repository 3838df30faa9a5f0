/*
 * A stored KPI type with code, name and description, mapped to the table named in its TableName
 * attribute. Validation makes sure no two types share a code. Unlike most of the other KPI models,
 * it has no Audit attribute.
 */
using System.Collections.Generic;
using Lordenix;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;

namespace BudgetModule.BLL.Models.PMS
{
    [TableName("_as_DORDERA_KpiType")]
    public class KpiType : Lordenix.DataAwareObject.DataAwareObject
    {
        public KpiType() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
        {
        }

        public KpiType(LordenixCore core) : base(core)
        {
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }


        #region Validation

        /// <summary>
        /// Runs annotation validation for all properties, then adds the code-uniqueness result to
        /// the same collection. The class does not declare IValidatable.
        /// </summary>
        public ErrorCollection GetValidationErrors()
        {
            var context = new System.ComponentModel.DataAnnotations.ValidationContext(this);
            System.Collections.Generic.ICollection<System.ComponentModel.DataAnnotations.ValidationResult> errors
                = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, context, errors, true);
            var ec = new ErrorCollection(errors);

            // ID <> @id leaves this record's own row out of the count, so an existing type with
            // its code unchanged passes. Any other row with the same code adds an error.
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
