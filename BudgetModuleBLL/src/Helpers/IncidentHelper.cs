/*
 * Creates helpdesk incidents and their log entries by building SQL batches that call stored
 * procedures. PostQuickNewIncident copies IncidentOptions onto a new IncidentModel and hands it to
 * PostIncident with branch 0. PostIncident turns model and option fields into ints and trimmed
 * strings, writes them into one batch that calls _rspIncidentPost, and takes the batch's final
 * selected value as the incident id. That id then drives one log row for the action and
 * resolution, plus one row per model comment. GetLogQuery builds each log batch, and BuildComment
 * formats comments using GetAgentName.
 */
using BudgetModule.BLL.Models;
using System;
using System.Linq;
namespace BudgetModule.BLL.Helpers
{
    public static class IncidentHelper
    {
        /// <summary>
        /// An id of 0 is answered with the fixed name "SuperAdmin" and never reaches the database.
        /// Any other id is looked up in AgentView, and whatever the scalar query returns is passed
        /// back unchanged.
        /// </summary>
        public static string GetAgentName(int id)
        {
            string name = "";
            if (id == 0)
            {
                name = "SuperAdmin";
            }
            else
            {

                name = Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<string>($"SELECT cAgentName from AgentView where idAgents = {id}");
            }

            return name;
        }
        /// <summary>
        /// DueBy is set to the current time, so the batch always sends a real due date rather than
        /// NULL. Model fields not set here keep their defaults. Status and Action come from the
        /// options, which default to Completed and Close.
        /// </summary>
        public static int PostQuickNewIncident(IncidentOptions incidentOptions)
        {
            IncidentModel incidentModel = new IncidentModel()
            {

                TypeID = incidentOptions.IncidentType,
                IncidentTypeGroupId = incidentOptions.IncidentTypeGroup,
                Reference = incidentOptions.Reference,
                Description = incidentOptions.Outline,
                CustomerID = incidentOptions.DebtorID,
                DocumentID = incidentOptions.PoInvoiceID,
                WorkflowID = incidentOptions.Wfid,
                WorkflowStatusID = incidentOptions.Wfstepid,
                DueBy = DateTime.Now,
                AssignedAgentID = incidentOptions.AssignedAgent,
            };

            // Branch 0 is passed because the options carry no branch.
            return PostIncident(incidentOptions, incidentModel, 0);
        }
        /// <summary>
        /// Every value is written into the SQL text, so the order is fixed: build the batch, run
        /// it, then log with the id it returns.
        /// </summary>
        public static int PostIncident(IncidentOptions incidentOptions, IncidentModel incident, long branchID)
        {
            // Still 0 when the batch is built, so the batch takes the new-number branch and sends
            // @triID = 0. Its rejection lookup for id 0 falls back to 0 through Coalesce. The
            // variable is then replaced by the value the batch returns.
            int triID = 0;

            // use this in the proc call
            DateTime dueBy = incident.DueBy;
            // The enum is sent as its underlying int; the existing comment lists the expected
            // values.
            int triIncidentStatusID = (int)incidentOptions.Status; // 1. Not started, 2 In progress, 3 Completed
            int triPersonID = (int)incident.ContactPersonID;
            int triIncidentTypeID = (int)incident.TypeID; // incident type id
            int triIncidentCatID = (int)incident.IncidentCatID;
            // Stays empty here and is only used in the batch's ELSE branch, which runs only for a
            // non-zero id.
            string trcOurRef = "";
            // Cut to 16 characters to fit the varchar(16) variable, so a 20-character reference
            // keeps its first 16; a null reference becomes an empty string.
            string trcYourRef = incident.Reference?.Length > 16 ? incident.Reference.Substring(0, 16) : (incident.Reference ?? string.Empty);
            // Cut to 1024 characters to match the varchar(1024) outline variable; null becomes
            // empty.
            string trcOutline = incident.Description?.Length > 1024 ? incident.Description.Substring(0, 1024) : (incident.Description ?? string.Empty);
            // The agent group, project and opportunity values are constants, identical on every
            // post.
            int triAgentGroupID = 1;
            int triProjectID = 0;
            int triFixedAssetID = incidentOptions.FixedAsset;
            int triOpportunityID = 0;
            // The posting agent also becomes the current agent of the first log row.
            int triCurrentAgentID = incidentOptions.AgentID;
            int triContractID = (int)incident.ContractID;
            int triIncidentTypeGroupID = (int)incident.IncidentTypeGroupId;
            int triWorkflowID = (int)incident.WorkflowID;
            int triWorkflowStatusID = (int)incident.WorkflowStatusID;
            int triIncidentActionID = (int)incidentOptions.Action;
            int triSupplierID = (int)incident.SupplierID;
            int triDebtorID = (int)incident.CustomerID;
            int triStockID = (int)incident.StockID;
            int triPOInvoiceID = (int)incident.DocumentID;
            int triJobCostingID = (int)incident.JobCostingID;
            int triEscalateGrpID = (int)incident.EscalateGrpID;
            // Sent as both the action agent and the employee id, and used as the new agent in
            // every log row.
            int triActionAgentID = (int)incident.AssignedAgentID;


            #region insert/post

            // check for 0 for post else update
            string sql = $@"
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
DECLARE @triBranchID int
SELECT @PREFIX = vIncidentPrefix, @LENGTE = iIncidentPadLength FROM _rtblCMDefaults


IF({triID} = 0)
BEGIN
EXECUTE @NEXTNR = [_rspRefGetNext] 'HelpDeskIncident'
SELECT @INCREF = @PREFIX + RIGHT(CAST('00000000000' + @NEXTNR AS varchar(100)), @LENGTE)
END
ELSE
BEGIN
SELECT @INCREF = '{trcOurRef}'
END

SELECT @triID = {triID} -- new = 0 
SELECT @trdCreated = GetDate() -- Should this be filled in on update?
SELECT @trdLastModified = GetDate()
SELECT @trdDueBy = " + (dueBy == DateTime.MinValue ? "NULL" : "'" + dueBy.ToString("yyyy-MM-dd HH:mm:00") + "'") + $@"
SELECT @triClassID = 1 -- int
SELECT @triIncidentStatusID  = {triIncidentStatusID} -- 1. Not started, 2 In progress, 3 Completed
SELECT @trbRequireAck  = 0 -- 1 = open 0 = closed
SELECT @triDebtorID  = {triDebtorID} -- Pastel.Evolution.Customer
SELECT @triPersonID  = {triPersonID} -- Concact Person
SELECT @triIncidentCatID  = {triIncidentCatID}
SELECT @triIncidentTypeID  = {triIncidentTypeID} -- incident type id
SELECT @trcOurRef = @incref -- ref velden cmdefaults
SELECT @trcYourRef = '{trcYourRef.Replace("'", "''")}' -- ref velden
SELECT @trcOutline = '{trcOutline.Replace("'", "''")}' -- outline
SELECT @triPriorityID = 4
SELECT @triEscalateGrpID = {triEscalateGrpID}
SELECT @triAgentGroupID = {triAgentGroupID} -- Agent Group
SELECT @triCurrentAgentID = {triCurrentAgentID} -- new user id
SELECT @triActionAgentID = {triActionAgentID}
SELECT @triContractID = {triContractID}
SELECT @triContractTxID = 0
SELECT @triBillableTime = 0
SELECT @triStockID =  {triStockID}
SELECT @triDuration = 1 -- timer
SELECT @triIncidentTypeGroupID = {triIncidentTypeGroupID}
SELECT @triWorkflowID = {triWorkflowID}
SELECT @triWorkflowStatusID = {triWorkflowStatusID}
SELECT @trbHasBeenRejected = Coalesce((select bHasBeenRejected from _rtblIncidents where idIncidents = '{triID}'),0)
SELECT @iIncidentActionID = {triIncidentActionID} -- Laatste actie uitgevoerd
SELECT @bSendRejectionNotifications = 1
SELECT @triSupplierID = {triSupplierID}
SELECT @triFixedAssetID = {triFixedAssetID}
SELECT @triEmployeeID = {triActionAgentID}
SELECT @trcUserFields = ''
SELECT @trcUserFields2 = ''
SELECT @triProjectID = {triProjectID}
SELECT @triJobCostingID = {triJobCostingID}
SELECT @triProspectID = 0
SELECT @triOpportunityID = {triOpportunityID}
SELECT @triPOInvoiceID = {triPOInvoiceID}
SELECT @triRequisitionID = 0
SELECT @triBranchID = {branchID}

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
  ,@triBranchID
select @RC;

";
            // The batch ends with "select @RC", so the scalar read here is the return value of
            // _rspIncidentPost, used below as the incident id.
            triID = Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sql);

