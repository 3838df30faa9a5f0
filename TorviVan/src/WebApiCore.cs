/*
 * Holds process-wide state for database access and error logging. This covers a lazily created
 * singleton, a static main core built from the WebApi connection string, and a cache of ServerInfo
 * records keyed by id. GetLordenixCoreByServerInfoId turns a database id from a token into a core,
 * loading its ServerInfo and initialising MEF modules on the first request for that id.
 * LogException gathers extra data and hands every exception to StackExchange.Exceptional.
 * InitDatabaseConnection must run before anything uses the static core.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Lordenix;
using ElriDex;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Data.Logging;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Helpers;
using TorviVan.Helpers.MEF;
using TorviVan.Models;
using StackExchange.Exceptional;
using System.Web;

namespace TorviVan
{
    public class WebApiCore
    {
        private static WebApiCore instance;
        /// <summary>
        /// Caches ServerInfo records, not cores, so a new core is still built from the cached
        /// record on every lookup.
        /// </summary>
        private readonly ConcurrentDictionary<long, ServerInfo> serverInfos = new ConcurrentDictionary<long, ServerInfo>();

        /// <summary>
        /// Serialises lookups, so two requests for an unseen id cannot both load it and run
        /// InitModules twice.
        /// </summary>
        public static object lockObj = new object();

        private WebApiCore()
        {


        }

        [Export(typeof(LordenixCore))]
        public static LordenixCore LordenixCore { get; set; }
        public string ApplicationName { get; set; }
        public bool EnableDebug { get; set; }


        public static WebApiCore GetInstance()
        {
            // Creates the instance on the first call and returns that same one afterwards.
            return instance ?? (instance = new WebApiCore());
        }

        public void InitDatabaseConnection()
        {
            LordenixCore = new LordenixCore(ApplicationName)
            {
                CanShowForms = false
            };

            var connectionStringBuilder = new SqlConnectionStringBuilder(GetConnectionString());
            // The database name comes from the connection string's Initial Catalog: "Initial
            // Catalog=Main" gives Main.
            LordenixCore.Database = new SQLDatabaseObjectParallel(LordenixCore, connectionStringBuilder.InitialCatalog, connectionStringBuilder.ConnectionString);

            initLogging(LordenixCore);
            LordenixCoreHelper.InitEmail(LordenixCore);
        }

        public string GetConnectionString()
        {
            return ConfigurationManager.ConnectionStrings["WebApi"].ConnectionString;
        }

        protected void initLogging(LordenixCore lordenixCore)
        {
            // ExceptionLoggers is a comma-separated setting matched case-insensitively.
            // "database,FILE" adds both a database logger and a file logger, and other words are
            // ignored.
            var exceptionLoggers = WebConfigHelper.GetAppSetting("ExceptionLoggers").CsvToEnumerable();

            if (exceptionLoggers.Contains("database", StringComparer.InvariantCultureIgnoreCase))
                lordenixCore.LogManager.Loggers.Add(new DatabaseLogger(lordenixCore));
            if (exceptionLoggers.Contains("file", StringComparer.InvariantCultureIgnoreCase))
                lordenixCore.LogManager.Loggers.Add(new FileLogger(lordenixCore));
        }

        /// <summary>
        /// Drops the main core and the cache. The next lookup of any id then reloads its ServerInfo
        /// and runs InitModules again.
        /// </summary>
        public void Reset()
        {
            LordenixCore = null;
            serverInfos.Clear();
        }

        #region database discovery
        public LordenixCore GetLordenixCoreByServerInfoId(long id)
        {
            if (id < 1) throw new ArgumentOutOfRangeException("id cannot be less then 1.");

            lock (lockObj)
            {
                LordenixCore result = null;

                // On the first lookup for an id, this loads and caches its ServerInfo, builds a
                // core and initialises MEF modules for it. Later lookups only rebuild a core from
                // the cached record, without InitModules.
                if (!serverInfos.ContainsKey(id))
                {
                    var serverInfo = new ServerInfo().LoadById<ServerInfo>(id);
                    serverInfos[id] = serverInfo;

                    result = GetCoreByServerInfo(serverInfo);
                    new MefWebApiHelper().InitModules(result);
                }
                else
                {
                    result = GetCoreByServerInfo(serverInfos[id]);
                }

                return result;
            }
        }

        public IEnumerable<LordenixCore> GetAvailableCores()
        {
            // Cores are built each time the sequence is enumerated, outside the cache and without
            // module initialisation.
            return new ServerInfo().GetList<ServerInfo>().Select(si => GetCoreByServerInfo(si));
        }

        public IDatabaseObject GetDbByServerInfoId(long id)
        {
            if (id < 1) throw new ArgumentOutOfRangeException("id cannot be less then 1.");
            return GetLordenixCoreByServerInfoId(id).Database;
        }

        /// <summary>
        /// Data is collected in this order. First comes the ErrorStore custom-data hook, which adds
        /// the user id and name once Global sets it. Next come the caller's entries, and last, for
        /// database exceptions, the query, server, database, connection string and values. A null
        /// context falls back to HttpContext.Current.
        /// </summary>
        public static void LogException(Exception ex, HttpContext context = null, bool appendFullStackTrace = true, Dictionary<string, string> customData = null)
        {
            context = context ?? HttpContext.Current;
            var data = new Dictionary<string, string>();
            ErrorStore.GetCustomData?.Invoke(ex, context, data);

            if (customData != null)
                data.AddRange(customData);

            if (ex is LordenixDatabaseException dbException)
            {
                data.Add("Query", dbException.Query);
                data.Add("Server", dbException.DbConnection?.Server);
                data.Add("Database", dbException.DbConnection?.Database);
                data.Add("Connectionstring", dbException.DbConnection?.GetConnectionString());
                data.Add("Values", dbException.Data["Values"] as string);
            }

            ErrorStore.LogException(ex, context, appendFullStackTrace, false, data, null);
        }
        #endregion

        private LordenixCore GetCoreByServerInfo(ServerInfo serverInfo)
        {
            // A null record yields null. Each call builds a separate core whose only setup is its
            // database and e-mail, without the loggers added to the main core.
            if (serverInfo == null) return null;
            var connectionStringBuilder = new SqlConnectionStringBuilder(serverInfo.ConnectionString);

            var result = new LordenixCore(ApplicationName)
            {
                CanShowForms = false
            };
            result.Database = new SQLDatabaseObjectParallel(result, connectionStringBuilder.InitialCatalog, connectionStringBuilder.ConnectionString);

            LordenixCoreHelper.InitEmail(result);
            return result;
        }
    }
}
