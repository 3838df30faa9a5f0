/*
 * Starts the Web API application. It configures exception logging into a database table and lets
 * failed assembly loads be served from DLLs under ~/Modules. It then plugs in a MEF-based assembly
 * resolver, registers Web API and MVC routes, and finalises the configuration. Unhandled errors
 * reach Application_Error and go through WebApiCore.LogException, which calls GetCustomErrorData
 * to add the current user to each entry. WebApiCore's static core and its database must exist
 * before Application_Start runs, because logging setup uses them first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Web;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Routing;
using TorviVan.Helpers.Extensions;
using TorviVan.Helpers.MEF;
using LicenseV2ModuleApi;
using StackExchange.Exceptional;


namespace TorviVan
{
    [SecurityCritical]
    public class BaseApiApplication : HttpApplication
    {
        public const string ModulesPath = "~/Modules";

        #region  licence check variables

        static bool licensingEnabled;

        /// <summary>
        /// Reads the switch from Licensing. Assigning it always throws NotSupportedException, so
        /// the property is read-only in practice.
        /// </summary>
        public static bool LicensingEnabled
        {
            get => Licensing.LicensingEnabled;
            set => throw new NotSupportedException();
        }
        #endregion

        [SecurityCritical]
        public BaseApiApplication()
        {
        }

        [SecurityCritical]
        protected virtual void Application_Start()
        {
            // Runs first, so ErrorStore is configured before any later startup step can fail and
            // be logged through Application_Error.
            InitExceptionLogging();

            var config = GlobalConfiguration.Configuration;

            // Attached before the rest of startup, so any assembly load that fails from here on is
            // retried against the DLLs under ~/Modules.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            var mefHelper = new MefWebApiHelper();
            config.Services.Replace(typeof(IAssembliesResolver), new MefAssemblyResolver());

            GlobalConfiguration.Configure(WebApiConfig.Register);
            
            RouteConfig.RegisterRoutes(RouteTable.Routes);

            // Removing every ModelValidatorProvider means Web API runs no model validation on
            // bound parameters.
            config.Services.Clear(typeof(System.Web.Http.Validation.ModelValidatorProvider));
            // Must come after all services, filters and routes have been changed, because it
            // builds the configuration from them.
            config.EnsureInitialized();
        }

        protected virtual void Application_Error(Object sender, EventArgs e)
        {
            WebApiCore.LogException(HttpContext.Current.Server.GetLastError(), HttpContext.Current);
        }


        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(System.Web.Hosting.HostingEnvironment.MapPath(ModulesPath));
            var assemblies = dirInfo.GetFiles("*.dll", SearchOption.AllDirectories).Select(f => new { f, assemblyName = System.Reflection.AssemblyName.GetAssemblyName(f.FullName) });

            return assemblies.Where(a => a.assemblyName.FullName == args.Name || a.assemblyName.FullName.Split(',')[0] == args.Name).Select(a => System.Reflection.Assembly.LoadFile(a.f.FullName)).FirstOrDefault();
        }

        #region baseApp
        /// <summary>
        /// Assigned to ErrorStore.GetCustomData. It adds the request user's ID and display name, or
        /// "-" when there is no context, core or user. It expects a dictionary without these keys,
        /// since Add throws on duplicates.
        /// </summary>
        public static void GetCustomErrorData(Exception ex, HttpContext context, Dictionary<string, string> data)
        {
            data.Add("UserId", HttpContext.Current?.GetLordenixCore()?.CurrentUser?.ID.ToString() ?? "-");
            data.Add("UserName", HttpContext.Current?.GetLordenixCore()?.CurrentUser?.DisplayName ?? "-");

        }
        #endregion

        protected virtual void InitExceptionLogging()
        {
            StackExchange.Exceptional.ErrorStore.Setup(WebApiCore.GetInstance().ApplicationName, ErrorStore.Default);
            ErrorStore.GetCustomData = GetCustomErrorData;
            // The script creates the Exceptions table and its three indexes only when the table is
            // missing, so it can run on every start without error.
            string createExceptionsTable = @"IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[Exceptions]') AND type in (N'U'))
				BEGIN
				CREATE TABLE [dbo].[Exceptions](
					[Id] [bigint] IDENTITY(1,1) NOT NULL,
					[GUID] [uniqueidentifier] NOT NULL,
					[ApplicationName] [nvarchar](50) NOT NULL,
					[MachineName] [nvarchar](50) NOT NULL,
					[CreationDate] [datetime] NOT NULL,
					[Type] [nvarchar](100) NOT NULL,
					[IsProtected] [bit] NOT NULL,
					[Host] [nvarchar](100) NULL,
					[Url] [nvarchar](500) NULL,
					[HTTPMethod] [nvarchar](10) NULL,
					[IPAddress] [varchar](40) NULL,
					[Source] [nvarchar](100) NULL,
					[Message] [nvarchar](1000) NULL,
					[Detail] [nvarchar](max) NULL,
					[StatusCode] [int] NULL,
					[SQL] [nvarchar](max) NULL,
					[DeletionDate] [datetime] NULL,
					[FullJson] [nvarchar](max) NULL,
					[ErrorHash] [int] NULL,
					[DuplicateCount] [int] NOT NULL,
				 CONSTRAINT [PK_Exceptions] PRIMARY KEY CLUSTERED 
				(
					[Id] ASC
				)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
				) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]

				CREATE UNIQUE NONCLUSTERED INDEX [IX_Exceptions_GUID_ApplicationName_DeletionDate_CreationDate] ON [dbo].[Exceptions] 
				(
					[GUID] ASC,
					[ApplicationName] ASC,
					[DeletionDate] ASC,
					[CreationDate] DESC
				)

				CREATE NONCLUSTERED INDEX [IX_Exceptions_ErrorHash_ApplicationName_CreationDate_DeletionDate] ON [dbo].[Exceptions] 
				(
					[ErrorHash] ASC,
					[ApplicationName] ASC,
					[CreationDate] DESC,
					[DeletionDate] ASC
				)

				CREATE NONCLUSTERED INDEX [IX_Exceptions_ApplicationName_DeletionDate_CreationDate_Filtered] ON [dbo].[Exceptions] 
				(
					[ApplicationName] ASC,
					[DeletionDate] ASC,
					[CreationDate] DESC
				)
				WHERE DeletionDate Is Null

				END";

            // WebApiCore.LordenixCore must already be set, as InitDatabaseConnection does. Without
            // it this line throws.
            WebApiCore.LordenixCore.Database.Run(createExceptionsTable);
        }
    }
}
