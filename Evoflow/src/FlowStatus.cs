/*
 * Tracks one object's progress through an approval workflow and stores it as a row in the
 * flow-status table. Each approval, rejection or reopening is also posted as an incident whose log
 * keeps the action history. A status is built from a workflow at step 0 and then stored with
 * SaveToDatabase, or it is loaded by object and category, which rebuilds the workflow, the step
 * and CurrentStep from the stored StatusId. NextStep, Reject and Reopen first check the caller
 * against GetNextUser, directly or through a delegator, before they change anything. Each of these
 * transitions raises a static event and then notifies FlowManager.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.DataAwareObject;
using Lordenix;
using Lordenix.Data.Databases;
using Evoflow.Models;
using System.Data;
using Lordenix.Helpers.Extentions;
using Lordenix.Data;
using Lordenix.Security.UserManagement;
using TorviVan.Helpers;
using Lordenix.Helpers;

namespace Evoflow
{
	/// <summary>
	/// Maps the class to the flow-status table that Save and Load use; the settable properties
	/// below are the row's columns.
	/// </summary>
	[TableName("_as_WF_FlowStatus")]
	public class FlowStatus : DataAwareObject
	{
		/// <summary>
		/// Key of the workflow definition; the Workflow property is built from it on first use.
		/// </summary>
		public long WorkflowId { get; set; }
		/// <summary>
		/// Zero-based sequence number of the step awaiting approval. NextStep increments it and
		/// treats reaching the workflow length as full authorization: with 3 steps, approvals at
		/// steps 0, 1 and 2 leave it at 3.
		/// </summary>
		public int CurrentStep { get; set; }
		/// <summary>
		/// Always added to the approvers GetNextUser returns while the flow is not fully
		/// authorized.
		/// </summary>
		public int RequesterId { get; set; }
		/// <summary>
		/// Incident whose log holds the action history. Each post replaces it with the id returned
		/// by PostQuickNewIncident, and GetRejectionReason and IsObjectBeingApproved read that log
		/// through it.
		/// </summary>
		public int IncidentId { get; set; }
		/// <summary>
		/// ObjectID and CategoryID together identify the object being approved and are the lookup
		/// key for the stored row.
		/// </summary>
		public int ObjectID { get; set; }
		public int CategoryID { get; set; }
		/// <summary>
		/// Id of the current step record (iWorkflowStatusID in the workflow members table);
		/// LoadFromDatabase maps it back to CurrentStep through iSequenceNo.
		/// </summary>
		public long StatusId { get; set; }

		/// <summary>
		/// Conditions for this instance, checked by NextStep after the global ones. initialize and
		/// LoadFromDatabase replace the list with an empty one, so conditions must be added after
		/// those calls.
		/// </summary>
		public List<IFlowCondition> Conditions = new List<IFlowCondition>();

		/// <summary>
		/// Cached instances; initialize and LoadFromDatabase set them directly with the database
		/// they were given.
		/// </summary>
		private Workflow workflow;
		//Current Workflow Step
		private WorkflowStep workflowStep;

		/// <summary>
		/// Built once from WorkflowId without an explicit database and then cached, so changing
		/// WorkflowId afterwards does not rebuild it.
		/// </summary>
		[IgnoreProperty]
        public Workflow Workflow {
			get
			{
				if( workflow == null )
				{
                    workflow = new Workflow(WorkflowId);
                }
				return workflow;
			}
		}
        /// <summary>
        /// Loaded on demand only when CurrentStep is above 0; at step 0 it is whatever initialize
        /// or LoadFromDatabase stored in the field.
        /// </summary>
        [IgnoreProperty]
        public WorkflowStep WorkflowStep
        {
            get
            {
                if( workflowStep == null && Workflow != null && CurrentStep > 0 )
                {
                    workflowStep = Workflow.GetStep(CurrentStep);
                }
                return workflowStep;
            }
        }

		/// <summary>
		/// Will indicate if all workflow steps have been approved. 
		/// If the value is false it can still indicate if an object has an attached workflow
		/// </summary>
		/// <returns></returns>
		public bool IsFullyAuthorized(IDatabaseObject db = null)
		{
			// Without both keys the query cannot match a row, so the flow is reported as not
			// authorized.
			if (ObjectID < 1 || CategoryID < 1) return false;

			// Takes the action of the most recent log entry, by action date, across all status
			// rows for this object; {0} and {1} are filled with ObjectID and CategoryID below.
			string qry = @"select top 1 iIncidentActionID  from _as_WF_FlowStatus  
								left join _rtblIncidentLog on iIncidentID = IncidentId
								where ObjectId = {0} and CategoryId = {1}
								order by dActionDate desc
								";
			// With no database given this uses the core fetcher's database, whereas IsRejected
			// falls back to FlowManager.Database.
			var database = db == null ? ModelCoreProviderHelper.CoreFetcher().Database : db;

            try
			{
				qry = String.Format(qry, ObjectID, CategoryID);
				// Any exception from the query or the int conversion makes the method return
				// false.
				var resultID = database.RunScalar<int>(qry);
                return resultID == (int)eAction.Close;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Runs the same latest-action query as IsFullyAuthorized and reports whether that action
		/// is Reject; it returns false on missing keys or on any exception.
		/// </summary>
		public bool IsRejected(IDatabaseObject db = null)
		{
			if (ObjectID < 1 || CategoryID < 1) return false;

			string qry = @"select top 1 iIncidentActionID  from _as_WF_FlowStatus 
								left join _rtblIncidentLog on iIncidentID = IncidentId
								where ObjectId = {0} and CategoryId = {1}
								order by dActionDate desc
								";
			var database = db == null ? FlowManager.Database : db;

			try
			{
				qry = String.Format(qry, ObjectID, CategoryID);
                var resultID = database.RunScalar<int>(qry);
				return resultID == (int)eAction.Reject;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Static, so subscribers receive these events from every FlowStatus instance; the On
		/// methods raise them before they notify FlowManager.
		/// </summary>
		public static event EventHandler NextStepEvent;
		public static event EventHandler FullyAuthorizedEvent;
		public static event EventHandler StartFlowEvent;
		public static event EventHandler RejectEvent;
		public static event EventHandler ReopenedEvent;

		/// <summary>
		/// When the object is not in the middle of an approval, or the user is a super admin, and
		/// it is not yet fully authorized, the user may authorize without an approver check. For
		/// example, an object with no status row passes here. Otherwise the user's id must be among
		/// GetNextUser's approvers.
		/// </summary>
		public bool CanAuthorize(IUser user)
		{
			if (!IsObjectBeingApproved(ObjectID, CategoryID) || user.IsSuperAdmin)
			{

                if (!IsFullyAuthorized())
                {
                    return true;
                }
                
            }

			//current userid
			int userID = (int)FlowManagement.GetUserID(user);
		    return (GetNextUser(userID, ModelCoreProviderHelper.CoreFetcher().Database, false).Contains(userID));
		}

		/// <summary>
		/// Get the most recent rejection reason
		/// <returns>If not found returns an empty string</returns>
		/// </summary>
		public string GetRejectionReason()
		{
			// Reads the resolution text of the newest log entry of IncidentId, ordered by
			// idIncidentLog, whatever that entry's action is; COALESCE turns no entry into an
			// empty string.
			var mostRecentData = core.Database.RunScalar<string>(@"SELECT COALESCE((SELECT TOP 1 CONVERT(VARCHAR(MAX), cResolution) FROM _rtblIncidentLog where iIncidentID = @flowStatusId ORDER BY idIncidentLog DESC), '')", new Dictionary<string, object> { { "@flowStatusId", IncidentId } });

			return mostRecentData;
		}

		/// <summary>
		/// Requires a stored status row for this workflow, object and category. Super admins may
		/// then always reject; other users must be among GetNextUser's approvers.
		/// </summary>
		public bool CanReject(IUser user)
		{
			if (IsWorkflowStarted((int)WorkflowId, ObjectID, CategoryID))
			{
                if (user.IsSuperAdmin)
                {
					IsFullyAuthorized();
                    return true;
                }
                else
                {
                    int userID = (int)FlowManagement.GetUserID(user);
                    return GetNextUser(userID, ModelCoreProviderHelper.CoreFetcher().Database, false).Contains(userID);
                }
            }

            return false;
		}
        
		/// <summary>
		/// Binds the object to the core returned by the core fetcher; no row is loaded.
		/// </summary>
		public FlowStatus() : base(ModelCoreProviderHelper.CoreFetcher())
        {

        }

        /// <summary>
        /// Binds the object to the given core; no row is loaded.
        /// </summary>
        public FlowStatus(LordenixCore core) : base(core)
        {

        }

		/// <summary>
		/// Returns every status row in the category whose latest log action, by idIncidentLog, is
		/// neither 4 nor 10. A row without log entries gets NULL from the subquery, and NULL NOT IN
		/// (...) is not true in SQL, so such rows are left out.
		/// </summary>
		public IEnumerable<FlowStatus> GetPendingWorkflowStatusses(int workflowCategory, IDatabaseObject db = null)
		{
			string qry = @"SELECT * FROM dbo._as_WF_FlowStatus flowStatus WHERE 
				categoryID = @wfCategoryId
				AND (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC) NOT IN(4, 10)";

			var parameters = new Dictionary<string, object>
			{
				{ "@wfCategoryId", workflowCategory }
			};

			var database = db == null ? FlowManager.Database : db;
			return database.FillTable(qry, parameters).ToEnumerable<FlowStatus>();
		}

		/// <summary>
		/// Starts a fresh status at step 0 of the workflow with this id; nothing is stored until
		/// SaveToDatabase.
		/// </summary>
		public FlowStatus(int wfid, IDatabaseObject db = null) : base(ModelCoreProviderHelper.CoreFetcher())
		{
			var database = db == null ? FlowManager.Database : db;
			initialize(new Workflow(wfid, database));
		}

		/// <summary>
		/// Same as the id-based constructor, but with a workflow that is already loaded.
		/// </summary>
		public FlowStatus(Workflow flow, IDatabaseObject db = null) : base(ModelCoreProviderHelper.CoreFetcher())
		{
			var database = db == null ? FlowManager.Database : db;
			initialize(flow, database);
		}

		/// <summary>
		/// Loads the newest stored status for the object; if none exists, the properties keep their
		/// defaults.
		/// </summary>
		public FlowStatus(int objectId, int categoryId, IDatabaseObject db = null) : base(ModelCoreProviderHelper.CoreFetcher())
		{
			var database = db == null ? FlowManager.Database : db;
			LoadFromDatabase(objectId, categoryId, database);
		}
        /// <summary>
        /// Get the name for the userId (agent)
        /// <param name="userID"></param>
        /// <returns>If no name is found, an empty string will be returned</returns>
        /// </summary>
        public string GetAgentName(int userID, IDatabaseObject db = null)
        {
            // COALESCE makes the query return an empty string when no agent has this id; the name
            // is used in incident texts.
            var database = db == null ? FlowManager.Database : db;
            var parameters = new Dictionary<string, object>();
            parameters.Add("@userID", userID);

            var query = @"SELECT COALESCE((Select cAgentName FROM AgentView WHERE idAgents = @userID), '')";

            return database.RunScalar<string>(query, parameters);
        }

		/// <summary>
		/// Indicates if the provided object has a workflow that isn't completed yet
		/// </summary>
		/// <returns></returns>
		public static bool IsObjectBeingApproved(int objectId, int categoryId, IDatabaseObject db = null)
		{
			// Returns true only when exactly one status row exists for the object, its StatusId is
			// a member step of its workflow, and the latest action of its incident is neither
			// Reject nor Close. Zero or several rows give false.
			var database = db == null ? ModelCoreProviderHelper.CoreFetcher().Database : db;

			var parameters = new Dictionary<string, object>();
			parameters.Add("@objId", objectId);
			parameters.Add("@objCatId", categoryId);

			//If the object doesn't have a workflow then never consider it in the process of being approved
			var result = database.FillTable("SELECT * FROM _as_WF_FlowStatus WHERE ObjectId = @objId AND CategoryId = @objCatId", parameters);
			if (result.Rows.Count == 1)
			{
				// The parameter dictionary is reused, so the member query also receives the object
				// keys alongside these two.
				parameters.Add("@workflowId", result.Rows[0]["WorkflowId"]);
				parameters.Add("@statusId", result.Rows[0]["StatusId"]);

				var stepResult = database.FillTable("select iSequenceNo from _btblCMWorkflowMembers where iWorkflowID = @workflowId and iWorkflowStatusID = @statusId", parameters);
				if( stepResult.Rows.Count > 0 )
				{
					// Picks the newest entry by idIncidentLog, while IsFullyAuthorized and
					// IsRejected order by action date.
					var incidentResult = database.FillTable("SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog WHERE iIncidentID = @incidentId ORDER BY idIncidentLog DESC",
						new Dictionary<string, object> { { "@incidentId", result.Rows[0]["IncidentId"] } });
					if (incidentResult.Rows.Count > 0)
					{
						// The cast expects the action column to come back as an int.
						if (((int)incidentResult.Rows[0][0]) != (int)eAction.Reject && ((int)incidentResult.Rows[0][0]) != (int)eAction.Close)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		//Used when start a workflow, variables set here represent their initial values
		private void initialize(Workflow flow, IDatabaseObject db = null)
		{
			// Sets the starting state: step 0, the given workflow cached, and StatusId taken from
			// its first step.
			var database = db == null ? FlowManager.Database : db;

			WorkflowId = flow.Id;
			//We don't call the CurrentStep method here because an incident should be logged
			CurrentStep = 0;
			workflow = flow;
			workflowStep = flow.GetStep(0, database);
			//Add a try catch to catch if the workflow has at least one step. 
			try
			{
				// When the workflow has no step 0, the lookup gives no step, and the failing
				// access is rethrown with a message about zero steps.
				StatusId = workflowStep.Id;
			}
			catch
			{
                throw new NullReferenceException("Workflow has a length of 0 steps");
            }
			
			Conditions = new List<IFlowCondition>();
		}

		/// <summary>
		/// Returns true if the user is the expected approver based on the workflow. An error message is set if the workflow has no steps
		/// </summary>
		/// <param name="errorMsg"></param>
		/// <param name="userID"></param>
		/// <returns></returns>
		public bool NextStep(out string errorMsg, int userID, IDatabaseObject db = null)
		{
			// Checks run in this order: step count, closed or rejected state, approver or
			// delegate, global conditions, this status's own conditions, then the script. State
			// only advances after all of them pass. Apart from the zero-step case, a failure
			// returns false with errorMsg left empty.
			var database = db == null ? FlowManager.Database : db;
			errorMsg = "";

            int stepCount = Workflow.GetLength(database);
            
            if (stepCount == 0)
            {
                errorMsg = "Workflow has a length of 0 steps";
                return false;
            }
           
			// A closed or rejected flow accepts no approvals; a rejected one must be reopened
			// first.
			if(IsFullyAuthorized( database ) || IsRejected( database ))
			{
				return false;
			}

            // The approver list also contains the requester and super admins, so they pass this
            // check as well.
            IEnumerable<int> nextUser = GetNextUser(userID, database, false);
            //Is the userId the same as the current user expected to approve the workflow step?
            if (!nextUser.Contains(userID))
            {
                var isDelegated = false;
                // With delegates on, the caller passes when any user who delegated to them is an
                // approver.
                if (FlowManager.UseDelegates)
                {
                    var delegators = DataLookup.GetDeligators(userID, database);
                    foreach (var delegator in delegators)
                    {
                        if (nextUser.Contains(delegator))
                        {
                            isDelegated = true;
                            break;
                        }
                    }
                }
                if (!isDelegated)
                {
                    return false;
                }
            }
            //Validate data driven decisions based on global flow conditions first and object specific conditions later on
            foreach (IFlowCondition condition in FlowManager.GlobalConditions)
            {
                // The first failing condition stops the approval before any state changes.
                if (!condition.Validate(this))
                {
                    return false;
                }
            }
            //Validate data driven decisions based on specific flow conditions
            foreach (IFlowCondition condition in Conditions)
            {
                if (!condition.Validate(this))
                {
                    return false;
                }
            }
            //Optional script for approval check
            if (FlowManager.ScriptValidateFlow(this, userID))
            {
                Console.ForegroundColor = ConsoleColor.DarkGreen;
                Console.WriteLine("Script validation passed for workflow: {0}", WorkflowId);
                Console.ResetColor();
            }
            else
            {
                Console.ForegroundColor = ConsoleColor.DarkRed;
                Console.WriteLine("Script validation failed for workflow: {0}", WorkflowId);
                Console.ResetColor();
                return false;
            }
           
            // The step is incremented before the comparison: with 3 steps and CurrentStep 2 it
            // becomes 3 and takes the final branch. NextStep does not save the row, and StatusId
            // is copied from workflowStep only in SaveToDatabase, so ResaveToDatabase is what
            // stores the new step.
            CurrentStep++;
			if(CurrentStep == stepCount)
			{
				//Final authorization
			    string result = GetAgentName(userID, database) + " fully authorized the workflow at " + DateTime.Now;
				// Events fire before the incident is posted, so handlers still see the previous
				// IncidentId.
				OnNextStep(new WorkflowNextStepEventArgs(userID, CategoryID, ObjectID, result));
				OnFullyAuthorized( new EventArgs() );
				//Save to database 
				IncidentId = IncidentManager.PostQuickNewIncident(this, userID, CategoryID + ":" + ObjectID, workflow.Name, result, eAction.Close, IncidentStatus.Completed, database);
			}
			else
			{
				//Move to the next workflowstep
				string result = GetAgentName(userID, database) + " approved the workflowstep at " + DateTime.Now;
				// Loads the step for the new sequence number so a later save stores its id as
				// StatusId.
				workflowStep = workflow.GetStep(CurrentStep, database);
				OnNextStep(new WorkflowNextStepEventArgs(userID, CategoryID, ObjectID, result));
                //Save to database 
                IncidentId = IncidentManager.PostQuickNewIncident(this, userID, CategoryID + ":" + ObjectID, workflow.Name, result, eAction.Approve, IncidentStatus.InProgress, database);
			}

			return true;
		}

		/// <summary>
		/// When a UM_User table exists, returns the ids of users with UserTypeId 1. The setting
		/// EvoflowUseEvoID equal to true, in any case, selects the EvolutionUserId column, and any
		/// other value selects ID. Without the table the result is empty. db is used directly, so
		/// callers pass a resolved database.
		/// </summary>
		private IEnumerable<int> GetSuperAdminUserIds(IDatabaseObject db = null)
		{
            if (db.CheckIfTableExists("UM_User"))
            {
                string idType = WebConfigHelper.GetAppSetting("EvoflowUseEvoID").ToLower() == "true" ? "EvolutionUserId" : "ID";

                return db.FillTable($"SELECT {idType} FROM UM_User WHERE UserTypeId = 1").AsEnumerable().Select(r => r.FieldOrDefault<int>(idType));
            }
            else
            {
                return Enumerable.Empty<int>();
            }
		}

		/// <summary>
		/// Return the user id's that can approve the next step in the current workflow based on a given userId. In some cases it will be more than one
		/// </summary>
		public IEnumerable<int> GetNextUser(int CurrentUserID = 0, IDatabaseObject db = null, bool includeRequester = false)
		{
			// After full authorization, only super admins are returned. Otherwise the current
			// step's member rows decide who may act, and the requester and super admins are
			// appended.
			var database = db == null ? FlowManager.Database : db;
			List<int> approverIds = new List<int>();

			if (IsFullyAuthorized(db))
			{
				return GetSuperAdminUserIds(database);
			}
			else
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>
				{
					{ "@workflowID", WorkflowId },
					{ "@workflowStepID", Workflow.GetStep(CurrentStep, database).Id  }
				};

				int userGroupId = 0;

				// Only the first row's agent type is read: "a" takes the agent ids of every row,
				// "g" takes the first row's id as a group, and anything else throws. With no
				// member rows, only the requester and super admins remain.
				DataTable look_up_table = database.FillTable("SELECT cAgentType, iAgentID FROM _btblCMWorkFlowMembers WHERE iWorkFlowID = @workflowID AND iWorkFlowStatusID = @workflowStepID;", parameters);
				if (look_up_table.Rows.Count > 0)
				{
					var agentType = look_up_table.Rows[0].FieldOrDefault<string>("cAgentType").ToLower();
					if( agentType == "a" )
					{
						approverIds.AddRange(look_up_table.AsEnumerable().Select(dr => dr.Field<int>("iAgentID")));
					}
					else if( agentType == "g" )
					{
						userGroupId = look_up_table.Rows[0].FieldOrDefault<int>("iAgentID");
					}
					else
					{
						throw new EvoFlowException("The agent type of the workflow step is not set to group or agent.") { WorkflowId = WorkflowId, WorkflowStep = WorkflowStep };
					}
				}

				//Select group or users if a group was set
				if (FlowManager.AllowGroupApproval && userGroupId > 0)
				{
				    Dictionary<string, object> groupParameters = new Dictionary<string, object>
					{
						{ "@GroupID", userGroupId }
					};

					look_up_table = database.FillTable("SELECT CAST(iAgentID as INT) iAgentID FROM AgentGroupMemberView where iGroupID = @GroupID AND iAgentID IS NOT NULL", groupParameters);
					approverIds.AddRange(look_up_table.AsEnumerable().Select(dr => dr.Field<int>("iAgentID")));
				}
				//Otherwise Workflow step consists of one user. Force user id
				else if( userGroupId > 0 )
				{
					Dictionary<String, object> groupParameters = new Dictionary<string, object>
					{
						{ "@UG", userGroupId },
						{ "@AI", CurrentUserID }
					};
					// The outer COALESCE turns a NULL from the first branch, such as an empty
					// group with @AI = 0, into 0.
					const String sendQueryMultipleApproval = @"SELECT AgentID = COALESCE(CASE
				   -- No current user given so take the first user of the group
				   WHEN @AI = 0 THEN 
						(SELECT top 1 iAgentID FROM AgentGroupMemberView where iGroupID = @UG)
				   -- User found in group, give the user priority
				   WHEN EXISTS(SELECT * FROM AgentGroupMemberView WHERE iAgentID = @AI and iGroupID = @UG) THEN 
						@AI
				   ELSE -- User not found in group, select the first user
						COALESCE((SELECT top 1 iAgentID FROM AgentGroupMemberView where iGroupID = @UG),0) 
					END, 0)";
					look_up_table = database.FillTable(sendQueryMultipleApproval, groupParameters);
					approverIds.AddRange(look_up_table.AsEnumerable().Select(dr => dr.Field<int>("AgentID")));
				}

				//Also let the requester be able to approve it
                approverIds.Add(RequesterId);


                //Let the super admin be able to approve it as well
                approverIds.AddRange(GetSuperAdminUserIds(database));
			}

			return approverIds;
		}

		/// <summary>
		/// Raised by NextStep for every approval, including the final one.
		/// </summary>
		protected virtual void OnNextStep(WorkflowNextStepEventArgs e)
		{
			NextStepEvent?.Invoke(this, e);
			FlowManager.OnStatusStepAuthorized(this);
		}

		/// <summary>
		/// Raised only by NextStep's final branch, after OnNextStep.
		/// </summary>
		protected virtual void OnFullyAuthorized(EventArgs e)
		{
			FullyAuthorizedEvent?.Invoke(this, e);

			FlowManager.OnStatusFullyAuthorized( this );
		}

		/// <summary>
		/// Public, so the code that starts a flow can raise it.
		/// </summary>
		public virtual void OnStartFlow(EventArgs e)
		{
			StartFlowEvent?.Invoke(this, e);

			FlowManager.OnStatusFlowStarted(this);
		}

		/// <summary>
		/// Raised by Reject after the rejection incident is posted.
		/// </summary>
		protected virtual void OnReject(WorkflowRejectedEventArgs e)
		{
			RejectEvent?.Invoke(this, e);

			FlowManager.OnStatusFullyRejected( this );
		}

		/// <summary>
		/// Raised by Reopen before the reopen incident is posted.
		/// </summary>
		protected virtual void OnReopened(EventArgs e)
		{
			ReopenedEvent?.Invoke(this, e);

			FlowManager.OnStatusReopened(this);
		}

		/// <summary>
		/// True when any row exists for the workflow, object and category, whatever its approval
		/// state.
		/// </summary>
		public bool IsWorkflowStarted(int workflowId, int objectId, int categoryId, IDatabaseObject db = null)
		{
			var database = db == null ? FlowManager.Database : db;

			var parameters = new Dictionary<string, object>();
			parameters.Add("@objId", objectId);
			parameters.Add("@objCatId", categoryId);
			parameters.Add("@workflowId", workflowId);
			return database.RunScalar<int>("SELECT COUNT(*) FROM _as_WF_FlowStatus WHERE WorkflowId = @workflowId AND ObjectId = @objId AND CategoryId = @objCatId", parameters) > 0;
		}

		/// <summary>
		/// Returns true only when no status row exists for the object and category.
		/// </summary>
		private bool checkDb(int objectId, int categoryId, IDatabaseObject db = null)
		{
			var database = db == null ? FlowManager.Database : db;

			var parameters = new Dictionary<string, object>();
			parameters.Add("@objId", objectId);
			parameters.Add("@objCatId", categoryId);
			if (database.RunScalar<int>("SELECT COUNT(*) FROM _as_WF_FlowStatus WHERE ObjectId = @objId AND CategoryId = @objCatId", parameters) != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Stores the current keys again, for example after NextStep has changed the step.
		/// </summary>
		public void ResaveToDatabase(int currentAgent, IDatabaseObject db = null)
		{
			var database = db == null ? FlowManager.Database : db;

			SaveToDatabase(ObjectID, CategoryID, RequesterId, currentAgent, database);
		}

		/// <summary>
		/// workflowStep must already be set by initialize, LoadFromDatabase or NextStep. A start
		/// incident with action Assign is posted only while IncidentId is 0: a status from the
		/// workflow constructors logs it on its first save, and later saves do not.
		/// </summary>
		public void SaveToDatabase(int objectId, int categoryId, int requesterId, int currentAgent, IDatabaseObject db = null)
		{
			var database = db == null ? FlowManager.Database : db;

			ObjectID = objectId;
			CategoryID = categoryId;
			RequesterId = requesterId;
			//It could be that Step code was left out.
			StatusId = workflowStep.Id;

			if (IncidentId == 0)
			{
				IncidentId = IncidentManager.PostQuickNewIncident(this, currentAgent, categoryId + ":" + objectId, workflow.Name, GetAgentName(currentAgent, database) + " started the workflow at " + DateTime.Now, eAction.Assign, IncidentStatus.InProgress, database);
			}

			//Add to database
			Save();
		}

		/// <summary>
		/// Takes the row with the highest ID for the object, then rebuilds the workflow and step
		/// from the stored ids. If no row exists, only Conditions is reset.
		/// </summary>
		public void LoadFromDatabase(int objectId, int categoryId, IDatabaseObject db = null)
		{
			var database = db == null ? FlowManager.Database : db;

			Conditions = new List<IFlowCondition>();

			var parameters = new Dictionary<string, object>();
			parameters.Add("@objId", objectId);
			parameters.Add("@objCatId", categoryId);

			var result = database.FillTable("SELECT TOP 1 ID FROM _as_WF_FlowStatus WHERE ObjectId = @objId AND CategoryId = @objCatId  ORDER BY ID DESC", parameters);
			if (result.Rows.Count > 0)
			{
				// Load fills the properties from the row with this ID.
				Load(long.Parse(result.Rows[0]["ID"].ToString()));
				workflow = new Workflow(WorkflowId, database);
				workflowStep = new WorkflowStep(StatusId, database);

				//Get current step in which we are located
				parameters.Add("@workflowId", workflow.Id);
				parameters.Add("@statusId", StatusId);
				// The step record's sequence number becomes CurrentStep, the inverse of the lookup
				// in Reject.
				CurrentStep = database.RunScalar<int>("select iSequenceNo from _btblCMWorkflowMembers where iWorkflowID = @workflowId and iWorkflowStatusID = @statusId", parameters);
			}
		}

		/// <summary>
		/// Uses the same approver and delegate check as NextStep and acts only on a flow that is
		/// neither closed nor rejected. With stepsBack above 0 the flow moves back: CurrentStep 3
		/// with stepsBack 2 goes to step 1. If the target would be below 0, the step stays
		/// unchanged but the rejection still happens.
		/// </summary>
		public bool Reject(int userID, string reason = "", int stepsBack = -1, IDatabaseObject db = null)
		{
			var database = db == null ? FlowManager.Database : db;
            IEnumerable<int> nextUser = GetNextUser(userID, database, false);
			if(!nextUser.Contains(userID))
			{
				var isDelegated = false;
				if(FlowManager.UseDelegates)
				{
					var delegators = DataLookup.GetDeligators(userID, database);

					foreach(var delegator in delegators)
					{
						if( nextUser.Contains(delegator) )
						{
							isDelegated = true;
							break;
						}
					}
				}
				if( !isDelegated )
				{
					return false;
				}
			}

			if(!IsFullyAuthorized(database) && !IsRejected(database))
			{
				var reasonText = String.IsNullOrEmpty(reason) ? "" : " Reason: " + reason;
				var stepText = "";
				if( stepsBack > 0 )
				{
					var nr = CurrentStep - stepsBack;
                    if(nr >= 0)
                    {
                        var code = workflow.GetStep(nr, database).Code;
                        stepText = "to step " + code + " ";
                        CurrentStep = nr;

                        var memberParameters = new Dictionary<string, object> {
                            { "@workflowId", workflow.Id },
                            { "@sequenceNr", nr }
                        };
                        var query = "select iWorkflowStatusID from _btblCMWorkflowMembers where iWorkflowID = @workflowId and iSequenceNo = @sequenceNr";
                        // Looks up the step record for the new sequence number and saves the row
                        // at once, so the moved-back step is stored before the incident is posted.
                        this.StatusId = Int32.Parse(ModelCoreProviderHelper.CoreFetcher().Database.FillTable(query, memberParameters).Rows[0][0].ToString());
                        this.Save();
                    }
				}
				
				var result = GetAgentName(userID) + " rejected the workflow " + stepText + "at " + DateTime.Now + "because: " + reasonText;
				// Posting with action Reject makes it the latest action, so IsRejected becomes
				// true and NextStep refuses further approvals.
				IncidentId = IncidentManager.PostQuickNewIncident(this, userID, CategoryID + ":" + ObjectID, workflow.Name, result, eAction.Reject, IncidentStatus.Completed , database);
				OnReject( new WorkflowRejectedEventArgs(userID, this.CategoryID, this.ObjectID, result ) );

				return true;
			}

			return false;
		}

		public bool Reopen(int userID, IDatabaseObject db = null)
		{
			var database = db == null ? FlowManager.Database : db;

            // The third argument asks for the requester to be included among the approvers.
            IEnumerable<int> nextUser = GetNextUser( userID, database, true );

			if (!nextUser.Contains(userID))
			{
				var isDelegated = false;
				if (FlowManager.UseDelegates)
				{
					var delegators = DataLookup.GetDeligators(userID, database);

					foreach (var delegator in delegators)
					{
						if (nextUser.Contains(delegator))
						{
							isDelegated = true;
							break;
						}
					}
				}
				if (!isDelegated)
				{
					return false;
				}
			}

			// Only a rejected flow that is not closed can be reopened. The Reopen action posted
			// here becomes the latest one, so IsRejected turns false and NextStep continues from
			// the current step.
			if (!IsFullyAuthorized(database) && IsRejected(database))
			{
                OnReopened(new EventArgs());
				IncidentId = IncidentManager.PostQuickNewIncident(this, userID, CategoryID + ":" + ObjectID, workflow.Name, GetAgentName(userID) + " reopened the workflow at " + DateTime.Now, eAction.Reopen, IncidentStatus.InProgress, database);
				
                return true;
			}
			return false;
		}

		public bool CanReopen(IDatabaseObject db = null, IUser user = null)
		{
			// Without a user the id stays 0, and the method returns false.
			int userID = user != null ? (int)FlowManagement.GetUserID(user) : 0;
			var database = db == null ? FlowManager.Database : db;
			var ans = false;

			if (!IsFullyAuthorized(database) && IsRejected(database) && userID != 0 )
			{ 
				// GetNextUser resolves a null db itself, so passing db unchanged here is fine.
				ans = GetNextUser(userID, db, true).Contains(userID);
			}

			return ans;
		}
	}
}
