/*
 * Represents the assignment of one action type to an asset verification, with flags for whether
 * that action was cancelled or completed. GetValidationErrors runs the data-annotation checks
 * first and then adds a database check against other rows of the same table.
 */
#region



#endregion

using System.Collections.Generic;
using Lordenix;
using Lordenix.Helpers;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using System.ComponentModel.DataAnnotations;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Models.AssetVerification
{
    using Enums = BudgetModule.BLL.Enums.Enums;

    public class AssetActionLink : DataAwareObject, IValidatable
    {
        public AssetActionLink() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public AssetActionLink(LordenixCore core) : base(core) { }

        public long AssetVerificationId { get; set; }
        public Enums.AssetVerificationActionType AssetActionType { get; set; }

        public bool Cancelled { get; set; }

        public bool Completed { get; set; }

        /// <summary>
        /// Example: if row 4 already holds verification 10 with a given action type, a new row with
        /// the same pair counts 1 and gets the error. Re-validating row 4 itself counts 0, because
        /// its own ID is excluded.
        /// </summary>
        public ErrorCollection GetValidationErrors()
        {
            var ctx = new ValidationContext(this);
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateObject(this, ctx, validationResults, true);

            var errors = new ErrorCollection(validationResults);


            // Each action type may be assigned only once per verification; the record itself is not counted.
            var sql = $"SELECT COUNT(ID) FROM {tableName} WHERE AssetVerificationId = @AssetVerificationId AND AssetActionType = @AssetActionType AND ID <> @ID";

            if (LinkedLordenixCore.Database.RunScalar<int>(sql, new Dictionary<string, object> { ["AssetActionType"] = AssetActionType, ["AssetVerificationId"] = AssetVerificationId, ["ID"] = ID }) > 0)
            {
                errors.Add(Severity.Error, "This asset already has this action assigned");
            }

            return errors;
        }
    }
}
