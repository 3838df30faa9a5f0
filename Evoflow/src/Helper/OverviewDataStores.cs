/*
 * Builds the query descriptions behind three workflow overview lists for the signed-in user:
 * history, pending and to-authorize. Each method fills a select with plain columns and correlated
 * subqueries against the incident log. It then joins the workflow, status and member tables and
 * sets a literal WHERE clause that uses the @AuthenticatedUser parameter, so every caller must
 * bind that name. The lists are split by the incident's newest log action: history keeps 4 or 10,
 * while pending and to-authorize leave them out. Each call returns a new options object, and
 * nothing is shared between calls.
 */
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers;
using System;
using System.Linq;

namespace Evoflow.Helper
{
	/// <summary>
	/// Holds only static factories, so a caller that edits a returned object does not affect later
	/// calls.
	/// </summary>
	public class OverviewDataStores
	{
		/// <summary>
		/// History data store incidentlog where the user is in iAgentId column
		/// </summary>
		public static SQLQueryOptions GetHistoryStore()
		{
			SQLQueryOptions query = new SQLQueryOptions();
			query.MultiDatabase = true;

			var select = new SelectQueryOption();
			// Starts from the incident log rather than the flow status, so the user's past actions
			// decide which rows appear.
			select.From = "_rtblIncidentLog ilog";

			// DISTINCT placed before the first column applies to the whole row, so several log
			// entries for the same incident collapse into one row.
			select.Columns.Add("DISTINCT ObjectId");
			select.Columns.Add("CategoryId");
			// The bracketed flowStatus alias comes from the LEFT join below.
			select.Columns.Add("Requester = (select cAgentName from AgentView where idAgents = [flowStatus].RequesterId)");
			// Finds the member row whose workflow and current status match the flow, which gives
			// the position of the current step.
			select.Columns.Add("SequenceNumber = (SELECT iSequenceNo from _btblCMWorkflowMembers where iWorkflowID = WorkflowId and iWorkflowStatusID = StatusId)");
			select.Columns.Add("WorkflowName = wfTable.cName");
			select.Columns.Add("WorkflowDescription = wfTable.cDescription");
			select.Columns.Add("WorkflowId = wfTable.idWorkflow");
			select.Columns.Add("StatusName = statusTable.cStatusCode");
			select.Columns.Add("StatusDescription = statusTable.cDescription");
			// Newest action id for the incident, ordered by action date.
			select.Columns.Add("lastAction = (select top 1 iIncidentActionID from _rtblIncidentLog where iIncidentID = IncidentId order by dActionDate desc)");
			// Description of the action in the log row with the highest id.
			select.Columns.Add("ActionName = (SELECT TOP 1 cPDescription FROM _rtblIncidentAction where idIncidentAction = (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC))");
			// The resolution is converted to VARCHAR(MAX), a type that can take part in the
			// DISTINCT select.
			select.Columns.Add("incidentResolution = (SELECT TOP 1 CONVERT(VARCHAR(MAX), cResolution) FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC)");

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.LEFT,
				TableName = "_as_WF_FlowStatus as flowStatus",
				LeftColumn = "IncidentId",
				RightColumn = "ilog.iIncidentID",
			});

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflow as wfTable",
				LeftColumn = "WorkflowId",
				RightColumn = "idWorkflow",
			});

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflowStatus as statusTable",
				LeftColumn = "StatusID",
				RightColumn = "idWorkflowStatus",
			});

			// The right-hand text carries a second condition, so a member row must match on both
			// status and workflow.
			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflowMembers",
				LeftColumn = "iWorkflowStatusID",
				RightColumn = "StatusID and iWorkflowID = WorkflowId",
			});

			// By default the filter compares against the bound parameter itself.
			string UserID = "@AuthenticatedUser ";
			// ToLower makes the check case-insensitive, and any value other than "true" keeps the
			// direct parameter.
			if (TorviVan.Helpers.WebConfigHelper.GetAppSetting("EvoflowUseEvoID").ToLower() == "true")
			{
				// Maps the bound id to its EvolutionUserId through UM_User before comparing.
				UserID = "(SELECT EvolutionUserId FROM UM_User WHERE ID = @AuthenticatedUser)";
			}

			// Keeps incidents where this user is the agent on a log row and whose newest log
			// action is 4 or 10.
			query.LiteralFilter = $@"WHERE ilog.iAgentID = {UserID}
			AND (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC) IN (4,10)";
			                            
			query.Select = select;
			return query;
		}

		public static SQLQueryOptions GetPendingStore()
		{
			SQLQueryOptions query = new SQLQueryOptions();
			query.MultiDatabase = true;

			var select = new SelectQueryOption();
			// Starts from the flow status, so there is one row per flow and no DISTINCT is needed.
			select.From = "_as_WF_FlowStatus flowStatus";

			select.Columns.Add("ObjectId");
			select.Columns.Add("CategoryId");
			select.Columns.Add("Requester = (select cAgentName from AgentView where idAgents = RequesterId)");
			// Name of the agent set as the new agent on the newest log row. The idAgents != 0 test
			// yields NULL when that id is 0.
			select.Columns.Add("NextAgent = (select cAgentName from AgentView where idAgents = (SELECT TOP 1 iNewAgentID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC) and idAgents != 0)");
			select.Columns.Add("SequenceNumber = (SELECT iSequenceNo from _btblCMWorkflowMembers where iWorkflowID = WorkflowId and iWorkflowStatusID = StatusId)");
			select.Columns.Add("WorkflowName = wfTable.cName");
			select.Columns.Add("WorkflowDescription = wfTable.cDescription");
			select.Columns.Add("WorkflowId = wfTable.idWorkflow");
			select.Columns.Add("StatusName = statusTable.cStatusCode");
			select.Columns.Add("StatusDescription = statusTable.cDescription");
			select.Columns.Add("LastAction = (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC)");
			select.Columns.Add("ActionName = (SELECT TOP 1 cPDescription FROM _rtblIncidentAction where idIncidentAction = (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC))");

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflow as wfTable",
				LeftColumn = "WorkflowId",
				RightColumn = "idWorkflow"
			});

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflowStatus as statusTable",
				LeftColumn = "StatusID",
				RightColumn = "idWorkflowStatus"
			});

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflowMembers",
				LeftColumn = "iWorkflowStatusID",
				RightColumn = "StatusID and iWorkflowID = WorkflowId"
			});

			string UserID = "@AuthenticatedUser ";
			if (TorviVan.Helpers.WebConfigHelper.GetAppSetting("EvoflowUseEvoID").ToLower() == "true")
			{
				UserID = "(SELECT EvolutionUserId FROM UM_User WHERE ID = @AuthenticatedUser)";
			}

			// Keeps flows the user requested whose newest log action is anything but 4 or 10, the
			// complement of the history filter.
			query.LiteralFilter = $@"WHERE [flowStatus].RequesterId = {UserID}
				AND (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC) NOT IN (4, 10)";


			query.Select = select;
			return query;
		}

		/// <summary>
		/// Store for documents that need to be authorized. Create select query with the stats and get count from there.
		/// </summary>
		public static SQLQueryOptions GetToAuthorize()
		{
			// Matches the pending store's columns, but the filter selects by workflow member
			// instead of requester.
			SQLQueryOptions query = new SQLQueryOptions();
			query.MultiDatabase = true;

			var select = new SelectQueryOption();
			select.From = "_as_WF_FlowStatus flowStatus";

			select.Columns.Add("ObjectId");
			select.Columns.Add("CategoryId");
			select.Columns.Add("Requester = (select cAgentName from AgentView where idAgents = RequesterId)");
			select.Columns.Add("NextAgent = (select cAgentName from AgentView where idAgents = (SELECT TOP 1 iNewAgentID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC) and idAgents != 0)");
			select.Columns.Add("SequenceNumber = (SELECT iSequenceNo from _btblCMWorkflowMembers where iWorkflowID = WorkflowId and iWorkflowStatusID = StatusId)");
			select.Columns.Add("WorkflowName = wfTable.cName");
			select.Columns.Add("WorkflowDescription = wfTable.cDescription");
			select.Columns.Add("WorkflowId = wfTable.idWorkflow");
			select.Columns.Add("StatusName = statusTable.cStatusCode");
			select.Columns.Add("StatusDescription = statusTable.cDescription");
			select.Columns.Add("LastAction = (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC)");
			select.Columns.Add("ActionName = (SELECT TOP 1 cPDescription FROM _rtblIncidentAction where idIncidentAction = (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC))");

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflow as wfTable",
				LeftColumn = "WorkflowId",
				RightColumn = "idWorkflow"
			});

			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflowStatus as statusTable",
				LeftColumn = "StatusID",
				RightColumn = "idWorkflowStatus"
			});

			// The membersTable alias is needed because the filter below reads
			// membersTable.iAgentID as a group id.
			select.Joins.Add(new SQLJoinType()
			{
				Join = JoinType.INNER,
				TableName = "_btblCMWorkflowMembers as membersTable",
				LeftColumn = "iWorkflowStatusID",
				RightColumn = "StatusID and iWorkflowID = WorkflowId"
			});

			string UserID = "@AuthenticatedUser ";
			if (TorviVan.Helpers.WebConfigHelper.GetAppSetting("EvoflowUseEvoID").ToLower() == "true")
			{
				UserID = "(SELECT EvolutionUserId FROM UM_User WHERE ID = @AuthenticatedUser)";
			}

			// AND binds tighter than OR, so this reads as (type A and agent is the user) or (type
			// G and the user is in that group), and the whole of it is ANDed with the
			// newest-action test.
			query.LiteralFilter = $@"WHERE (cAgentType = 'A' AND iAgentID = {UserID} 
								OR (cAgentType = 'G' AND {UserID}  in (SELECT iAgentID FROM AgentGroupMemberView WHERE iGroupID = membersTable.iAgentID)))
								AND (SELECT TOP 1 iIncidentActionID FROM _rtblIncidentLog where iIncidentID = flowStatus.incidentId ORDER BY idIncidentLog DESC) NOT IN(4, 10)";

			query.Select = select;
			return query;
		}
	}
}