            #endregion
            //log action performed
            string logsql = GetLogQuery(triID, (int)incidentOptions.Action, triCurrentAgentID, triActionAgentID, incidentOptions.Resolution);
            // The first log row records the action with the options' Resolution text as its
            // comment.
            Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher().Database.Run(logsql);

            // log comments
            if(incident.Comments != null)
            {
                // Each comment gets its own log row with the same action and agents, written in
                // the collection's order.
                foreach (var comment in incident.Comments)
                {
                    // Each call may run a further query to resolve the commenter's name.
                    var str = BuildComment(comment);
                    logsql = GetLogQuery(triID, (int)incidentOptions.Action, triCurrentAgentID, triActionAgentID, str);
                    Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher().Database.Run(logsql);
                }
            }

            return triID;
        }
        /// <summary>
        /// Returns, without running it, a batch that posts one row through _rspIncidentLogPost with
        /// log id 0 and the server's current time. Single quotes in the comment are doubled. A null
        /// comment becomes an empty SQL string, not NULL, because interpolating null writes
        /// nothing.
        /// </summary>
        internal static string GetLogQuery(int id, int incidentActionId, int currentAgent, int nextAgent, string comment)
        {
            return $@"DECLARE @RC int
			DECLARE @tliID int
			DECLARE @tliIncidentID int
			DECLARE @tldActionDate datetime
			DECLARE @tliIncidentActionID int
			DECLARE @tlcResolution nvarchar(max)
			DECLARE @tliAgentID int
			DECLARE @tlbProxy bit
			DECLARE @tliNewAgentID int

			-- TODO: Set parameter values here.
			SELECT @tliID = 0
			SELECT @tliIncidentID = {id}
			SELECT @tldActionDate = GETDATE()
			SELECT @tliIncidentActionID = {incidentActionId}
			SELECT @tlcResolution = '{comment?.Replace("'", "''")}'
			SELECT @tliAgentID = {currentAgent}
			SELECT @tlbProxy = 0
			SELECT @tliNewAgentID = {nextAgent}


			EXECUTE @RC = [_rspIncidentLogPost] 
			   @tliID
			  ,@tliIncidentID
			  ,@tldActionDate
			  ,@tliIncidentActionID
			  ,@tlcResolution
			  ,@tliAgentID
			  ,@tlbProxy
			  ,@tliNewAgentID

			select @RC";
        }

