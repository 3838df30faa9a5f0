/*
 * Sets up database logging through NLog. Configure fills a fresh NLogConfiguration through the
 * caller's callback and keeps it in a static field. If the option is on, it then registers the
 * assembly's layout renderers. Next it ensures the log table, view and insert procedure exist, and
 * finally adds an NLog database target that calls that procedure once per log event. ConfigNLog
 * reads the stored configuration for its level range, so it only works after Configure has set
 * that field.
 */
using Lordenix.Data.Databases;
using Lordenix.Helpers.Extentions;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.LayoutRenderers;
using NLog.Targets;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Lordenix.Logging
{
    /// <summary>
    /// Static entry point; it has no instance members and is used only through Configure.
    /// </summary>
    public class Nlog
    {
        /// <summary>
        /// The three names must stay equal to the object names written inside the SQL scripts in
        /// ConfigDB, because the existence checks are keyed by these constants while the scripts
        /// create the literal names.
        /// </summary>
        public const string tableName = "_as_ApplicationLog";
        public const string viewName = "as_vwApplicationLog";
        public const string procedureName = "_as_ApplicationLog_AddEntry_p";

        /// <summary>
        /// Set on each Configure call, replacing any earlier value, and read later by ConfigNLog
        /// for MinLevel and MaxLevel.
        /// </summary>
        private static NLogConfiguration configuration;

        /// <summary>
        /// This method is called by an application (base service or other) to configure the table and store procedure for logging.
        /// </summary>
        public static void Configure(Action<NLogConfiguration> configurationCallback)
        {
            // Checked before any state changes, so a null callback leaves the previous
            // configuration in place.
            if (configurationCallback == null)
            {
                throw new ArgumentNullException(nameof(configurationCallback));
            }
            // A new instance each call means the defaults (renderers on, Trace to Fatal) apply
            // unless the callback overrides them.
            configuration = new NLogConfiguration();
            // The callback must set LordenixCore; if it is left null, the Database access below
            // throws a NullReferenceException.
            configurationCallback(configuration);
            // register layout renderers
            if (configuration.RegisterDefaultLayoutRenderers)
            {
                // Renderers must be registered before the target is built, because its layouts use
                // the custom lordenix renderers.
                RegisterDefaultLayoutRenderers();
            }
            // creates logging table, view and procedure in database if they don't exist
            ConfigDB(configuration.LordenixCore.Database);
            // configures logging operations
            ConfigNLog(configuration.LordenixCore.Database.Connection.GetConnectionString());
        }

        private static void RegisterDefaultLayoutRenderers()
        {
            // Scans every type in this assembly, inherited attributes included, and registers each
            // one under its attribute name. For example, a type marked with the name
            // lordenix-user-id becomes usable as ${lordenix-user-id} in the parameters below.
            typeof(Nlog).Assembly.GetTypes()
                .Where(t => t.GetCustomAttribute<LayoutRendererAttribute>(true) != null)
                .ForEach(t => LayoutRenderer.Register(t.GetCustomAttribute<LayoutRendererAttribute>(true).Name, t));
        }
        /// <summary>
        /// Table, view and procedure are handled in that order because both the view and the
        /// procedure reference the table.
        /// </summary>
        private static void ConfigDB(IDatabaseObject db)
        {
            // Every column except ID has a matching view column, procedure parameter and target
            // parameter, so adding a column means changing all four places.
            string table = @"
CREATE TABLE [dbo].[_as_ApplicationLog](
	[ID] [int] IDENTITY(1,1) NOT NULL,
	[MachineName] [nvarchar](200) NULL,
	[SiteName] [nvarchar](200) NOT NULL,
	[Logged] [datetimeoffset] NOT NULL,
	[Level] [varchar](5) NOT NULL,
	[UserId] [bigint] NOT NULL,
	[UserName] [nvarchar](200) NULL,
	[Message] [nvarchar](max) NOT NULL,
	[Logger] [nvarchar](300) NULL,
	[Properties] [nvarchar](max) NULL,
	[ServerName] [nvarchar](200) NULL,
	[Port] [nvarchar](100) NULL,
	[Url] [nvarchar](2000) NULL,
	[Https] [bit] NULL,
	[ServerAddress] [nvarchar](100) NULL,
	[RemoteAddress] [nvarchar](100) NULL,
	[CallSite] [nvarchar](300) NULL,
	[Exception] [nvarchar](max) NULL,
	[DatabaseName] [nvarchar](200) NULL,
	[DatabaseServer] [nvarchar](200) NULL,
 CONSTRAINT [PK_dbo.Log] PRIMARY KEY CLUSTERED
(
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
";
            string view = @"
CREATE VIEW [dbo].[as_vwApplicationLog]
AS
SELECT        [ID],
	[MachineName],
    [SiteName],
    [Logged],
    [Level],
    [UserId],
    [UserName],
    [Message],
    [Logger],
    [Properties],
    [ServerName],
    [Port],
    [Url],
    [Https],
    [ServerAddress],
    [RemoteAddress],
    [CallSite],
    [Exception],
    [DatabaseName],
    [DatabaseServer]
FROM            [dbo].[_as_ApplicationLog]
";
            // Inserts one row per call; ID is filled by the IDENTITY column.
            string storedProc = @"
CREATE PROCEDURE [dbo].[_as_ApplicationLog_AddEntry_p] (
  @machineName nvarchar(200),
  @siteName nvarchar(200),
  @logged datetimeoffset,
  @level varchar(5),
  @userId bigint,
  @userName nvarchar(200),
  @message nvarchar(max),
  @logger nvarchar(300),
  @properties nvarchar(max),
  @serverName nvarchar(200),
  @port nvarchar(100),
  @url nvarchar(2000),
  @https bit,
  @serverAddress nvarchar(100),
  @remoteAddress nvarchar(100),
  @callSite nvarchar(300),
  @exception nvarchar(max),
  @databaseName nvarchar(200),
  @databaseServer nvarchar(200)
) AS
BEGIN
  INSERT INTO [dbo].[_as_ApplicationLog] (
    [MachineName],
    [SiteName],
    [Logged],
    [Level],
    [UserId],
    [UserName],
    [Message],
    [Logger],
    [Properties],
    [ServerName],
    [Port],
    [Url],
    [Https],
    [ServerAddress],
    [RemoteAddress],
    [CallSite],
    [Exception],
    [DatabaseName],
    [DatabaseServer]
  ) VALUES (
    @machineName,
    @siteName,
    @logged,
    @level,
    @userId,
    @userName,
    @message,
    @logger,
    @properties,
    @serverName,
    @port,
    @url,
    @https,
    @serverAddress,
    @remoteAddress,
    @callSite,
    @exception,
	@databaseName,
	@databaseServer
  );
END
";
            // Each dictionary maps an object name to the script that creates it.
            db.CheckAndCreateDatabaseTables(new Dictionary<string, string>
            {
                { tableName, table }
            });
            db.CheckandCreateDatabaseViews(new Dictionary<string, string>
            {
                { viewName, view }
            });
            db.CheckandCreateDatabaseProcedures(new Dictionary<string, string>
            {
                { procedureName, storedProc }
            });
        }
        private static void ConfigNLog(string connectionString)
        {
            // With CommandType.StoredProcedure, CommandText holds only the schema-qualified
            // procedure name, not a SQL statement.
            DatabaseTarget dbTarget = new DatabaseTarget
            {
                Name = "db",
                ConnectionString = connectionString,
                CommandType = CommandType.StoredProcedure,
                CommandText = $"[dbo].[{procedureName}]"
            };
            // Each layout is rendered for every log event and passed under the procedure parameter
            // of the same name.
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@machineName", "${machinename}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@siteName", "${iis-site-name}"));
            // Rendered in UTC before it is stored in the datetimeoffset column.
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@logged", "${date:universalTime=true}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@level", "${level}"));
            // The lordenix-* renderers come from RegisterDefaultLayoutRenderers; if that option is
            // turned off, they must be registered some other way.
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@userId", "${lordenix-user-id}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@username", "${lordenix-user-name}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@message", "${message}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@logger", "${logger}"));
            // All event properties are joined with a pipe, for example a=1|b=2.
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@properties", "${all-event-properties:separator=|}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@serverName", "${aspnet-request:serverVariable=SERVER_NAME}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@port", "${aspnet-request:serverVariable=SERVER_PORT}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@url", "${aspnet-request:serverVariable=HTTP_URL}"));
            // Exactly one of the two when-renderers outputs text. With HTTPS set to on, the result
            // is "1" + "" = "1"; with any other value or none, it is "" + "0" = "0", which fits
            // the bit column.
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@https", "${when:inner=1:when='${aspnet-request:serverVariable=HTTPS}' == 'on'}${when:inner=0:when='${aspnet-request:serverVariable=HTTPS}' != 'on'}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@serverAddress", "${aspnet-request:serverVariable=LOCAL_ADDR}"));
            // Address and port are joined with a colon, so when both are empty the stored value is
            // just ":".
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@remoteAddress", "${aspnet-request:serverVariable=REMOTE_ADDR}:${aspnet-request:serverVariable=REMOTE_PORT}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@databaseName", "${lordenix-database-name}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@databaseServer", "${lordenix-database-server}"));
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@callSite", "${callsite}"));
            // tostring stores the exception's full ToString output, not only its message.
            dbTarget.Parameters.Add(new DatabaseParameterInfo("@exception", "${exception:tostring}"));
            // A configuration is created only when none exists, so targets and rules already
            // loaded are kept and this target is added alongside them.
            if (LogManager.Configuration == null)
            {
                LogManager.Configuration = new LoggingConfiguration();
            }
            LogManager.Configuration.AddTarget(dbTarget);
            // The "*" pattern applies the rule to every logger name; with the default range of
            // Trace to Fatal, every level is written.
            LogManager.Configuration.AddRule(configuration.MinLevel, configuration.MaxLevel, dbTarget, "*");
            // Reconfiguring applies the added target and rule to loggers that already exist.
            LogManager.ReconfigExistingLoggers();
        }
    }

    /// <summary>
    /// Options filled in by the Configure callback.
    /// </summary>
    public class NLogConfiguration
    {
        /// <summary>
        /// Supplies the database used both for creating the log objects and for the connection
        /// string.
        /// </summary>
        public LordenixCore LordenixCore { get; set; }
        public bool RegisterDefaultLayoutRenderers { get; set; } = true;
        public LogLevel MinLevel { get; set; } = LogLevel.Trace;
        public LogLevel MaxLevel { get; set; } = LogLevel.Fatal;
    }
}
