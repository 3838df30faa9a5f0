/*
 * Records workflow progress in the incident tables and looks up agent display names.
 * PostQuickNewIncident runs two SQL batches on one database object. The first fills every argument
 * of _rspIncidentPost and selects its return code as the incident id. The second writes a matching
 * row through _rspIncidentLogPost, so the order cannot change. Numbers are put into the SQL text
 * directly, while reference, outline and resolution go in as parameters.
 */
using Lordenix.Data.Databases;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evoflow
{
	public class IncidentManager
	{
		/// <summary>
		/// Returns the single cDisplayName for the agent, using FlowManager.Database when no
		/// database is passed.
		/// </summary>
		public static string GetAgentName(int agentID, IDatabaseObject db = null)
		{
			var Parameters = new Dictionary<string, object>() { { "@agentID", agentID } };
			return (db ?? FlowManager.Database).RunScalar<string>("SELECT cDisplayName from AgentView where idAgents = @agentID", Parameters);
		}


		/// <summary>
		/// Creates a completed ticket based on the settings given.
		/// </summary>
		/// <returns>ID of new ticket.</returns>
		public static int PostQuickNewIncident(FlowStatus flowStatus, int agentID, string reference, string outline, string resolution, eAction action = eAction.Close, IncidentStatus status = IncidentStatus.Completed, IDatabaseObject db = null)
		{
			// Both batches below run on this same database object.
			var Database = db ?? FlowManager.Database;

			int triID = flowStatus.IncidentId;
			// Due date is today with the time removed, written into the batch as yyyyMMdd.
			DateTime trdDueBy = DateTime.Now.Date;
			int triIncidentStatID = (int)status;
			int triDebtorID = 0;
			int triPersonID = 0;
			int triIncidentTypeID = 0;
			string trcOurRef = "";
			// Truncated to the varchar(16) size of @trcYourRef. A 20-character reference keeps its
			// first 16 characters, and null becomes empty.
			string triReference = (reference?.Length > 16) ? reference.Substring(0, 16) : reference ?? string.Empty;
			// Truncated to the varchar(1024) size of @trcOutline.
			string trcOutline = (outline?.Length > 1024) ? outline.Substring(0, 1024) : outline ?? string.Empty;
			int triAgentGroupID = 1;
			int triCurrentAgentID = agentID;
			int triIncidentTypeGroupID = 0;
			// Workflow and step ids are narrowed to int for the procedure arguments.
			int triWorkflowID = (int)flowStatus.WorkflowId;
			int triWorkflowStatusID = (int)flowStatus.WorkflowStep.Id;
			int iIncidentActionID = (int)action;
			int triSupplierID = 0;
			int triFixedAssetID = 0;
			int triProjectID = 0;
			int triProspectID = 0;
			int triOpportunityID = 0;
			int triStockID = 0;

			// Close and Reject send -1 as the action agent. Other actions take the first id from
			// GetNextUser, and LINQ First throws if that returns none.
			int triActionAgentID = (action == eAction.Close || action == eAction.Reject) ? -1 : flowStatus.GetNextUser(agentID, Database, false).First();
			// Declares one variable per procedure argument, sets each from the values above, and
			// then executes the procedure. The final select of @RC makes its return code the
			// batch's scalar result. @trbHasBeenRejected keeps the incident's stored flag, or 0
			// when the incident row is absent.
			string Query = $@"
DECLARE @RC int
DECLARE @triID int
DECLARE @trdCreated datetime
DECLARE @trdLastModified datetime
DECLARE @trdDueBy datetime
DECLARE @triClassID int
DECLARE @triIncidentStatusID int
DECLARE @trbRequireAck bit
DECLARE @triDebtorID int
DECLARE @triPersonID int
DECLARE @triIncidentCatID int
DECLARE @triIncidentTypeID int
DECLARE @trcOurRef varchar(20)
DECLARE @trcYourRef varchar(16)
DECLARE @trcOutline varchar(1024)
DECLARE @triPriorityID int
DECLARE @triEscalateGrpID int
DECLARE @triAgentGroupID int
DECLARE @triCurrentAgentID int
DECLARE @triContractID int
DECLARE @triContractTxID int
DECLARE @triBillableTime int
DECLARE @triStockID int
DECLARE @triDuration int
DECLARE @triIncidentTypeGroupID int
DECLARE @triWorkflowID int
DECLARE @triWorkflowStatusID int
DECLARE @trbHasBeenRejected bit
DECLARE @iIncidentActionID int
DECLARE @bSendRejectionNotifications bit
DECLARE @triSupplierID int
DECLARE @triFixedAssetID int
DECLARE @triEmployeeID int
DECLARE @trcUserFields varchar(8000)
DECLARE @trcUserFields2 varchar(8000)
DECLARE @triProjectID int
DECLARE @triJobCostingID int
DECLARE @triProspectID int
DECLARE @triOpportunityID int
DECLARE @triPOInvoiceID int
DECLARE @triRequisitionID int
DECLARE @INCREF varchar(30)
DECLARE @LENGTE int
DECLARE @PREFIX varchar(10)
DECLARE @NEXTNR varchar(10)
DECLARE @triActionAgentID int
SELECT @PREFIX = '', @LENGTE = 0


--IF({triID} = 0)
--BEGIN
--EXECUTE @NEXTNR = [_rspRefGetNext] 'HelpDeskIncident'
--SELECT @INCREF = @PREFIX + RIGHT(CAST('00000000000' + @NEXTNR AS varchar(100)), @LENGTE)
--END
--ELSE
--BEGIN
--SELECT @INCREF = '{trcOurRef}'
--END

--TODO Check date format!
SELECT @triID = {flowStatus.IncidentId} -- new = 0 
SELECT @trdCreated = GetDate() -- Should this be filled in on update?
SELECT @trdLastModified = GetDate()
SELECT @trdDueBy = '" + (trdDueBy == DateTime.MinValue ? DBNull.Value.ToString() : trdDueBy.ToString("yyyyMMdd")) + $@"'
SELECT @triClassID = 1 -- int
SELECT @triIncidentStatusID  = {triIncidentStatID} -- 1. Not started, 2 In progress, 3 Completed
SELECT @trbRequireAck  = 0 -- 1 = open 0 = closed
SELECT @triDebtorID  = {triDebtorID} -- Pastel.Evolution.Customer
SELECT @triPersonID  = {triPersonID} -- Concact Person
SELECT @triIncidentCatID  = 0 
SELECT @triIncidentTypeID  = {triIncidentTypeID} -- incident type id
SELECT @trcOurRef = @incref -- ref velden cmdefaults
SELECT @trcYourRef = @yourRef -- ref velden
SELECT @trcOutline = @outline -- outline
SELECT @triPriorityID = 4
SELECT @triEscalateGrpID = 0
SELECT @triAgentGroupID = {triAgentGroupID} -- Agent Group
SELECT @triCurrentAgentID = {triCurrentAgentID} -- new user id
SELECT @triActionAgentID = {triActionAgentID}
SELECT @triContractID = 0
SELECT @triContractTxID = 0
SELECT @triBillableTime = 0
SELECT @triStockID =  {triStockID}
SELECT @triDuration = 1 -- timer
SELECT @triIncidentTypeGroupID = {triIncidentTypeGroupID}
SELECT @triWorkflowID = {triWorkflowID}
SELECT @triWorkflowStatusID = {triWorkflowStatusID}
SELECT @trbHasBeenRejected = Coalesce((select bHasBeenRejected from _rtblIncidents where idIncidents = '{flowStatus.IncidentId}'),0)
SELECT @iIncidentActionID = {iIncidentActionID} -- Laatste actie uitgevoerd
SELECT @bSendRejectionNotifications = 1
SELECT @triSupplierID = {triSupplierID}
SELECT @triFixedAssetID = {triFixedAssetID}
SELECT @triEmployeeID = 0
SELECT @trcUserFields = ''
SELECT @trcUserFields2 = ''
SELECT @triProjectID = {triProjectID}
SELECT @triJobCostingID = 0
SELECT @triProspectID =  {triProspectID}
SELECT @triOpportunityID = {triOpportunityID}
SELECT @triPOInvoiceID = 0
SELECT @triRequisitionID = 0

-- TODO: Set parameter values here.

EXECUTE @RC = [_rspIncidentPost] 
   @triID
  ,@trdCreated
  ,@trdLastModified
  ,@trdDueBy
  ,@triClassID
  ,@triIncidentStatusID
  ,@trbRequireAck
  ,@triDebtorID
  ,@triPersonID
  ,@triIncidentCatID
  ,@triIncidentTypeID
  ,@trcOurRef
  ,@trcYourRef
  ,@trcOutline
  ,@triPriorityID
  ,@triEscalateGrpID
  ,@triAgentGroupID
  ,@triCurrentAgentID
  ,@triContractID
  ,@triContractTxID
  ,@triBillableTime
  ,@triStockID
  ,@triDuration
  ,@triIncidentTypeGroupID
  ,@triWorkflowID
  ,@triWorkflowStatusID
  ,@trbHasBeenRejected
  ,@iIncidentActionID
  ,@bSendRejectionNotifications
  ,@triSupplierID
  ,@triFixedAssetID
  ,@triEmployeeID
  ,@trcUserFields
  ,@trcUserFields2
  ,@triProjectID
  ,@triJobCostingID
  ,@triProspectID
  ,@triOpportunityID
  ,@triPOInvoiceID
  ,@triRequisitionID
  ,@triActionAgentID
select @RC;

";

			// Only the free-text values travel as parameters. The SQL names @yourRef and @outline
			// must match these keys.
			var Parameters = new Dictionary<string, object>()
			{
				{ "@yourRef", triReference },
				{ "@outline", trcOutline }
			};

			int ID = 0;
			try
			{
				// RunScalar reads the selected @RC, which is used as the incident id for the log
				// row and the return value.
				ID = Database.RunScalar<int>(Query, Parameters);
			}
			catch(Exception ex)
			{
				throw (ex);
			}

			// Builds a batch that posts one log row for the incident id just returned. The row
			// carries the same action, this agent as actor and triActionAgentID as new agent, so
			// Close and Reject log -1.
			var logQuery = $"DECLARE @RC int" +
								"\r\nDECLARE @tliID int"+
								"\r\nDECLARE @tliIncidentID int" +
								"\r\nDECLARE @tldActionDate datetime" +
								"\r\nDECLARE @tliIncidentActionID int" +
								"\r\nDECLARE @tlcResolution nvarchar(max)" +
								"\r\nDECLARE @tliAgentID int"+
								"\r\nDECLARE @tlbProxy bit" +
								"\r\nDECLARE @tliNewAgentID int" +
								"\r\n\r\n-- TODO: Set parameter values here." +
								$"\r\nSELECT @tliID = 0" +
								$"\r\nSELECT @tliIncidentID = {ID}" +
								$"\r\nSELECT @tldActionDate = GETDATE()" +
								$"\r\nSELECT @tliIncidentActionID = {(int)action}" +
								$"\r\nSELECT @tlcResolution = @resolution" +
								$"\r\nSELECT @tliAgentID = {agentID}" +
								$"\r\nSELECT @tlbProxy = 0" +
								$"\r\nSELECT @tliNewAgentID = {triActionAgentID}" +
								$"\r\n" +
								$"\r\n\r\nEXECUTE @RC = [_rspIncidentLogPost] " +
								$"\r\n   @tliID" +
								$"\r\n  ,@tliIncidentID" +
								$"\r\n  ,@tldActionDate" +
								$"\r\n  ,@tliIncidentActionID" +
								$"\r\n  ,@tlcResolution" +
								$"\r\n  ,@tliAgentID" +
								$"\r\n  ,@tlbProxy" +
								$"\r\n  ,@tliNewAgentID" +
								$"\r\n\r\nselect @RC";

			// A null resolution is sent as an empty string.
			var logParameters = new Dictionary<string, object>() { { "@resolution", resolution ?? string.Empty } };

			try
			{
				// The log procedure's return code is read but not kept.
				Database.RunScalar<int>(logQuery, logParameters);
			}
			catch (Exception ex)
			{
				throw (ex);
			}

			// Returns the id from the incident post, not from the log post.
			return ID;
		}
	}
}