        /// <summary>
        /// Produces "day/month/year hours:minutes:seconds - agent name: text" with a 24-hour clock.
        /// The text is not quote-escaped here, because GetLogQuery does that when the line is
        /// embedded.
        /// </summary>
        internal static string BuildComment(IncidentModel.Comment c)
        {
            return $"{c.date:dd/MM/yyyy HH:mm:ss} - {IncidentHelper.GetAgentName(c.userId)}: {c.text}";
        }

    }

    /// <summary>
    /// Caller input for PostQuickNewIncident; PostIncident reads AgentID, FixedAsset, Status,
    /// Action and Resolution from it directly.
    /// </summary>
    public class IncidentOptions
    {
        public int AgentID { get; set; }
        public int IncidentTypeGroup { get; set; }
        public int IncidentType { get; set; }
        public int AssignedAgent { get; set; }
        public string Reference { get; set; }
        public string Outline { get; set; }
        /// <summary>
        /// Becomes the comment of the first log row written after the post.
        /// </summary>
        public string Resolution { get; set; }
        /// <summary>
        /// Cast to int for both the incident post and every log row.
        /// </summary>
        public EAction Action { get; set; } = EAction.Close;
        public int FixedAsset { get; set; }
        /// <summary>
        /// Defaults to Completed, so a quick post without a status is created with status value 3.
        /// </summary>
        public IncidentStatus Status { get; set; } = IncidentStatus.Completed;
        /// <summary>
        /// This and the three values below are copied into the model by PostQuickNewIncident, and
        /// PostIncident casts them to int when building the batch.
        /// </summary>
        public long DebtorID { get; set; }
        public long PoInvoiceID { get; set; }
        public long Wfid { get; set; }
        public long Wfstepid { get; set; }
        public Lordenix.Data.Databases.IDatabaseObject Db { get; set; }
    }
}
