/*
 * Holds one help-desk incident, loads it from the database, saves it, and answers workflow
 * questions about it. LoadIncident, called directly or through LoadFromPOID, fills the properties
 * from _rtblIncidents and the action list from _rtblIncidentLog. PostIncident builds a T-SQL batch
 * from the current fields, runs _rspIncidentPost and stores the returned ID, so later posts target
 * the same incident. The workflow helpers read _btblCMWorkFlowMembers by sequence number to find
 * the first, next and last steps and the agent for a step. Every query goes through core.Database
 * as SQL text built from the current values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lordenix.Helpers.Extentions;
using System.Windows.Forms;

namespace Lordenix.Evolution.Incidents
{
    public class IncidentHeader
    {
        /// <summary>
        /// The numbers are the stored status IDs: LoadIncident casts the column to this enum and
        /// PostIncident casts it back to int, so they must match the database values.
        /// </summary>
        public enum IncidentStatus
        {
            NotStarted = 1,
            InProgress = 2,
            Complete = 3
        }

        /// <summary>
        /// Log entries for the incident; only LoadIncident adds to it, and Actions hands out a new
        /// array copy.
        /// </summary>
        private readonly List<IncidentDetail> actions;

        /// <summary>
        /// Database access for every query method; set by the constructor.
        /// </summary>
        internal LordenixCore core;
        private string ourRef;
        private string yourRef;
        private string outline;
        private int incidentID;

        /// <summary>
        /// Starts an unsaved incident with ID 0 and status NotStarted. The text fields start empty
        /// so the getters can read their lengths before anything is assigned.
        /// </summary>
        public IncidentHeader(LordenixCore core, DateTime dueDate, int currentEvolutionUserID)
        {
            this.core = core;

            this.actions = new List<IncidentDetail>();
            this.ourRef = string.Empty;
            this.yourRef = string.Empty;
            this.outline = string.Empty;
            this.ChangeLog = string.Empty;
            this.DueBy = dueDate;
            this.CurrentEvolutionUserID = currentEvolutionUserID;
            this.Status = IncidentStatus.NotStarted;
        }

        /// <summary>
        /// Evolution incident ID
        /// </summary>
        public int ID => this.incidentID;

        /// <summary>
        /// Evolution client ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// Evolution contact ID
        /// </summary>
        public int ContactID { get; set; }

        /// <summary>
        /// Evolution incident category ID
        /// </summary>
        public int IncidentCategory { get; set; }

        /// <summary>
        /// Can only be 20 chars
        /// </summary>
        public string OurReference
        {
            // The cut happens on read only and ourRef keeps the full text; for example, a
            // 25-character value reads back as its first 20 characters.
            get
            {
                if (this.ourRef.Length <= 20)
                {
                    return this.ourRef;
                }

                return this.ourRef.Substring(0, 20);
            }

            set => this.ourRef = value;
        }

        /// <summary>
        /// Only 16 chars
        /// </summary>
        public string YourReference
        {
            // Same read-time cut as OurReference, at 16 characters. PostIncident repeats the cut
            // because it reads the field, not this property.
            get
            {
                if (this.yourRef.Length <= 16)
                {
                    return this.yourRef;
                }

                return this.yourRef.Substring(0, 16);
            }

            set => this.yourRef = value;
        }

        /// <summary>
        /// 1024 chars max
        /// </summary>
        public string Outline
        {
            // Cut at 1024 characters on read; for example, a 1500-character outline reads back as
            // characters 0 to 1023.
            get
            {
                if (this.outline.Length <= 1024)
                {
                    return this.outline;
                }

                return this.outline.Substring(0, 1024);
            }

            set => this.outline = value;
        }

        /// <summary>
        /// Evolution priority ID
        /// </summary>
        public int PriorityID { get; set; }

        /// <summary>
        /// Evolution group ID
        /// </summary>
        public int EscalationGroupID { get; set; }

        /// <summary>
        /// Evolution group ID
        /// </summary>
        public int AgentGroupID { get; set; }

        /// <summary>
        /// Evolution agent ID (User)
        /// </summary>
        public int CurrentAgentID { get; set; }

        /// <summary>
        /// Evolution contract ID
        /// </summary>
        public int ContractID { get; set; }

        /// <summary>
        /// Evolution contract transaction ID
        /// </summary>
        public int ContractTxID { get; set; }

        /// <summary>
        /// Evolution Inventory item ID
        /// </summary>
        public int InventoryItemID { get; set; }

        /// <summary>
        /// Evolution incident type ID
        /// </summary>
        public int IncidentTypeID { get; set; }

        /// <summary>
        /// The date that the incident is supposed to complete
        /// </summary>
        public DateTime DueBy { get; set; }

        /// <summary>
        /// Any additional comments
        /// </summary>
        public string ChangeLog { get; set; }

        /// <summary>
        /// The ID of the Incident Type Group. This is related to the Incident Type ID, which are used to describe what
        /// type the incident is.
        /// </summary>
        public int IncidentTypeGroupID { get; set; }

        /// <summary>
        /// Evolution workflow table ID. 
        /// If a workflow is not assigned, it will be 0.
        /// </summary>
        public int WorkflowID { get; set; }

        /// <summary>
        /// The ID of the current step that the incident is at in the workflow. This ID is related to the Evoution
        /// workflow step table.
        /// </summary>
        public int WorkflowStepID { get; set; }

        /// <summary>
        /// The supplier ID of the related supplier.
        /// If not linked, the ID will be 0.
        /// </summary>
        public int SupplierID { get; set; }

        /// <summary>
        /// The job costin ID of the related job costing.
        /// If not linked, the ID will be 0.
        /// </summary>
        public int JobCostingID { get; set; }

        /// <summary>
        /// The sales lead ID of the related sales lead.
        /// If not linked, the ID will be 0.
        /// </summary>
        public int ProspectID { get; set; }

        /// <summary>
        /// Filled by LoadIncident from iOpportunityID; PostIncident sends 0 for the opportunity
        /// instead of this value.
        /// </summary>
        public int OpportunityID { get; set; }

        /// <summary>
        /// The purhcase order ID of the related purhcase order.
        /// If not linked, the ID will be 0.
        /// </summary>
        public int POInvoiceID { get; set; }

        /// <summary>
        /// Indicates if the incident has been viewed.
        /// </summary>
        public bool POViewed { get; set; }

        /// <summary>
        /// Indicates the Requisition ID.
        /// If not linked, the ID will be 0.
        /// </summary>
        public int RequisitionID { get; set; }

        public int BranchID { get; set; }

        /// <summary>
        /// Only LoadIncident sets the two timestamps. PostIncident passes GetDate() for both and
        /// does not refresh these properties.
        /// </summary>
        public DateTime CreationDate { get; private set; }

        public DateTime LastUpdated { get; private set; }

        /// <summary>
        /// Only the constructor (NotStarted) and LoadIncident change it, so a post sends the status
        /// that was last loaded.
        /// </summary>
        public IncidentStatus Status { get; private set; }

        /// <summary>
        /// PostIncident does not send this value; it reads bHasBeenRejected from the stored row and
        /// uses 0 when no row matches the ID.
        /// </summary>
        public bool IsRejected { get; set; }

        public int CurrentEvolutionUserID { get; set; }

        public IncidentDetail[] Actions => this.actions.ToArray();

        /// <summary>
        /// Gets the ID of the Evolution user that created the incident.
        /// 
        /// If the incident was created via email, the ID will be 0.
        /// </summary>
        /// <returns></returns>
        public int GetRequestee()
        {
            // Returns the agent on the earliest log entry by dActionDate, or 0 when the incident
            // has no log rows, such as before its first post.
            var requesteeID = 0;
            var sql =
                $"select iAgentID from _rtblincidentLog where iIncidentID = {ID} order by dActionDate";

            using (var table = this.core.Database.FillTable(sql))
            {
                if (table.Rows.Count > 0)
                {
                    requesteeID = table.Rows[0].FieldOrDefault<int>(0);
                }

                return requesteeID;
            }
        }

        /// <summary>
        /// Saves the incident through _rspIncidentPost and returns the ID the procedure reports.
        /// The caller supplies the last action, the workflow step and the assigned agent, and the
        /// properties supply the rest. With ID 0, a reference is built from the prefix and pad
        /// length in _rtblCMDefaults plus the next HelpDeskIncident number; otherwise ourRef is
        /// reused as the reference. The result is then kept in incidentID, so a second call posts
        /// against that ID.
        /// </summary>
        public int PostIncident(int action, int workflowStep, int assignedAgent)
        {
            // declare input parameters
            var dueDte = DueBy;
            // The enum number is posted, e.g. InProgress is sent as 2.
            var csrId = (int)Status;
            var debtId = CustomerID;
            var contId = ContactID;
            var rId = IncidentTypeID;
            // YourReference is cut to 16 characters and Outline to 1024 before they go into the
            // batch, matching the varchar sizes declared there. All three text values pass through
            // core.Database.SafeString before being placed inside quotes.
            var ref1 = core.Database.SafeString((yourRef.Length > 16) ? yourRef.Substring(0, 16) : yourRef);
            var txt = core.Database.SafeString((outline.Length > 1024) ? outline.Substring(0, 1024) : outline);
            var safeOurRef = core.Database.SafeString(ourRef);
            // The agent group parameter is always 0 here, not AgentGroupID.
            var jrId = 0;
            var aId = assignedAgent;
            var giId = IncidentTypeGroupID;
            var wfId = WorkflowID;
            var wsId = workflowStep;
            var iaId = action;
            var cmPri = PriorityID;
            var supId = SupplierID;
            // Constant true, so @trbRequireAck is always sent as 1.
            var isOpen = true;
            // Reference padding example: prefix 'INC', pad length 6 and next number 42 give 'INC'
            // + RIGHT('0000000000042', 6) = 'INC000042'. DueBy goes in as dd-MM-yyyy text.
            // Escalation group, contract, contract transaction, billable time, stock, fixed asset,
            // employee, user fields, project, job costing, prospect, opportunity and requisition
            // are sent as fixed 0 or empty values.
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
DECLARE @triBranchID int
SELECT @PREFIX = vIncidentPrefix, @LENGTE = iIncidentPadLength FROM _rtblCMDefaults


IF({incidentID.ToString()} = 0)
BEGIN
EXECUTE @NEXTNR = [_rspRefGetNext] 'HelpDeskIncident'
SELECT @INCREF = @PREFIX + RIGHT(CAST('00000000000' + @NEXTNR AS varchar(100)), @LENGTE)
END
ELSE
BEGIN
SELECT @INCREF = '{safeOurRef}'
END


SELECT @triID = {incidentID.ToString()} -- new = 0 
SELECT @trdCreated = GetDate() -- Should this be filled in on update?
SELECT @trdLastModified = GetDate()
SELECT @trdDueBy = '{dueDte.ToString("dd-MM-yyyy")}'
SELECT @triClassID = 1 -- int
SELECT @triIncidentStatusID  = {csrId.ToString()} -- 1. Not started, 2 In progress, 3 Completed
SELECT @trbRequireAck  = {Convert.ToInt32(isOpen).ToString()} -- 1 = open 0 = closed
SELECT @triDebtorID  = {debtId.ToString()} -- Customer
SELECT @triPersonID  = {contId.ToString()} -- Concact Person
SELECT @triIncidentCatID  = {IncidentCategory.ToString()} 
SELECT @triIncidentTypeID  = {rId.ToString()} -- incident type id
SELECT @trcOurRef = @incref -- ref velden cmdefaults
SELECT @trcYourRef = '{ref1.ToString()}' -- ref velden
SELECT @trcOutline = '{txt.ToString()}' -- outline
SELECT @triPriorityID = {cmPri.ToString()}
SELECT @triEscalateGrpID = 0
SELECT @triAgentGroupID = {jrId.ToString()} -- Agent Group
SELECT @triCurrentAgentID = {aId.ToString()} -- new user id
SELECT @triContractID = 0
SELECT @triContractTxID = 0
SELECT @triBillableTime = 0
SELECT @triStockID = 0
SELECT @triDuration = 1 -- timer
SELECT @triIncidentTypeGroupID = {giId.ToString()}
SELECT @triWorkflowID = {wfId.ToString()}
SELECT @triWorkflowStatusID = {wsId.ToString()} -- workflowtep
SELECT @trbHasBeenRejected = Coalesce((select bHasBeenRejected from _rtblIncidents where idIncidents = '{incidentID.ToString()}'),0)
SELECT @iIncidentActionID = {iaId.ToString()} -- Laatste actie uitgevoerd
SELECT @bSendRejectionNotifications = 1
SELECT @triSupplierID = {supId.ToString()}
SELECT @triFixedAssetID = 0
SELECT @triEmployeeID = 0
SELECT @trcUserFields = ''
SELECT @trcUserFields2 = ''
SELECT @triProjectID = 0
SELECT @triJobCostingID = 0
SELECT @triProspectID = 0
SELECT @triOpportunityID = 0
SELECT @triPOInvoiceID = {POInvoiceID}
SELECT @triRequisitionID = 0
SELECT @triBranchID = {BranchID.ToString()}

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
  ,@triBranchID
select @RC;";

            // The scalar is the final select @RC, the procedure's return value, and it is taken as
            // the incident ID.
            var incident = core.Database.RunScalar<int>(sql);
            incidentID = incident;
            return incident;
        }

        /// <summary>
        /// Returns the status ID of the member with sequence number 0, which is the first step, or
        /// 0 when the workflow has no such member.
        /// </summary>
        public int GetFirstStep(int workflowID)
        {
            var sql = $@"declare @workflowID int
declare @workflowIDTranslated int
select @workflowID = {workflowID}
--select @workflowIDTranslated = (select iWorkFlowID from _rtblIncidentType where idIncidentType = @workflowID);
select iWorkflowStatusID from _btblCMWorkFlowMembers where iWorkflowID = @workflowID and iSequenceNo = 0
";
            var table = core.Database.FillTable(sql);
            if (table.Rows.Count > 0)
            {
                return table.Rows[0].FieldOrDefault<int>(0);
            }
            return 0;
        }

        /// <summary>
        /// Looks for a member with a higher sequence number than the given step; COALESCE turns
        /// "none found" into 0, and 0 means last. If the step is not in the workflow, the inner
        /// select yields NULL, nothing compares greater, and the method also returns true.
        /// </summary>
        public bool IsLastStep(int workflowID, int workflowStepID)
        {
            var sql = $@"declare @workflowID int
declare @workflowStepID int
declare @workflowIDTranslated int
select @workflowID = {workflowID}
select @workflowStepID = {workflowStepID}
--select @workflowIDTranslated = (select iWorkFlowID from _rtblIncidentType where idIncidentType = @workflowID);

--print @workflowIDTranslated

SELECT COALESCE((SELECT TOP 1 iWorkFlowStatusID FROM _btblCMWorkflowMembers
WHERE iWorkFlowID = @workflowID AND iSequenceNo > 
(select iSequenceNo from _btblCMWorkFlowMembers
WHERE iWorkFlowID = @workflowID and iWorkFlowStatusID = @workflowStepID)
ORDER BY iSequenceNo ASC),0)";

            // Example: members at sequence 0, 1 and 2 with status IDs 5, 7 and 9. Step 7 finds 9
            // and returns false; step 9 finds nothing, gets 0 and returns true.
            if (core.Database.RunScalar<int>(sql) > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same lookup as IsLastStep, but it returns the next step's status ID itself. It gives 0
        /// at the end or for an unknown step; with steps 5, 7 and 9, passing 5 returns 7.
        /// </summary>
        public int GetNextStep(int workFlow, int currentWorkflowStep)
        {
            var sql = $@"declare @workflowID int
declare @workflowStepID int
declare @workflowIDTranslated int
select @workflowID = {workFlow}
select @workflowStepID = {currentWorkflowStep}
--select @workflowIDTranslated = (select iWorkFlowID from _rtblIncidentType where idIncidentType = @workflowID);

SELECT COALESCE((SELECT TOP 1 iWorkFlowStatusID FROM _btblCMWorkflowMembers
WHERE iWorkFlowID = @workflowID AND iSequenceNo > 
(select iSequenceNo from _btblCMWorkFlowMembers
WHERE iWorkFlowID = @workflowID and iWorkFlowStatusID = @workflowStepID )
ORDER BY iSequenceNo ASC), 0)";
            return core.Database.RunScalar<int>(sql);
        }

        /// <summary>
        /// Returns {next step status ID, its iAgentID} from the next-by-sequence query. iAgentID is
        /// returned as stored, whether cAgentType marks it as an agent or a group.
        /// </summary>
        public int[] GetNextStepDetails(int workflowID, int currecutWorkflowStep)
        {
            var sql = $@"declare @workflowID int
declare @workflowStepID int
declare @workflowIDTranslated int
select @workflowID = {workflowID}
select @workflowStepID = {currecutWorkflowStep}
--select @workflowIDTranslated = (select iWorkFlowID from _rtblIncidentType where idIncidentType = @workflowID);

SELECT TOP 1 iWorkFlowStatusID, iAgentID FROM _btblCMWorkflowMembers
WHERE iWorkFlowID = @workflowID AND iSequenceNo > 
(select iSequenceNo from _btblCMWorkFlowMembers
WHERE iWorkFlowID = @workflowID and iWorkFlowStatusID = @workflowStepID )
ORDER BY iSequenceNo ASC";
            using (var table = core.Database.FillTable(sql))
            {
                if (table.Rows.Count > 0)
                {
                    return new int[]
                    {
                        table.Rows[0].FieldOrDefault<int>(0),
                        table.Rows[0].FieldOrDefault<int>(1)
                    };
                }
                // This query has no COALESCE, so no row comes back at the end of the workflow, and
                // the result is then {0, 0}.
                return new int[2];
            }
        }

        /// <summary>
        /// Same lookup as GetRequestee, limited to one row by TOP 1: the agent on the earliest log
        /// entry, or 0.
        /// </summary>
        public int GetIncidentCreatorID()
        {
            var sql = $@"select TOP 1 iAgentID from _rtblincidentLog
where iIncidentID = {incidentID} order by dActionDate asc";

            using (var table = core.Database.FillTable(sql))
            {
                if (table.Rows.Count > 0)
                {
                    return table.Rows[0].FieldOrDefault<int>(0);
                }
                return 0;
            }
        }

        /// <summary>
        /// Picks the agent who should own the given step, using only the first matching member row.
        /// Type 'A' returns that member's iAgentID directly. Type 'G' treats iAgentID as a group
        /// and runs a second query to choose from it. Any other type, or no row at all, gives 0.
        /// </summary>
        public int GetNextUserFromWorkflowStep(int WorkflowID, int WorkflowStepID, int CurrentUserID)
        {
            var sql = $@"declare @workflowID int
declare @workflowStepID int
declare @workflowIDTranslated int
select @workflowID = {WorkflowID}
select @workflowStepID = {WorkflowStepID}
--select @workflowIDTranslated = (select iWorkFlowID from _rtblIncidentType where idIncidentType = @workflowID);

SELECT cAgentType, iAgentID, * FROM _btblCMWorkFlowMembers
WHERE iWorkFlowID = @workflowID AND iWorkFlowStatusID = @workflowStepID;";

            var AgentID = 0;
            var SequenceNo = 0;
            using (var table = core.Database.FillTable(sql))
            {
                if (table.Rows.Count > 0)
                {
                    if (table.Rows[0].FieldOrDefault<string>("cAgentType").ToLower() == "a")
                    {
                        return table.Rows[0].FieldOrDefault<int>("iAgentID");
                    }
                    else if (table.Rows[0].FieldOrDefault<string>("cAgentType").ToLower() == "g")
                    {
                        AgentID = table.Rows[0].FieldOrDefault<int>("iAgentID");
                        // The sequence number is kept so the second query can tell whether this is
                        // the workflow's first step, which is sequence 0 as in GetFirstStep.
                        SequenceNo = table.Rows[0].FieldOrDefault<int>("iSequenceNo");
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            var recheckSQL = "";
            // With no current user, the group's iAssignAgent is used if it is positive, then the
            // first member row of the group, then 0.
            if (CurrentUserID == 0 && AgentID > 0)
            {
                recheckSQL = $@"
DECLARE @UG int 
SELECT @UG = {AgentID}; 
SELECT AgentID =  
  CASE 
   WHEN (SELECT iAssignAgent FROM _rtblAgentGroups where idAgentGroups = @UG) > 0 THEN (SELECT iAssignAgent FROM _rtblAgentGroups where idAgentGroups = @UG) 
   ELSE COALESCE((SELECT top 1 iAgentID FROM _rtblAgentGroupMembers where iGroupID = @UG),0) END ";
            }
            else if (AgentID > 0 && CurrentUserID > 0)
            {
                // With a current user, the order is: keep that user if they are in the group; on a
                // sequence-0 step of a saved incident, reuse the earliest logged agent who belongs
                // to the group; then iAssignAgent; then the first member; else 0. Example: user 12
                // not in group 3, step sequence 1, iAssignAgent 8 gives 8.
                recheckSQL = $@"DECLARE @UG int; DECLARE @AI int;  DECLARE @iSO int; DECLARE @iiID int;
SELECT @UG = {AgentID};
SELECT @AI = {CurrentUserID};
SELECT @iSO = {SequenceNo};
SELECT @iiID = {incidentID};
SELECT AgentID = 
  CASE
   WHEN EXISTS(SELECT * FROM _rtblAgentGroupMembers WHERE iAgentID = @AI and iGroupID = @UG) THEN @AI
   WHEN @iSO = 0 AND @iiID > 0 AND COALESCE((SELECT top 1 iAgentID FROM _rtblIncidentLog  WHERE  iIncidentID = @iiID AND iAgentID IN (SELECT iAgentID FROM _rtblAgentGroupMembers WHERE iGroupID = @UG) ORDER BY dActionDate ASC),0) > 0 
		THEN (SELECT top 1 iAgentID FROM _rtblIncidentLog  WHERE  iIncidentID = @iiID AND iAgentID IN (SELECT iAgentID FROM _rtblAgentGroupMembers WHERE iGroupID = @UG) ORDER BY dActionDate ASC)
   WHEN (SELECT iAssignAgent FROM _rtblAgentGroups where idAgentGroups = @UG) > 0 THEN (SELECT iAssignAgent FROM _rtblAgentGroups where idAgentGroups = @UG)
   ELSE COALESCE((SELECT top 1 iAgentID FROM _rtblAgentGroupMembers where iGroupID = @UG),0) END";
            }
            
            // The batch stays empty when the group ID is not positive or CurrentUserID is
            // negative, and the step then resolves to no agent.
            if (recheckSQL.Length == 0)
            {
                return 0;
            }

            using (var table = core.Database.FillTable(recheckSQL))
            {
                if (table.Rows.Count > 0)
                {
                    return table.Rows[0].FieldOrDefault<int>("AgentID");
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Loads the incident whose ID is stored in iPOIncidentID on the InvNum row with AutoIndex
        /// poID. Nothing is loaded when no incident matches.
        /// </summary>
        public void LoadFromPOID(int poID)
        {
            var query = $@"select idIncidents from _rtblincidents where idIncidents 
									IN (Select iPOIncidentID from InvNum WHERE AutoIndex = {poID})";

            using (var table = core.Database.FillTable(query))
            {
                if (table.Rows.Count > 0)
                {
                    LoadIncident(table.Rows[0].FieldOrDefault<int>(0));
                }
            }
        }

        /// <summary>
        /// Fills the properties from the _rtblIncidents row, then appends each _rtblIncidentLog row
        /// for that ID to the action list as an IncidentDetail.
        /// </summary>
        public void LoadIncident(int incidentID)
        {
            // Load the incident itself
            var sql = "SELECT * FROM _rtblIncidents WHERE idIncidents = " + incidentID;
            using (var table = core.Database.FillTable(sql))
            {
                if (table.Rows.Count > 0)
                {
                    var row = table.Rows[0];
                    // The ID is set only when a row is found, so a missing incident keeps the
                    // previous ID, which is 0 for a new object.
                    this.incidentID = incidentID;
                    CustomerID = row.FieldOrDefault<int>("iDebtorID");
                    ContactID = row.FieldOrDefault<int>("iPersonID");
                    IncidentCategory = row.FieldOrDefault<int>("iIncidentCatID");
                    // The text columns fall back to empty strings so the length checks in the
                    // getters have a value to read.
                    OurReference = row.FieldOrDefault<string>("cOurRef") ?? string.Empty;
                    YourReference = row.FieldOrDefault<string>("cYourRef") ?? string.Empty;
                    Outline = row.FieldOrDefault<string>("cOutline") ?? string.Empty;
                    PriorityID = row.FieldOrDefault<int>("iPriorityID");
                    EscalationGroupID = row.FieldOrDefault<int>("iEscalateGrpID");
                    AgentGroupID = row.FieldOrDefault<int>("iAgentGroupID");
                    CurrentAgentID = row.FieldOrDefault<int>("iCurrentAgentID");
                    ContractID = row.FieldOrDefault<int>("iContractID");
                    ContractTxID = row.FieldOrDefault<int>("iContractTxID");
                    InventoryItemID = row.FieldOrDefault<int>("iStockID");
                    IncidentTypeID = row.FieldOrDefault<int>("iIncidentTypeID");
                    DueBy = row.FieldOrDefault<DateTime>("dDueBy");
                    ChangeLog = row.FieldOrDefault<string>("cChangeLog");
                    IncidentTypeGroupID = row.FieldOrDefault<int>("iIncidentTypegroupID");
                    WorkflowID = row.FieldOrDefault<int>("iWorkflowID");
                    WorkflowStepID = row.FieldOrDefault<int>("iWorkflowStatusID");
                    SupplierID = row.FieldOrDefault<int>("iSupplierID");
                    JobCostingID = row.FieldOrDefault<int>("iJobCostingID");
                    ProspectID = row.FieldOrDefault<int>("iProspectID");
                    OpportunityID = row.FieldOrDefault<int>("iOpportunityID");
                    POInvoiceID = row.FieldOrDefault<int>("iPOInvoiceID");
                    POViewed = row.FieldOrDefault<bool>("bPOViewed");
                    RequisitionID = row.FieldOrDefault<int>("iRequisitionID");
                    BranchID = row.FieldOrDefault<int>("_rtblIncidents_iBranchID");
                    CreationDate = row.FieldOrDefault<DateTime>("dCreated");
                    LastUpdated = row.FieldOrDefault<DateTime>("dLastModified");
                    // A plain cast, so a stored value outside 1 to 3 becomes an unnamed enum value
                    // rather than an error.
                    Status = (IncidentStatus)row.FieldOrDefault<int>("iIncidentStatusID");
                    IsRejected = row.FieldOrDefault<bool>("bHasBeenRejected");
                }
            }

            // Load its actions
            sql = "select * from _rtblIncidentLog where iIncidentID = " + incidentID;
            using (var table = core.Database.FillTable(sql))
            {
                foreach (DataRow row in table.Rows)
                {
                    // This select has no ORDER BY, so actions are appended in whatever order the
                    // query returns them.
                    var detail = IncidentDetail.CreateFromDataRow(row, this);
                    actions.Add(detail);
                }
            }
        }

        /// <summary>
        /// Builds an HTML fragment of the log for the given incidentID argument, newest first. Each
        /// entry is a bold blue line, "(yyyy-mm-dd hh:mi:ss) action by agent for new agent", then
        /// the resolution text. Both parts are HTML-encoded and joined with &lt;br/&gt; tags.
        /// </summary>
        public string LoadHistory(int incidentID)
        {
            var history = $@"SELECT 
		'(' + CONVERT(varchar(100),dActionDate, 120) + ') ' + cPDescription + ' by ' + CurrAgent.cDisplayName + ' for ' + NewAgent.cDisplayName as Actioned
		--,*,
		,cResolution
		FROM _rtblIncidentLog
		LEFT JOIN _rtblIncidentAction ON iIncidentActionID = idIncidentAction
		LEFT JOIN _rtblAgents CurrAgent ON iAgentID = CurrAgent.idAgents
		LEFT JOIN _rtblAgents NewAgent ON iNewAgentID = NewAgent.idAgents
		WHERE iIncidentID = '" + incidentID.ToString() + @"'
		ORDER BY dActionDate DESC;";

            var dt = core.Database.FillTable(history);
            var sb = new StringBuilder("");
            using (var rtb = new RichTextBox())
            {
                foreach (DataRow drw in dt.Rows)
                {
                    // Null columns print as empty text, since DBNull.ToString() returns an empty
                    // string.
                    sb.Append("<b><span style=\"color:blue\">" + System.Net.WebUtility.HtmlEncode(drw["Actioned"].ToString()) + "</span></b><br/>");
                    sb.Append(System.Net.WebUtility.HtmlEncode(drw["cResolution"].ToString()) + "\r\n\r\n <br/>");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns one row per workflow member in sequence order, with status code, description,
        /// agent type, and the name of the agent ('A') or group ('G'), or 'None' for other types.
        /// Because of the left join, members with no matching status row still appear, with null
        /// code and description.
        /// </summary>
        public DataTable GetWorkFlowSteps(int workflowID)
        {
            var sql = $@"declare @workflowID int
declare @workflowIDTranslated int
select @workflowID = {workflowID}
--select @workflowIDTranslated = (select iWorkFlowID from _rtblIncidentType where idIncidentType = @workflowID);

select cStatusCode, cDescription, cAgentType as AgentType,
CASE
WHEN cAgentType = 'A' THEN (SELECT cDisplayName FROM _rtblAgents where idAgents = iAgentID)
WHEN cAgentType = 'G' THEN (SELECT cGroupName FROM _rtblAgentGroups where idAgentGroups = iAgentID)
ELSE 'None' END AS ResponsibleGroup
, iSequenceNo 
from _btblCMWorkflowMembers 
left join _btblCMworkflowstatus on iWorkFlowStatusID = idWorkflowStatus
where iWorkFlowID = @workflowID
order by iSequenceNo asc";

            return core.Database.FillTable(sql);
        }
    }
}
