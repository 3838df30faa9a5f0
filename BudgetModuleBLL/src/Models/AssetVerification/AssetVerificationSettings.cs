/*
 * Holds the asset verification options as one settings object: whether the asset list shows,
 * whether write-offs are allowed, how missing assets and location matches are handled, where logs
 * are stored and whether they are deleted after a delay, and the incident type ids used for new,
 * written-off and updated assets. Both constructors pass an empty string to the base settings
 * object. The parameterless constructor takes its core from ModelCoreProviderHelper.CoreFetcher().
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.SettingsObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Models.AssetVerification
{
    [Audit]
    public class AssetVerificationSettings : DataAwareSettingsObject
    {
        public AssetVerificationSettings() : base(ModelCoreProviderHelper.CoreFetcher(), "") { }

        public AssetVerificationSettings(LordenixCore core) : base(core, "") { }

        public bool ShowAssetList { get; set; }
        public bool EnableWriteoff { get; set; }
        public Enums.Enums.HandleMissingAsset HandleMissingAsset { get; set; }
        public Enums.Enums.OnMatchAssetLocation OnMatchAssetLocation { get; set; }
        public string LogStorageLocation { get; set; }
        public bool DeleteLogsAterDelay { get; set; }
        public int LogDeletionDelay { get; set; }
        /// <summary>
        /// The other enum settings start at their enum's default value, but this one starts as
        /// MakeIncident on every new instance.
        /// </summary>
        public Enums.Enums.OnAddAsset OnAddAsset { get; set; } = Enums.Enums.OnAddAsset.MakeIncident;

        //incident types
        public int ErpIncidentTypeNewAssetId { get; set; }
        public int ErpIncidentTypeWriteOffAssetId { get; set; }
        public int ErpIncidentTypeAssetUpdatesId { get; set; }
        
    }
}
