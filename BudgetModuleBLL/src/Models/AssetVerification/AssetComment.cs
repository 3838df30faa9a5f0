/*
 * Holds one user comment on an asset within a verification; the message, user id, verification id
 * and asset id are the stored columns. Username is ignored for storage and is filled on demand by
 * LoadUsername, which looks the name up in UM_User by UserId.
 */
#region



#endregion

using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models.AssetVerification
{
    public class AssetComment : DataAwareObject, IValidatable
    {
        public AssetComment() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }
        public AssetComment(LordenixCore core) : base(core) { }

        public string Message { get; set; }

        public long UserId { get; set; }
        public long AssetVerificationId { get; set; }
        public long AssetId { get; set; }

        [IgnoreProperty]
        public string Username { get; set; }


        /// <summary>
        /// Only the data-annotation checks run here, with no database lookup.
        /// </summary>
        public ErrorCollection GetValidationErrors()
        {
            var ctx = new ValidationContext(this);
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateObject(this, ctx, validationResults, true);

            return new ErrorCollection(validationResults);
        }

        public void LoadUsername()
        {
            Username = LinkedLordenixCore.Database.RunScalar<string>("SELECT Username FROM UM_User WHERE ID = @ID",
                new Dictionary<string, object> { ["@ID"] = UserId });
        }
    }
}
