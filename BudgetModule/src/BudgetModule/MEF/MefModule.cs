/*
 * Plugs the budget module into the host through MEF. The export states which module it is.
 * Initialize brings the database up to date: it first makes sure a core fetcher exists, then
 * registers this module's update scripts and runs them only when the update manager reports that
 * an upgrade is needed. Install composes the export and constructs every table model. It then
 * seeds initial data and adds workflows, dashboard widgets, user-defined fields, stored
 * procedures, a database logger, diagnostics and dashboard reporting, in that order. Asset
 * verification models are added only when that feature is enabled.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.BLL.Services.IDP;
using BudgetModule.Helpers;
using BudgetModule.MEF.UpdateScripts;
using Lordenix;
using ElriDex.Enums;
using ElriDex.MEF;
using Lordenix.Data.Logging;
using Lordenix.Data.Logging.Interfaces;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Models;
using TorviVan.Helpers;
using ReportContracts.Helpers;
using AccountsAllVersions = BudgetModule.BLL.Models.Budgeting.AccountsAllVersions;

namespace BudgetModule.MEF
{
    /// <summary>
    /// The Export attribute lets the host's MEF container discover this class as an IMefModule.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Export(typeof(IMefModule))]
    public class MefModule : IMefModule
    {
        public Module ModuleType => Module.BudgetModule;

        public void Initialize(MefInstallationContext context)
        {
            // Must run first, because every later line calls ModelCoreProviderHelper.CoreFetcher()
            // and depends on it returning a usable core.
            SetUnsafeLordenixCore(context.Core);

            // The script list is assigned before IsUpgradingRequired is asked, so the check is
            // made against this module's scripts; when it reports false, Initialize returns
            // without running anything.
            ModelCoreProviderHelper.CoreFetcher().UpdateManager.UpdateVersions = UpdateScriptHelper.GetUpdateScripts();
            if (!ModelCoreProviderHelper.CoreFetcher().UpdateManager.IsUpgradingRequired())
                return;

            ModelCoreProviderHelper.CoreFetcher().UpdateManager.RunUpdateScripts();
        }

        public void Install(MefInstallationContext context)
        {
            // register this MEF export
            CompositionHelper.MefCompose(this);

            CreateTables(context.Core);
            SetInitialData(context.Core);
            new WorkflowHelper(context.Core).InitializeWorkflows();
            new Dashboard(context.Core).AddWidgets();
            new UserDefinedFields(context.Core).CreateUDFs();
            new StoredProcedures(context.Core).CreateStoredProcedures();

            // Replaces the whole logger list rather than appending to it, so after Install only
            // the database logger is active.
            context.Core.LogManager.Loggers = new List<ILog> { new DatabaseLogger(context.Core) };
            new SetupDiagnosticsHelper(context.Core).AddDiagnostics();
            //Add basic reporting support
            MvcHelpers.EnableDashboards(context.Core);
        }

        /// <summary>
        /// Each constructor is called only for what it does with the core; the instances are
        /// dropped at once, so adding a model here means adding one more constructor call.
        /// </summary>
        private void CreateTables(Lordenix.LordenixCore core)
        {
            new BudgetModule.BLL.Models.Settings(core);
            new AccountExtension(core);
            new AccountExtensionImport(core);
            new Area(core);
            new B2B(core);
            new BudgetHeader(core);
            new BudgetLine(core);
            new BudgetLineUnderlyingDetailLine(core);
            new BudgetYear(core);
            new Department(core);
            new Delegation(core);
            new DelegationLog(core);
            new Idp(core);
            new Kpa(core);
            new Kpi(core);
            new MscoaTreeviewValues(core);
            new VirementBatch(core);
            new OpeningBalance(core);
            new Sdbip(core);
            new SdbipGoals(core);
            new SegmentModel(core);
            new SegmentSetupExtension(core);
            new StrategicObjective(core);
            new EtblBudgetsExtention(core);
            new DataGridLayoutModel(core);
            new TaxTypeLink(core);
            new MunicipalSettings(core);
            new KpiRating(core);
            new KpiAccountLink(core);
            new KpiActual(core);
            new KpiHeader(core);
            new KpiClassification(core);
            new KpiPanel(core);
            new PmsPeriodTemplate(core);
            new KpiTemplate(core);
            new PmsPeriod(core);
            new SegmentDefault(core);
            new CategoryDefault(core);
            new Employee(core);
            new CompetencyRating(core);
            new VerificationRun(core);
            new VerificationJob(core);
            new Batch(core);
            new CompetencyGroup(core);
            new Competency(core);
            new CompetencyFrameworkPanelLink(core);
            // Asset verification models are constructed in the middle of the list, and only when
            // the feature is enabled; the all-versions models below are constructed either way.
            CreateTablesAssetVerification(core);
            new AccountsAllVersions(core);
            new AccountExtensionAllVersions(core);
            new BudgetModule.BLL.Models.Budgeting.SegmentModelAllVersions(core);
            new SegmentLink(core);
            new FundingGrant(core);
            new UpdateManagerSettings(core);
            new AccountTypeVirementAllowed(core);
        }

        private void CreateTablesAssetVerification(Lordenix.LordenixCore core)
        {
            // When asset verification is disabled nothing below runs, including the view creation
            // at the end.
            if (!new BudgetModule.BLL.Helpers.ApplicationHelper(core).IsAssetVerificationEnabled())
                return;

            new AssetVerification(core);
            new AssetState(core);
            new AssetComment(core);
            new AssetActionLink(core);
            new VerificationJob(core);
            new VerificationRun(core);
            new AssetVerificationAttachment(core);
            // Views are created last, after every asset verification model above has been
            // constructed.
            new CreateViewsHelper(core).CreateAssetVerificationViews();
        }

        /// <summary>
        /// Install calls this only after CreateTables, so each seeding call runs once all table
        /// models have been constructed.
        /// </summary>
        private static void SetInitialData(Lordenix.LordenixCore core)
        {
            new BudgetType(core).SetInitialData();
            new MtsfService(core).SetupInitialData();
            new IudfService(core).SetupInitialData();
            new AccountValidationHelper(core).InitializeValidationRules();
            new AccountTypeVirementAllowedService(core).SetupInitialData();
        }
        
        private void SetUnsafeLordenixCore(Lordenix.LordenixCore core)
        {
            // Returns early only when the fetcher delegate is set and also yields a non-null core;
            // a set delegate that returns null falls through and gets set again.
            if (ModelCoreProviderHelper.CoreFetcher != null && ModelCoreProviderHelper.CoreFetcher() != null)
                return;

            LordenixCoreHelper.SetLordenixCoreOnHttpContext(core); // http context for server source only
            LordenixCoreHelper.SetCoreFetcher(); // general core
        }
    }
}
