/*
 * Holds static workflow engine state: it checks and prepares the database, keeps the configured
 * flow categories, raises the workflow status events and, when scripting is on, registers compiled
 * script validators per workflow id. The constructor stores the categories that InitializeDatabase
 * later syncs, so it must run first; it also starts the script watcher that fills
 * workflowOnValidator. InitializeDatabase calls init, which sets initSuccess and
 * isDelegateTableAvailable, read through IsOperational and UseDelegates. ScriptProcesser is hooked
 * into the script engine, and ScriptValidateFlow later runs the validators it registered for a
 * status.
 */
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Evoflow.Helper;
using Evoflow.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Reflection;

using System.Text.RegularExpressions;
using TorviVan.Helpers;
using MelreNor;

namespace Evoflow
{
    public class FlowManager
    {
        /// <summary>
        /// Core tables that init requires; a missing one stops initialisation with an exception.
        /// </summary>
        private static readonly string[] tableNames = { "_btblCMWorkflow", "_btblCMWorkflowStatus", "_btblCMWorkFlowMembers" };
        /// <summary>
        /// Views that init creates when missing and then redefines according to EvoflowUseEvoID.
        /// </summary>
        private static readonly string[] flowViews = { "AgentView", "AgentGroupView", "AgentGroupMemberView" };
        public static List<IFlowCondition> GlobalConditions = new List<IFlowCondition>();
        public static bool AllowGroupApproval = true;
        private static List<FlowCategory> categories;
        /// <summary>
        /// Shared by every instance and exposed through IsOperational; it is false until an init
        /// run finds all core tables.
        /// </summary>
        private static bool initSuccess = false;
        private static bool isScriptEnabled = false;
        private static bool isDelegateTableAvailable = false;
        
        private static ScriptEngine scriptEngine;
        /// <summary>
        /// Maps a workflow id to the script validators registered for it; filled by ScriptProcesser
        /// and read by ScriptValidateFlow.
        /// </summary>
        private static Dictionary<int, List<ValidatorContainer>> workflowOnValidator = new Dictionary<int, List<ValidatorContainer>>();
        /// <summary>
        /// Identifies one compiled validator method by assembly name, type name and member name, as
        /// passed to scriptEngine.Invoke.
        /// </summary>
        private struct ValidatorContainer
        {
            public string Assembly;
            public string Type;
            public string Member;
        }

        /// <summary>
        /// Instance property over static state, so it reflects the last init run by any caller.
        /// </summary>
        public bool IsOperational { get { return initSuccess; } }
        /// <summary>
        /// Evaluated on every access through the core fetcher, so the database is not cached here.
        /// </summary>
        public static IDatabaseObject Database { get { return ModelCoreProviderHelper.CoreFetcher().Database; } }
        public static bool UseDelegates { get { return isDelegateTableAvailable; } }

        public static event EventHandler<FlowStatusArgs> StatusFullyAuthorized;
        public static event EventHandler<FlowStatusArgs> StepAuthorized;
        public static event EventHandler<FlowStatusArgs> FlowStarted;
        public static event EventHandler<FlowStatusArgs> FullyRejected;
        public static event EventHandler<FlowStatusArgs> FlowReopened;

        /// <summary>
        /// Stores categories in a static field, so a later instance replaces the categories of an
        /// earlier one. The script module starts only when scriptEnabled is true.
        /// </summary>
        public FlowManager(List<FlowCategory> categories, bool scriptEnabled = false)
        {
            isScriptEnabled = scriptEnabled;
            if (scriptEnabled)
            {
                initScriptModule();
            }
            
            FlowManager.categories = categories;
        }

        /// <summary>
        /// Each On* method copies the event to a local before the null check, so a handler removed
        /// in between does not cause a call on null. The status is passed both as sender and in the
        /// args.
        /// </summary>
        public static void OnStatusFullyAuthorized(FlowStatus status)
        {
            var handle = StatusFullyAuthorized;
            if (handle != null)
            {
                handle(status, new FlowStatusArgs() { Status = status });
            }
        }

        public static void OnStatusStepAuthorized(FlowStatus status)
        {
            var handle = StepAuthorized;
            if (handle != null)
            {
                handle(status, new FlowStatusArgs() { Status = status });
            }
        }

