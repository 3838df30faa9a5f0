/*
 * Boots the web application. At start it opens the database connection, configures Web API with
 * MEF-resolved assemblies, routes and OData, registers two common connection strings by version,
 * starts licensing and hooks workflow events. It then composes MEF parts and sets up Hangfire with
 * a daily e-mail job. ADataManager.Setup runs only once MefModulesInitialized fires. Each workflow
 * event goes to a new WorkflowHelper built from the core that ModelCoreProviderHelper returns at
 * that moment.
 */
using Lordenix;
using Lordenix.AData.Services;
using ElriDex.UserModule.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using TorviVan;
using TorviVan.Helpers.MEF;
using BudgetModule.BLL.Helpers;
using Evoflow;
using Evoflow.Models;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Helpers;
using Hangfire;
using Hangfire.SqlServer;
using LicenseV2ModuleApi;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Dispatcher;
using System.Web.Routing;
using System.Web.SessionState;
using TorviVan.App_Start;
using System.Collections.Concurrent;
using TorviVan.Models;
using BudgetModule.Helpers;
using BudgetModule.MEF.UpdateScripts;
using LicenseV2Models.Models;
using DORDERA.Helpers;
using GlobalConfiguration = System.Web.Http.GlobalConfiguration;
using Version = System.Version;

namespace DORDERA
{
	public class MvcApplication : BaseApiApplication
	{
		public readonly string ModulePath = string.Empty;

		/// <summary>
		/// Filled by CompositionHelper.MefCompose(this) during Application_Start, not before.
		/// </summary>
		[ImportMany(typeof(IAdditionalUserSettingsBase))]
		protected IEnumerable<IAdditionalUserSettingsBase> AdditionalSettings;

		public MvcApplication()
		{
			// Set in the constructor so the name is in place when Application_Start later passes
			// it to SetupHangfire.
			WebApiCore.GetInstance().ApplicationName = "DORDERA";
		}

		protected override void Application_Start()
		{
			// Must be set before the module path is built from it further down.
			CompositionHelper.ModuleFolderName = "confusedModules";
			MefWebApiHelper mefHelper = new MefWebApiHelper();
			WebApiCore.GetInstance().InitDatabaseConnection();
			// With Ignore, Newtonsoft skips a property that would point back into an object
			// already being written, so cyclic graphs serialize instead of throwing.
			GlobalConfiguration.Configuration.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
			InitExceptionLogging();
			// Replaced before Configure runs, so Web API looks for controllers in the assemblies
			// MefAssemblyResolver returns.
			GlobalConfiguration.Configuration.Services.Replace(typeof(IAssembliesResolver), new MefAssemblyResolver());
			GlobalConfiguration.Configure((cfg) =>
			{
				WebApiConfig.Register(cfg);
				ODataConfig.Register(cfg);
				RouteConfig.RegisterRoutes(RouteTable.Routes);
			});
			// Removing every ModelValidatorProvider means Web API runs no model validation on
			// bound parameters.
			GlobalConfiguration.Configuration.Services.Clear(typeof(System.Web.Http.Validation.ModelValidatorProvider));
			GlobalConfiguration.Configuration.EnsureInitialized();
			ADataManager.GetInstance().ExternalStoreSetup = new List<ADataManager.SetupFunction>();

			string smallEvolutionConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["EvolutionCommon720"].ConnectionString;
			string ConnectionString = ConfigurationManager.ConnectionStrings["EvolutionCommon1000"].ConnectionString;

			EvolutionFactoryHelper.SetModulePath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CompositionHelper.ModuleFolderName));
			// Each common connection string is keyed by a version, here 7.20 and 10.0.
			EvolutionFactoryHelper.AddEvolutionCommonConnectionString(new Version(7, 20), smallEvolutionConnectionString);
			EvolutionFactoryHelper.AddEvolutionCommonConnectionString(new Version(10, 0), ConnectionString);

			// The lambda defers the call, so a core is fetched each time one is needed rather than
			// once at start.
			EvolutionCoreProvider.CoreFetcher = () => ModelCoreProviderHelper.CoreFetcher();

            // In ASP.NET the running instance's type derives from the Global.asax class, so
            // BaseType yields this application's class and its assembly. GetDatabaseInformation is
            // handed over as a callback.
            Licensing            .Start(WebApiCore.LordenixCore, Assembly.GetAssembly(HttpContext.Current.ApplicationInstance.GetType().BaseType), GetDatabaseInformation);

            InitializeWorkflow();
			// Configuration is finalized a second time after licensing and workflow setup.
			GlobalConfiguration.Configuration.EnsureInitialized();

			// Only assigns the delegate; the budget module's stores are set up first, then the
			// library's.
			ADataManager.GetInstance().ADataStoreSetup = () =>
			{
				var aDataStoreHelper = new BudgetModule.BLL.Helpers.ADataStoreHelper(WebApiCore.LordenixCore);
				aDataStoreHelper.SetupCustomStores();
				EvolutionLibrary.Contracts.Helpers.ADataStoreHelper.SetupCustomStores();
			};

