/*
 * Records the check of one fixed asset during a job: whether it was scanned and found at the right
 * location, who scanned it, and which asset state was set. Asset, asset type, location and
 * attachments are not stored with the row; the Load methods fill them from the Evolution
 * fixed-asset services and the attachment table. GetValidationErrors adds a rule that an asset is
 * linked to a job at most once.
 */
#region



#endregion

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using EvolutionLibrary.Contracts.Models.FixedAsset;
using EvolutionLibrary.Helpers;

namespace BudgetModule.BLL.Models.AssetVerification
{
    public class AssetVerification : DataAwareObject, IValidatable
    {
        public AssetVerification() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public AssetVerification(LordenixCore core) : base(core) { }

        public int AssetId { get; set; }

        public long JobId { get; set; }

        public bool IsScanned { get; set; }

        public bool IsAtRightLocation { get; set; }

        public int CurrentLocationId { get; set; }

        public DateTime? ScannedDate { get; set; }

        public long ScannedByUserId { get; set; }

        public string ScannedBarCode { get; set; }

        public long AssetStateId { get; set; }

        public long AssetStateChangedByUserId { get; set; }

        public bool IsNew { get; set; }

        [IgnoreProperty]
        public List<AssetComment> Comments { get; set; }

        [IgnoreProperty]
        public EvolutionFixedAsset Asset { get; set; }

        [IgnoreProperty]
        public EvolutionFixedAssetType AssetType { get; set; }

        [IgnoreProperty]
        public IEnumerable<AssetVerificationAttachment> Attachments { get; set; }

        [IgnoreProperty]
        public EvolutionFixedAssetLocation Location { get; set; }

        public void LoadAsset()
        {
            // AssetId -1 marks a verification without a linked asset; returning here leaves Asset
            // and AssetType unset.
            if (AssetId == -1)
            {
                return;
            }

            Asset = EvolutionFactoryHelper.GetFactory()
                .GetFixedAssetService()
                .Get(AssetId);

            // Must follow the Asset load, because LoadAssetType reads Asset.IAssetTypeNo.
            LoadAssetType();
        }

        private void LoadAssetType()
        {
            AssetType = EvolutionFactoryHelper.GetFactory()
                .GetFixedAssetTypeService()
                .Get(Asset.IAssetTypeNo);
        }

        public void LoadAttachments()
        {
            // A new attachment instance serves only as the query entry point; the filter is this
            // verification's ID.
            Attachments = new AssetVerificationAttachment()
                .GetList<AssetVerificationAttachment>(new Dictionary<string, object>
                {
                    ["assetVerificationId"] = ID
                });
        }

        public void LoadAssetLocation()
        {
            Location = EvolutionFactoryHelper.GetFactory()
                .GetFixedAssetLocationService()
                .Get(CurrentLocationId);
        }

        public ErrorCollection GetValidationErrors()
        {
            var ctx = new ValidationContext(this);
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateObject(this, ctx, validationResults, true);

            var errors = new ErrorCollection(validationResults);

            var core = ModelCoreProviderHelper.CoreFetcher.Invoke();

            // The AssetId > 0 term exempts rows without a real asset, such as -1, from the rule,
            // and ID <> @Id excludes the row being validated. Example: AssetId 7 on JobId 3, when
            // another row already has 7 and 3, gives a count of 1 and the message naming asset 7
            // and job 3.
            if (core.Database.RunScalar<int>($"SELECT COUNT(ID) FROM {tableName} WHERE AssetId = @AssetId AND AssetId > 0 AND JobId = @JobId AND ID <> @Id",
                    new Dictionary<string, object>
                    {
                        ["@AssetId"] = AssetId,
                        ["@JobId"] = JobId,
                        ["@Id"] = ID
                    }) > 0)
            {
                errors.Add(Severity.Error, $"The asset with id {AssetId} has already been linked to job {JobId}");
            }

            return errors;
        }
    }
}