        public static void OnStatusFlowStarted(FlowStatus status)
        {
            var handle = FlowStarted;
            if (handle != null)
            {
                handle(status, new FlowStatusArgs() { Status = status });
            }
        }

        public static void OnStatusFullyRejected(FlowStatus status)
        {
            var handle = FullyRejected;
            if (handle != null)
            {
                handle(status, new FlowStatusArgs() { Status = status });
            }
        }

        public static void OnStatusReopened(FlowStatus status)
        {
            var handle = FlowReopened;
            if (handle != null)
            {
                handle(status, new FlowStatusArgs() { Status = status });
            }
        }

        /// <summary>
        /// Runs the standalone creator when requested, then init, which throws if a core table is
        /// missing, and finally syncs the configured categories into the database.
        /// </summary>
        public static void InitializeDatabase(bool isStandalone, LordenixCore core)
        {
            if (isStandalone)
                StandaloneCreator.Create(core.Database);

            init(core.ApplicationName, core.Database);

            List<FlowCategory> DBCats = new FlowCategory(core).GetList<FlowCategory>().ToList();
           
            if (categories == null)
                return;

            // Matching is by CategoryID: an existing row gets the configured name and is saved,
            // and a category with no matching row is saved as new. Rows that exist only in the
            // database are left unchanged.
            foreach (var cat in categories)
            {
                bool found = false;
                foreach (var DBCat in DBCats)
                {
                    if (cat.CategoryID == DBCat.CategoryID)
                    {
                        DBCat.CategoryName = cat.CategoryName;
                        DBCat.Save(false);
                        found = true;
                        break;
                    }
                }

                if (!found)
                    cat.Save(false);
            }
        }