			CompositionHelper.MefCompose(this);
			MefWebApiHelper.MefModulesInitialized += MefWebApiHelper_MefModulesInitialized;
            SetupHangfire(WebApiCore.GetInstance().ApplicationName);
		}

        private void SetupHangfire(string applicationName)
        {
            // The same connection string backs Hangfire storage and is passed into each scheduled
            // run.
            string budgetModuleConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["WebApi"].ConnectionString;
            string timeOfDay = System.Configuration.ConfigurationManager.AppSettings.Get("EmailTime");
            // Workers poll the queue every five minutes, so a queued job can wait up to that long.
            // A fetched job whose worker stops renewing it returns to the queue after five
            // minutes.
            var options = new SqlServerStorageOptions
            {
                SlidingInvisibilityTimeout = TimeSpan.FromMinutes(5),
                QueuePollInterval = TimeSpan.FromMinutes(5),
                JobExpirationCheckInterval = TimeSpan.FromMinutes(5)
            };

            // What UseSqlServerStorage does; its overloads name a type of Hangfire.Core's net4x build
            // that the referenced netstandard2.0 build lacks, so the call cannot bind here.
            Hangfire.GlobalConfiguration.Configuration.UseStorage(new SqlServerStorage(budgetModuleConnectionString, options));
            ScheduleHelper scheduleHelper = new ScheduleHelper();
            // With EmailTime "07:45" the split gives "07" and "45", and the job runs daily at
            // 07:45 in Hangfire's default UTC. A value without a colon registers nothing, and
            // parts after the second are ignored.
            if (timeOfDay.Length > 0)
            {

                string[] split = timeOfDay.Split(':');
                if (split.Length > 1)
                {
                    int hour = int.Parse(split[0]);
                    int minute = int.Parse(split[1]);

                    // The fixed id makes restarts update one recurring job rather than add
                    // another. Hangfire stores only the method and its arguments, and creates a
                    // new ScheduleHelper when the job runs.
                    RecurringJob.AddOrUpdate("PMS_Scheduled_email", () => scheduleHelper.CheckScheduledItems(budgetModuleConnectionString, applicationName), Cron.Daily(hour, minute));
                    
                }                
            }
        }
        private IEnumerable<DatabaseInformation> GetDatabaseInformation(LordenixCore core)
		{
			return new ServerInfo(core).GetList<ServerInfo>().Select(si =>
			{
				return new DatabaseInformation
				{
					Server = si.LinkedLordenixCore.Database.RunScalar<string>("SELECT @@ServerName;"),
					Name = si.Name
				};
			});
		}

		private void MefWebApiHelper_MefModulesInitialized(object sender, EventArgs e)
		{
			ADataManager.GetInstance().Setup();
		}

		private void InitializeWorkflow()
		{
			// Five flow events are subscribed here, each to a handler that forwards the event's
			// Status to the matching WorkflowHelper method.
			FlowManager.StepAuthorized += FlowManagerOnStatusStepAuthorized;
			FlowManager.StatusFullyAuthorized += FlowManagerOnStatusFullyAuthorized;
			FlowManager.FlowStarted += FlowManagerOnStatusFlowStart;
			FlowManager.FullyRejected += FlowManagerOnStatusFullyRejected;
			FlowManager.FlowReopened += FlowManagerOnStatusReopened;
		}

		private void FlowManagerOnStatusStepAuthorized(object sender, FlowStatusArgs flowStatusArgs)
		{
			// A new helper per event means no helper state carries over between workflow steps.
			WorkflowHelper workflowHelper = new WorkflowHelper(ModelCoreProviderHelper.CoreFetcher());
			workflowHelper.HandleNextStep(flowStatusArgs.Status);

		}

		private void FlowManagerOnStatusFullyAuthorized(object sender, FlowStatusArgs flowStatusArgs)
		{
			WorkflowHelper workflowHelper = new WorkflowHelper(ModelCoreProviderHelper.CoreFetcher());
			workflowHelper.HandleFullyAuthorized(flowStatusArgs.Status);
		}

		private void FlowManagerOnStatusFlowStart(object sender, FlowStatusArgs flowStatusArgs)
		{
			WorkflowHelper workflowHelper = new WorkflowHelper(ModelCoreProviderHelper.CoreFetcher());
			workflowHelper.HandleStartFlow(flowStatusArgs.Status);
		}

		private void FlowManagerOnStatusFullyRejected(object sender, FlowStatusArgs flowStatusArgs)
		{
			WorkflowHelper workflowHelper = new WorkflowHelper(ModelCoreProviderHelper.CoreFetcher());
			workflowHelper.HandleFullyRejected(flowStatusArgs.Status);
		}

		private void FlowManagerOnStatusReopened(object sender, FlowStatusArgs flowStatusArgs)
		{
			WorkflowHelper workflowHelper = new WorkflowHelper(ModelCoreProviderHelper.CoreFetcher());
			workflowHelper.HandleReopened(flowStatusArgs.Status);
		}
		protected virtual void Application_BeginRequest(Object sender, EventArgs e)
		{
		}


	}
}
