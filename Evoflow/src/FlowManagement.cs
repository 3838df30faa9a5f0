/*
 * Administers workflow definitions in the database: it lists workflows, agents and flow statuses,
 * creates a workflow, fills it with numbered steps and assigns an agent or group to a step.
 * Callers can pass the id returned by CreateWorkflow to CreateStepsForWF. That method inserts
 * status rows, then inserts member rows that link those statuses to the workflow in sequence.
 * Every method falls back to FlowManager.Database when no db is passed.
 */
using Lordenix;
using Lordenix.Data.Databases;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Evoflow
{
    public class FlowManagement
    {
        /// <summary>
        /// Returns an empty DataTable rather than failing when neither database is available;
        /// GetAgents and GetFlowStatuses follow the same rule.
        /// </summary>
        public static DataTable GetWorkflows(IDatabaseObject db = null)
        {
            if (FlowManager.Database == null && db == null)
                return new DataTable();

            var targetDb = db == null ? FlowManager.Database : db;
            return targetDb.FillTable("select idWorkflow as ID, cName as Name from _btblCMWorkflow");
        }

        /// <summary>
        /// The EvoflowUseEvoID setting, compared case-insensitively with "true", decides which user
        /// id is returned. FlowManager.init reads the same setting to decide which tables AgentView
        /// reads.
        /// </summary>
        public static long GetUserID(Lordenix.Security.UserManagement.IUser AuthenticatedUser)
        {
            if (TorviVan.Helpers.WebConfigHelper.GetAppSetting("EvoflowUseEvoID").ToLower() == "true")
                return AuthenticatedUser.EvolutionUserId;
            else
                return AuthenticatedUser.ID;
        }

        /// <summary>
        /// AgentView is defined by FlowManager.init, over either UM_User or _rtblAgents depending
        /// on EvoflowUseEvoID.
        /// </summary>
        public static DataTable GetAgents(IDatabaseObject db = null)
        {
            if (FlowManager.Database == null && db == null)
                return new DataTable();

            var targetDb = db == null ? FlowManager.Database : db;
            return targetDb.FillTable("SELECT * FROM AgentView");
        }

        public static DataTable GetFlowStatuses(IDatabaseObject db = null)
        {
            if (FlowManager.Database == null && db == null)
                return new DataTable();

            var targetDb = db == null ? FlowManager.Database : db;
            return targetDb.FillTable("SELECT * FROM _as_WF_FlowStatus");
        }

        /// <summary>
        /// Returns -1 on missing input. Otherwise returns the id of the inserted workflow.
        /// </summary>
        public static int CreateWorkflow(string name, string description, IDatabaseObject db = null)
        {
            if (FlowManager.Database == null || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(description))
                return -1;

            var targetDb = db == null ? FlowManager.Database : db;

            var parmList = new Dictionary<string, object>();
            parmList.Add("@name", name);
            parmList.Add("@description", description);
            // The insert and the id read both use targetDb.
            return targetDb.RunScalar<int>(@"INSERT INTO _btblCMWorkflow 
            (cName,cDescription,bPOWorkflow,_btblCMWorkflow_iBranchID)
            VALUES (@name, @description, 1, 0);
            SELECT CAST(SCOPE_IDENTITY() AS int)", parmList);
        }

        /// <summary>
        /// Returns false without touching the database when no database is available, code or
        /// description is empty, or numOfSteps is not positive. Otherwise it returns true after
        /// both inserts.
        /// </summary>
        public static bool CreateStepsForWF(int workflowID, string code, string description, int numOfSteps, IDatabaseObject db = null)
        {
            if ((FlowManager.Database == null && db == null) || (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(description) || numOfSteps <= 0))
                return false;

            var targetDb = db == null ? FlowManager.Database : db;

            var parmList = new Dictionary<string, object>();
            parmList.Add("@code", code);
            parmList.Add("@description", description);

            string insertValues = "";
            string sequentialValues = "";
            // Builds one VALUES tuple per step, each with its own parameters. For code "ST",
            // description "Check" and 3 steps it adds @code1 "ST01" with @description1 "Check 1",
            // through @code3 "ST03" with "Check 3".
            for (int i = 1; i < (numOfSteps + 1); i++)
            {
                parmList.Add("@code" + i, code + i.ToString("00"));
                parmList.Add("@description" + i, description + " " + i);
                insertValues += string.Format("(@code{0}, @description{0}, 0),", i);
            }
            // Drops the trailing comma left by the loop.
            if (insertValues.Length > 0)
                insertValues = insertValues.Substring(0, insertValues.Length - 1);

            string insertSql = @"DECLARE @inserted TABLE (idWorkflowStatus int);
            INSERT INTO _btblCMWorkflowStatus 
            (cStatusCode,cDescription,_btblCMWorkflowStatus_iBranchID)
            OUTPUT INSERTED.idWorkflowStatus INTO @inserted
            VALUES ";

            // Reads back the ids of the rows this insert added, in ascending id order. This read uses targetDb.
            var dt = targetDb.FillTable(insertSql + insertValues + "; SELECT idWorkflowStatus FROM @inserted ORDER BY idWorkflowStatus", parmList);

            // Row i of the ascending ids becomes sequence number i, so steps are numbered 0 to
            // numOfSteps-1 in insertion order. Each member starts with agent 0 and type 'A' until
            // SetWFStepAgent assigns one.
            for (int i = 0; i < numOfSteps; i++)
            {
                int iWorkflowStatusID = int.Parse(dt.Rows[i]["idWorkflowStatus"].ToString());
                sequentialValues += string.Format("({0}, 0, 'A', {1}, {2}),", workflowID, iWorkflowStatusID, i);
            }
            if (sequentialValues.Length > 0)
                sequentialValues = sequentialValues.Substring(0, sequentialValues.Length - 1);

            insertSql = @"INSERT INTO _btblCMWorkflowMembers 
            (iWorkflowID, iAgentID, cAgentType,iWorkflowStatusID, iSequenceNo)
            VALUES ";
            targetDb.Run(insertSql + sequentialValues);
            return true;
        }

        /// <summary>
        /// Does nothing unless exactly one member row has wfMemberId. Otherwise it sets the agent
        /// id and the agent type, 'G' for a group and 'A' for a single agent.
        /// </summary>
        public static void SetWFStepAgent(int wfMemberId, bool isGroup, int agentId, IDatabaseObject db = null)
        {
            var targetDb = db == null ? FlowManager.Database : db;
            if (targetDb.RunScalar<int>("select count(*) from _btblCMWorkflowMembers where idWorkflowMembers = " + wfMemberId) != 1)
                return;

            var parms = new Dictionary<string, object>();
            parms.Add("@WFMemberID", wfMemberId);
            parms.Add("@AgentType", isGroup ? "G" : "A");
            parms.Add("@AgentID", agentId);

            targetDb.Run("UPDATE _btblCMWorkflowMembers SET iAgentID=@AgentID, cAgentType=@AgentType WHERE idWorkflowMembers = @WFMemberID", parms);
        }
    }
}