        /// <summary>
        /// Checks and prepares the schema in a fixed order: core tables, incident actions, agent
        /// views, view definitions, then the delegation table. The log message is written only when
        /// the method completes without throwing.
        /// </summary>
        private static void init(string applicationName, IDatabaseObject db = null)
        {
            var targetDb = (db == null) ? Database : db;
            
            // Set before the checks so that a run which finds every table leaves it true.
            initSuccess = true;
            Console.WriteLine("--= Database Checking =--");
            Dictionary<string, object> parm = new Dictionary<string, object>();
            parm.Add("@tableName", "");
            string message = "";

            foreach (var tableName in FlowManager.tableNames)
            {
                bool exists = DataLookup.DoesTableExist(tableName, targetDb);
                message += (exists ? "SUCCESS" : "FAILED") + " : " + tableName + "\r\n";
                if (!exists)
                {
                    initSuccess = false;
                    throw new NullReferenceException("Table " + tableName + " was not found");
                }
            }

            // Creates the incident action lookup and seeds its ten actions, ids 1 to 10, only when
            // the table is absent, so existing rows are not reseeded.
            if (!targetDb.CheckIfTableExists("_rtblIncidentAction"))
            {
                targetDb.Run(@"CREATE TABLE [dbo].[_rtblIncidentAction](
						[idIncidentAction] [int] NOT NULL,
						[cDescription] [varchar](32) NULL,
						[cPDescription] [varchar](32) NULL,
						[_rtblIncidentAction_iBranchID] [int] NULL,
						[_rtblIncidentAction_dCreatedDate] [datetime] NULL,
						[_rtblIncidentAction_dModifiedDate] [datetime] NULL,
						[_rtblIncidentAction_iCreatedBranchID] [int] NULL,
						[_rtblIncidentAction_iModifiedBranchID] [int] NULL,
						[_rtblIncidentAction_iCreatedAgentID] [int] NULL,
						[_rtblIncidentAction_iModifiedAgentID] [int] NULL,
						[_rtblIncidentAction_iChangeSetID] [int] NULL,
					 CONSTRAINT [PK__rtblTaskAction] PRIMARY KEY CLUSTERED 
					(
						[idIncidentAction] ASC
					)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
					) ON [PRIMARY]
				");
                targetDb.Run(@"INSERT [_rtblIncidentAction] ([idIncidentAction], [cDescription], [cPDescription]) VALUES (1, N'Assign', N'Assigned')
					,(2, N'Action', N'Action')
					,(3, N'Acknowledge', N'Acknowledged')
					,(4, N'Close', N'Closed')
					,(5, N'Re-route', N'Re-routed')
					,(6, N'Re-open', N'Re-opened')
					,(7, N'Escalate', N'Escalated')
					,(8, N'E-mail', N'E-mailed')
					,(9, N'Approve', N'Approved')
					,(10, N'Reject', N'Rejected')
				");
            }

            foreach (var viewName in FlowManager.flowViews)
            {
                bool exists = DataLookup.DoesTableExist(viewName, targetDb);
                message += (exists ? "EXISTS " : "CREATED") + " : " + viewName + "\r\n";
                // Each missing view is created on its own. The ALTER statements that follow
                // require every view to exist.
                if (!exists)
                {
                    if (viewName == "AgentView")
                    targetDb.Run(@" CREATE VIEW [dbo].[AgentView]
									AS
									SELECT idAgents, cAgentName
									FROM dbo._rtblAgents
									GO");
                    if (viewName == "AgentGroupView")
                    targetDb.Run(@" CREATE VIEW[dbo].[AgentGroupView]
									AS
									SELECT idAgentGroups, cGroupName
									FROM dbo._rtblAgentGroups
									GO");
                    if (viewName == "AgentGroupMemberView")
                    targetDb.Run(@" CREATE VIEW[dbo].[AgentGroupMemberView]
									AS
									SELECT iGroupID, iAgentID 
									FROM _rtblAgentGroupMembers
									GO");
                }
            }

            // When EvoflowUseEvoID is not "true", the views read the application's own user and
            // group tables, named from applicationName; for "App" these are _as_App_Group and
            // _as_App_UserGroup. Otherwise the views read the _rtbl agent tables. This runs on
            // every init, so the setting can switch the views either way.
            if (WebConfigHelper.GetAppSetting("EvoflowUseEvoID").ToLower() != "true")
            {
                targetDb.Run(@" ALTER VIEW [dbo].[AgentView]
										AS
										SELECT ID as idAgents, Username cAgentName
										FROM dbo.UM_User
										GO");
                targetDb.Run(string.Format(@" ALTER VIEW [dbo].[AgentGroupView]
										AS
										SELECT ID idAgentGroups, Name cGroupName
										FROM dbo._as_{0}_Group
										GO", applicationName));
                targetDb.Run(string.Format(@" ALTER VIEW [dbo].[AgentGroupMemberView]
										AS
										SELECT GroupId iGroupID, UserId iAgentID 
										FROM _as_{0}_UserGroup
										GO", applicationName));
            }
            else
            {
                targetDb.Run(@" ALTER VIEW [dbo].[AgentView]
										AS
										SELECT idAgents, cAgentName
										FROM dbo._rtblAgents
										GO");
                targetDb.Run(@" ALTER VIEW[dbo].[AgentGroupView]
										AS
										SELECT idAgentGroups, cGroupName
										FROM dbo._rtblAgentGroups
										GO");
                targetDb.Run(@" ALTER VIEW[dbo].[AgentGroupMemberView]
										AS
										SELECT iGroupID, iAgentID 
										FROM _rtblAgentGroupMembers
										GO");
            }

            // The result is exposed through UseDelegates for the session; the DataLookup
            // delegation queries read this table.
            if (DataLookup.DoesTableExist("_as_epo_DeligateAssignment", targetDb))
            {
                message += "Delegation Table found and functional.";
                isDelegateTableAvailable = true;
            }
            else
            {
                message += "Delegation Table not found! Delegation functionality disabled for this session.";
                isDelegateTableAvailable = false;
            }
            Console.WriteLine(message);
            Console.WriteLine("");
        }

        /// <summary>
        /// Returns true when scripting is off or no validator is registered for the status's
        /// workflow. Otherwise it invokes each registered validator with the status and agentID,
        /// and returns false at the first one that returns false.
        /// </summary>
        public static bool ScriptValidateFlow(FlowStatus status, long agentID)
        {
            if (!isScriptEnabled || !workflowOnValidator.ContainsKey((int)status.WorkflowId))
            {
                return true;
            }
            
            foreach (var validator in workflowOnValidator[(int)status.WorkflowId])
            {
                if (!(bool)scriptEngine.Invoke(validator.Assembly, validator.Type, validator.Member, new object[] { status, agentID }))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Preprocesses a script before compilation. It drops every validator this assembly
        /// registered earlier, and returns an empty string for source lacking the CustomFlowRules
        /// namespace or the CustomValidation class. It then turns each ~Validator:id:id~ marker
        /// into a generated member name registered under those workflow ids.
        /// </summary>
        private static string ScriptProcesser(string assembly, string src)
        {
            foreach (var registered in workflowOnValidator.Values)
                registered.RemoveAll(c => c.Assembly == assembly);
            if (!src.Contains("namespace CustomFlowRules"))
            {
                System.Console.ForegroundColor = System.ConsoleColor.Red;
                System.Console.WriteLine("Assembly \"{0}\" Dit not contain namespace \"CustomFlowRules\" !", assembly);
                return "";
            }

            if (!src.Contains("class CustomValidation"))
            {
                System.Console.ForegroundColor = System.ConsoleColor.Red;
                System.Console.WriteLine("Assembly \"{0}\" Dit not contain class \"CustomValidation\" !", assembly);
                return "";
            }

            string methHead = "Validator";
            List<List<int>> workflows = new List<List<int>>();

            Regex regex;
            regex = new Regex(string.Format("~{0}(.*)~", methHead));
            Match match = regex.Match(src);
            // Source with no marker is compiled unchanged; the removal above still clears
            // validators this assembly registered before.
            if (match.Length == 0)
            {
                return src;
            }

            int fi = 0;
            // The first pass collects the workflow ids of each marker in order. For example
            // "~Validator:3:7~" gives args "Validator", "3" and "7", so workflows[0] holds 3 and
            // 7. A non-numeric id is logged and skipped. NextMatch yields an empty match after the
            // last one, which ends the loop.
            while(match.Value.Length > 0)
            {
                string function_name = match.Value.Substring(1, match.Value.Length-2);
                string[] args = function_name.Split(':');

                workflows.Add(new List<int>());
                if (args.Length > 1)
                {
                    for (int ai = 1; ai < args.Length; ai++)
                    {
                        int workflowId;
                        if (int.TryParse(args[ai], out workflowId))
                        {
                            workflows[fi].Add(workflowId);
                        }
                        else
                        {
                            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                            System.Console.WriteLine("Paramaters for command incorrect: \"{0}\".", args[ai]);
                            System.Console.ResetColor();
                        }
                    }
                }
                
                match = match.NextMatch();
                fi++;
            }

            fi = 0;
            // The second pass replaces one marker at a time, always the first remaining, with m0,
            // m1 and so on. The fi-th replaced marker gets member mfi and the ids collected for
            // the fi-th match, so the marker above would become m0 and be registered under
            // workflows 3 and 7.
            while (src.Contains("~"+methHead))
            {
                string memberName = string.Format("m{0}", fi);

                src = regex.Replace(src, memberName, 1);

                var v = new ValidatorContainer { Assembly = assembly, Type = "CustomFlowRules.CustomValidation", Member = memberName };

                for (int wi = 0; wi < workflows[fi].Count; wi++)
                {
                    if (!workflowOnValidator.ContainsKey(workflows[fi][wi]))
                    {
                        workflowOnValidator.Add(workflows[fi][wi], new List<ValidatorContainer>());
                    }
                    workflowOnValidator[workflows[fi][wi]].Add(v);
                }

                fi++;
            }

            return src;
        }

        /// <summary>
        /// Sets the working directory to the application base so the scripts folder resolves under
        /// it, and registers FlowManager's type with the engine through AddReference. It then
        /// attaches ScriptProcesser and starts watching the folder.
        /// </summary>
        private static void initScriptModule()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            string scriptPath = Path.Combine(Environment.CurrentDirectory, "scripts");

            scriptEngine = new ScriptEngine();
            scriptEngine.AddReference(typeof(FlowManager));

            scriptEngine.CustomProcessor = ScriptProcesser;

            // The watcher keeps recompiling scripts from this folder. Validators of a recompiled
            // assembly replace its earlier entries in workflowOnValidator.
            var scriptWatch = new ScriptWatch(scriptEngine, scriptPath, true);
            scriptWatch.FileWatch();
        }
    }
}
