using BudgetModule.BLL.Enums;
using Lordenix;
using Lordenix.Helpers;
using Lordenix.DataAwareObject.SettingsObject;
using Lordenix.DataAwareObject;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models
{
    /// <summary>
    /// The settings of the budget module
    /// </summary>
    public class Settings : DataAwareSettingsObject
    {
        /// <summary>
        /// Gets or sets the application type.
        /// </summary>
        /// <value>The application type.</value>
        public Enums.Enums.ApplicationType ApplicationType { get; set; } = Enums.Enums.ApplicationType.DORDERA;

        /// <summary>
        /// Gets or sets the breakdown prefix.
        /// </summary>
        /// <value>The breakdown prefix.</value>
        public string BreakdownPrefix { get; set; } = "{_as_DORDERA_MunicipalSettings.MunicipalDemarcationCode}_{Code}_";

        /// <summary>
        /// Gets or sets a value indicating whether [validate accounts].
        /// </summary>
        /// <value><c>true</c> if [validate accounts]; otherwise, <c>false</c>.</value>
        public bool ValidateAccounts { get; set; } = true;

        /// <summary>
        /// Determines the currency symbol used throughout the DORDERA application
        /// This and a budget type determines if the amounts would be processed with cents or not
        /// </summary>
        public string CurrencySymbol { get; set; } = "R";

        /// <summary>
        /// Gets or sets the gps precision setting
        /// </summary>
        public int GpsPrecision { get; set; } = 6;

        /// <summary>
        /// Gets or sets a value determining whether a budget may be exceeded.. A typical illogical budget for a muni
        /// </summary>
        public bool AllowBudgetSurplus { get; set; } = true;

        /// <summary>
        /// Gets or sets the budget push style.
        /// </summary>

        public Enums.Enums.BudgetPushStyle BudgetPushStyle { get; set; } = Enums.Enums.BudgetPushStyle.AccordingToBudgetExtract;

        /// <summary>
        /// Gets or sets the virement maximum percentage per GLCode
        /// </summary>
        public double VirementMaximumPercentageGL { get; set; } = 20;

        /// <summary>
        /// The virement calculating includes commitments
        /// </summary>
        public bool VirementValidateBudgetWithCommitment { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the Settings class.
        /// </summary>
        public Settings() : base(ModelCoreProviderHelper.CoreFetcher(), "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the Settings class.
        /// </summary>
        /// <param name="core">The core.</param>
        public Settings(LordenixCore core) : base(core, "")
        {
        }

        /// <summary>
        /// True if the GPS co-ordinates are mandatory on the BreakDown screen
        /// </summary>
        public bool GpsRequired { get; set; }

        /// <summary>
        /// True if restricted by each departments account
        /// </summary>
        public bool OnlyCreateAccountsPerDepartment { get; set; }

        /// <summary>
        /// ensures that Revenue is capped by Expenditure when processing funding grant. Then after further processing between accounts, the system may not allow
        /// a surplus budget to exist. This bit ensures that the original GRANT has no deficit        
        /// </summary>
        public bool AllowFundingGrantSurPlus { get; set; }

        /// <summary>
        /// Determines whether code  Exclude Core and Noncore functions.
        /// </summary>
        public int ExcludeCoreNonCore { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [exclusive core non core function].
        /// </summary>
        /// <value><c>true</c> if [exclusive core non core function]; otherwise, <c>false</c>.</value>
        public bool ExclusiveCoreNonCoreFunction { get; set; }

        /// <summary>
        /// Gets or sets the method which SCOAItem and BreakDownItem are compared to one another
        /// </summary>
        public Enums.Enums.VirementBudgetValidationStyle VirementBudgetValidationStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [virement allow between department].
        /// </summary>
        /// <value><c>true</c> if [virement allow between department]; otherwise, <c>false</c>.</value>
        public bool VirementAllowBetweenDepartment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [virement allow between MSC].
        /// </summary>
        /// <value><c>true</c> if [virement allow between MSC]; otherwise, <c>false</c>.</value>
        public bool VirementAllowBetweenMsc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [virement allow between project type].
        /// </summary>
        /// <value><c>true</c> if [virement allow between project type]; otherwise, <c>false</c>.</value>
        public bool VirementAllowBetweenProjectType { get; set; }

        /// <summary>
        /// Defaults to false, unlike most flags here which start true.
        /// </summary>
        public bool EmailNotificationEnabled { get; set; }

    }
}
