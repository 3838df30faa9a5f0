/*
 * A stored link between a KPI and an account extension. Validation rejects a link whose account
 * extension already appears on another link row, whichever KPI that row names.
 */
using System.Collections.Generic;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Models.PMS
{
    public class KpiAccountLink : Lordenix.DataAwareObject.DataAwareObject, IValidatable
    {
        public KpiAccountLink() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
        {
        }
        public KpiAccountLink(LordenixCore core) : base(core)
        {
        }

        /// <see cref="Kpi"/>
        public long KpiId { get; set; }

        /// <see cref="Account"/>
        public long AccountExtensionId { get; set; }

        #region Validation

        public ErrorCollection GetValidationErrors()
        {
            var context = new System.ComponentModel.DataAnnotations.ValidationContext(this);
            var errors = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, context, errors, true);
            var ec = new ErrorCollection(errors);

            // The filter uses only AccountExtensionId, not KpiId, so linking the same account to
            // the same KPI a second time is also rejected. ID <> @id keeps the record's own row
            // out of the count.
            var query = $"SELECT COUNT(ID) FROM {tableName} WHERE AccountExtensionId = @accountExtensionId AND ID <> @id";

            if (LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, dynamic>
            {
                {"@accountExtensionId", AccountExtensionId },
                {"@id", ID }
            }) > 0)
            {
                ec.Add(Severity.ERROR, "This account has already been linked to another KPI");
            }

            return ec;
        }
        #endregion
    }
}
