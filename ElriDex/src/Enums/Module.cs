/*
 * Identifies each module by a fixed number, with a Description attribute giving its display name.
 * ModuleSetting.ModuleName reads that name through GetDescription.
 */
using System.ComponentModel;

namespace ElriDex.Enums
{
    /// <summary>
    /// Values are likely persisted, as in ModuleSetting.Module, so never renumber.
    /// MainWebsiteModule is deliberately out of sequence at 1337. Undefined (0) means unset.
    /// </summary>
    public enum Module
    {
        [Description("Undefined")]
        Undefined = 0,
        [Description("User Module")]
        UserModule = 1,
        [Description("Category Module")]
        CategoryModule = 2,
        [Description("Document Attachment Module")]
        DocumentAttachmentModule = 3,
        [Description("Dashboard Module")]
        DashboardModule = 4,
        [Description("Gridreport Module")]
        GridreportModule = 5,
        [Description("Report Module")]
        ReportModule = 6,
        [Description("Workflow Module")]
        WorkflowModule = 7,
        [Description("DateExtration Module")]
        DateExtrationModule = 8,
        [Description("Mail Module")]
        MailModule = 9,
        [Description("LDAP Module")]
        LdapModule = 10,
        /// <summary>
        /// Declaration order does not match value order here, and Enum.GetValues, which sorts by
        /// value, lists this member last.
        /// </summary>
        [Description("MainWebsite Module")]
        MainWebsiteModule = 1337,
        [Description("Licensing Module")]
        LicensingModule = 11,
        [Description("EvoFlow Module")]
        EvoflowModule = 12,
        [Description("ContractRetention Module")]
        ContractRetentionModule = 13,
        [Description("Evolution Module")]
        EvolutionModule = 14,
        [Description("Webapi Module")]
        WebapiModule = 15,
        [Description("Diagnostics Module")]
        DiagnosticsModule = 16,
        [Description("Performance Management System Module")]
        PmsModule = 17,
        [Description("Arrears Module")]
        ArrearsModule = 18,
        [Description("Asset Verification Module")]
        AssetVerificationModule = 19,
        [Description("Task Module")]
        TaskModule = 20,
        [Description("Evolution Online Module")]
        EvoOnlineModule = 21,
        [Description("Cashbook Import Module")]
        CashbookImportModule = 22,
        [Description("Dimension Module")]
        DimensionModule = 23,
        /// <summary>
        /// The member names LordenixCoreApi and Loyalty drop the Module suffix that the other names
        /// carry, though their descriptions keep it.
        /// </summary>
        [Description("Lordenix Core Api Module")]
        LordenixCoreApi = 24,
        [Description("Loyalty Module")]
        Loyalty = 25,
        [Description("Budget Module")]
        BudgetModule = 26,
    }

    /// <summary>
    /// Form kinds numbered from 1 with no zero member, so default(ModuleForms) is 0, which has no
    /// name and no description.
    /// </summary>
    public enum ModuleForms
    {
        [Description("Grant")]
        Grant = 1,
        [Description("Workflow configuration")]
        WorkflowConfiguration = 2,
        [Description("Workflow")]
        Workflow = 3
    }
}
