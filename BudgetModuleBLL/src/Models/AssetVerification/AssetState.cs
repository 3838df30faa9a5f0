/*
 * Defines a named asset state that verifications point to by AssetStateId, with lookup visibility,
 * default, ordering and auto write-off flags. GetValidationErrors keeps names unique across the
 * table. CanDelete reports whether the state is still referenced, but it only returns errors and
 * does not delete anything.
 */
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models.AssetVerification
{
    public class AssetState : DataAwareObject, IValidatable
    {
        public AssetState() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public AssetState(LordenixCore core) : base(core) { }

        public string Name { get; set; }
        public string Description { get; set; }
        public bool ShowInLookups { get; set; }
        public bool Default { get; set; }
        public int Sequence { get; set; }

        public bool AutoWriteOff { get; set; }

        public ErrorCollection GetValidationErrors()
        {
            var ctx = new ValidationContext(this);
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateObject(this, ctx, validationResults, true);

            var errors = new ErrorCollection(validationResults);

            // The uniqueness query runs on a core fetched fresh from ModelCoreProviderHelper
            // rather than on LinkedLordenixCore. Excluding its own ID lets an existing state be
            // saved again under its current name.
            var core = ModelCoreProviderHelper.CoreFetcher.Invoke();

            if (core.Database.RunScalar<int>($"SELECT COUNT(ID) FROM {tableName} WHERE Name = @Name AND ID <> @Id",
                    new Dictionary<string, object> { ["@Name"] = Name, ["@Id"] = ID }) > 0)
            {
                errors.Add(Severity.Error, $"An asset state with name {Name} already exists.");
            }

            return errors;
        }

        public ErrorCollection CanDelete()
        {
            var errors = new ErrorCollection();

            // Deletion is blocked by either of two references. One is a fixed asset whose
            // ulFACondition text equals this state's Name, matched by name rather than by id. The
            // other is an AssetVerification row whose AssetStateId equals this ID. The batch
            // returns 1 if either exists and 0 otherwise, so any value above 0 adds the error.
            if (LinkedLordenixCore.Database.RunScalar<int>(
                    "IF \r\n" +
                    "(\r\n" +
                    "\t(EXISTS ( SELECT * FROM _btblFAAsset WHERE ulFACondition = @Name))\r\n" +
                    "\tOR\r\n" +
                    $"\t(EXISTS ( SELECT * FROM {new AssetVerification().TableName} WHERE AssetStateId = @ID))\r\n" +
                    ")\r\n" +
                    "\tSELECT 1\r\n" +
                    "ELSE\r\n" +
                    "\tSELECT 0", new Dictionary<string, object> { ["@Name"] = Name, ["@Id"] = ID }
                ) > 0)
            {
                errors.Add(Severity.Error, "The asset state is already used by an asset or a verification of an asset and can therefore not be deleted.");
            }

            return errors;
        }
    }
}
