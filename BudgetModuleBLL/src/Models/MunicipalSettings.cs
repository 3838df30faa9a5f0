using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.SettingsObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Models
{
    /// <summary>
    /// A settings object for DORDERA
    /// </summary>
    [TableName("_as_DORDERA_MunicipalSettings", false)]
    [Audit(DataAwareAudit.AuditType.PerActiveField)]
    public class MunicipalSettings : DataAwareSettingsObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MunicipalSettings"/> class.
        /// </summary>
        public MunicipalSettings() : base(ModelCoreProviderHelper.CoreFetcher(), "_as_DORDERA_MunicipalSettings")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MunicipalSettings"/> class.
        /// </summary>
        /// <param name="core">Core</param>
        public MunicipalSettings(LordenixCore core) : base(core, "_as_DORDERA_MunicipalSettings")
        {
        }

        /// <summary>
        /// The demarcation code of the current billing account
        ///
        /// Would in the ideal scenario have been an SCOA item id... but going forward, this value is now determined by the SCOA link where accounts match
        /// </summary>
        public string MunicipalDemarcationCode { get; set; }

        /// <summary>
        /// The SCOA item representing the exclusive district demarcation
        /// this is the parent of the other demarcation. The is used in the template import screen to know which items from the spreadsheet to upload to the chart of accounts first
        /// </summary>
        public string ExclusiveDistrictScoaId { get; set; }

        /// <summary>
        /// The current DORDERA SCOA version
        /// </summary>
        public int CurrentDorderaSCOAVersionId { get; set; }

        /// <summary>
        /// Municipality price lists might not import at the same time
        /// as the chart of accounts.
        /// </summary>
        public int CurrentSageSCOAVersionId { get; set; }

        /// <summary>
        /// The current budget year
        /// </summary>
        public int CurrentBudgetYear { get; set; }

        /// <summary>
        /// The budget type which is currently processing InYear or Preparation transactions
        /// </summary>
        public int ActiveBudgetTypeId { get; set; }
    }
}
