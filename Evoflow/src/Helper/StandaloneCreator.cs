/*
 * Makes sure the database holds the agent, agent-group, workflow and incident tables and two
 * incident-posting stored procedures. Each table is created only when it is absent. Create is the
 * single public entry point. It resolves the database handle once and passes it through a fixed
 * sequence of private check-and-create helpers, tables first and procedure scripts last. Every
 * helper takes the same optional IDatabaseObject and falls back to FlowManager.Database, so each
 * one also works when called on its own. A table that already exists is left as it is, so repeated
 * runs neither change its columns nor touch its rows.
 */
using Lordenix.Data.Databases;
using System;
using System.Collections.Generic;

namespace Evoflow.Helper
{
	/// <summary>
	/// Has only static members and keeps no state, so there is nothing to gain from creating an
	/// instance. From outside the class, everything goes through Create.
	/// </summary>
	public class StandaloneCreator
	{
		/// <summary>
		/// Runs the table checks and then the procedure checks against one database. Passing null,
		/// or no argument, targets FlowManager.Database. Tables come first because the statements
		/// inside the procedures insert into, update and read these tables when they run. No
		/// exception is caught here, so a failure in one helper stops the sequence and keeps the
		/// tables made before it. Calling again later picks up where it stopped, since existing
		/// tables are skipped.
		/// </summary>
		public static void Create(IDatabaseObject db = null)
		{            
			// Resolved once here so the helpers below get the same handle. Their own null checks
			// only matter when one of them is called without a database.
			if(db == null)db = FlowManager.Database;

			//Table creation check;            
			checkCreateAgents(db);
			// None of the CREATE TABLE scripts declares a foreign key, so the order of these table
			// checks does not affect whether creation succeeds. Links such as iAgentID, iGroupID
			// or iWorkflowID are plain int columns with no enforced reference.
			checkCreateAgentGroups(db);
			// Membership rows are keyed on the (iGroupID, iAgentID) pair, so an agent can appear
			// in a given group only once. A second insert of the same pair fails on the primary
			// key.
			checkCreateAgentGroupMembers(db);
            checkCreateWorkflow(db);
            // Status rows carry no workflow id, so the schema lets any status row be referenced by
            // member rows of any workflow.
            checkCreateWorkflowStatus(db);
            // Each member row ties one workflow, agent and status together at an iSequenceNo. Only
            // the identity column is unique, so the table itself allows the same agent at several
            // steps or two rows sharing a sequence number.
            checkCreateWorkflowMembers(db);
            // _rspIncidentLogPost reads _rtblIncidents for the existence check and branch id and
            // then updates that row. _rspIncidentPost inserts and updates rows here.
            checkCreateIncidents(db);
            // Both procedures depend on this log table. One inserts and updates log rows. The
            // other reads it for the distinct agents already logged and for the iNewAgentID of the
            // latest action.
            checkCreateIncidentLog(db);


            //Function creation check;
            checkCreateSPIncidentLog(db);
            // _rspIncidentPost also reads _rtblContracts and updates _rtblContractTx when a
            // contract id is passed. Create makes neither table, so those paths need both to exist
            // already.
            checkCreateSPIncidentPost(db);

        }                                                    

        #region Create Tables

        /// <summary>
        /// Creates the agent table _rtblAgents when it is absent. The identity column idAgents
        /// generates ids from 1 upward in steps of 1, so a generated agent id is never 0.
        /// _rspIncidentPost uses an agent id of 0 to mean that no agent was given.
        /// </summary>
        static void checkCreateAgents(IDatabaseObject db = null)
        {
            // Repeats the fallback from Create so this helper also works when called directly.
            if (db == null) db = FlowManager.Database;
            // Only the table name is tested. If _rtblAgents already exists with a different column
            // set, nothing here adds or changes columns, so edits to this script take effect only
            // on databases that lack the table.
            if (!db.CheckIfTableExists("_rtblAgents"))
            {
                // Every NOT NULL flag column has a named DEFAULT, so an insert that supplies only
                // cAgentName still gives a full row. For example, a bare insert gets bCanAssign 1,
                // bLockedOut 0 and Max_Disc 100. Constraint names must be unique within a schema,
                // so reusing any DF_ or PK_ name from here in another script makes that CREATE
                // fail. The integer default 2 on the AR and AP group indicators is converted to
                // the char '2'. TEXTIMAGE_ON is allowed only because vbBiometric is varchar(max).
                db.Run(@"CREATE TABLE [dbo].[_rtblAgents](
								[idAgents] [int] IDENTITY(1,1) NOT NULL,
								[bSysAccount] [bit] NOT NULL CONSTRAINT [DF__rtblUsers_bSysAccount]  DEFAULT ((0)),
								[cAgentName] [varchar](20) NOT NULL,
								[cPassword] [varchar](160) NULL,
								[cFirstName] [varchar](20) NULL,
								[cInitials] [varchar](5) NULL,
								[cLastName] [varchar](30) NULL,
								[cTitle] [varchar](6) NULL,
								[cDisplayName] [varchar](60) NULL,
								[cDescription] [varchar](50) NULL,
								[cTelWork] [varchar](20) NULL,
								[cTelFax] [varchar](20) NULL,
								[cTelMobile] [varchar](20) NULL,
								[cTelHome] [varchar](20) NULL,
								[cEmail] [varchar](60) NULL,
								[cWebPage] [varchar](50) NULL,
								[cComments] [varchar](1024) NULL,
								[cAddressStreet] [varchar](512) NULL,
								[cAddressPOBox] [varchar](30) NULL,
								[cAddressCity] [varchar](30) NULL,
								[cAddressState] [varchar](30) NULL,
								[cAddressZip] [varchar](15) NULL,
								[cAddressCountry] [varchar](30) NULL,
								[bCanAssign] [bit] NOT NULL CONSTRAINT [DF__rtblUsers_bCanAssign]  DEFAULT ((1)),
								[bPwdCanChange] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bPwdMustChange]  DEFAULT ((1)),
								[bPwdMustChange] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bPwdMustChange_1]  DEFAULT ((1)),
								[bPwdChangeEvery] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bPwdChangeEvery]  DEFAULT ((0)),
								[iPwdChangeDays] [int] NULL,
								[dPwdLastChange] [smalldatetime] NULL,
								[cPwdRemind] [varchar](160) NULL,
								[bAgentOutOffice] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bAgentOutOffice]  DEFAULT ((0)),
								[bExitWarning] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bExitWarning]  DEFAULT ((1)),
								[bCanSetOutOfOffice] [bit] NOT NULL CONSTRAINT [DF___rtblAgen__bCanS__64C2D10D]  DEFAULT ((1)),
								[bKnowledgeBaseWarning] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bKnowledgeBaseWarning]  DEFAULT ((1)),
								[bNewIncidentNotification] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bNewIncidentNotification]  DEFAULT ((0)),
								[bUseDefaultTree] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bUseDefaultTree]  DEFAULT ((1)),
								[bAutoSpellCheck] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bAutoSpellCheck]  DEFAULT ((0)),
								[iDefIncidentTypeGroupID] [int] NULL,
								[iDefTillId] [int] NULL,
								[iDefCashAccount] [int] NULL,
								[iDefWhseId] [int] NULL,
								[iNotifyEscalateMinutes] [int] NULL,
								[iNotifyDueMinutes] [int] NULL,
								[bForceThisWarehouse] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bForceThisWarehouse]  DEFAULT ((0)),
								[bAgentActive] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bAgentActive]  DEFAULT ((1)),
								[bCBAgNoneVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bCBAgNoneVisible]  DEFAULT ((0)),
								[bCBAgAllVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bCBAgAllVisible]  DEFAULT ((0)),
								[bJRAgNoneVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bJRAgNoneVisible]  DEFAULT ((0)),
								[bJRAgAllVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bJRAgAllVisible]  DEFAULT ((0)),
								[bCBUseGrpDefaults] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bCBUseGrpDefaults]  DEFAULT ((0)),
								[bJRUseGrpDefaults] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bJRUseGrpDefaults]  DEFAULT ((0)),
								[bCBAgOwnVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bCBAgOwnVisible]  DEFAULT ((1)),
								[bJRAgOwnVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bJRAgOwnVisible]  DEFAULT ((1)),
								[iPOAuthType] [int] NOT NULL CONSTRAINT [DF__rtblAgents_iPOAuthType]  DEFAULT ((0)),
								[iPOIncidentTypeID] [int] NULL,
								[bPOExclusive] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bPOExclusive]  DEFAULT ((1)),
								[fPOLimit] [float] NULL,
								[bPOUseGrpDefaults] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bPOUseGrpDefaults]  DEFAULT ((1)),
								[cAccessPurchaseWhIDLst] [varchar](1024) NULL,
								[cAccessSalesWhIDLst] [varchar](1024) NULL,
								[cAccessOtherTxWhIDList] [varchar](1024) NULL,
								[cAccessPurchaseWhChkLstInd] [char](1) NOT NULL CONSTRAINT [DF__rtblAgents_cAccessPurchaseWhChkLstInd]  DEFAULT ('2'),
								[cAccessSalesWhChkLstInd] [char](1) NOT NULL CONSTRAINT [DF__rtblAgents_cAccessSalesWhChkLstInd]  DEFAULT ('2'),
								[cAccessOtherTxWhChkLstInd] [char](1) NOT NULL CONSTRAINT [DF__rtblAgents_cAccessOtherTxWhChkLstInd]  DEFAULT ('2'),
								[iDefProjectID] [int] NULL,
								[cAccessProjectIDLst] [varchar](1024) NULL,
								[cAccessProjectChkLstInd] [char](1) NULL,
								[iDefRepID] [int] NULL,
								[cAccessRepIDLst] [varchar](1024) NULL,
								[cAccessRepChkLstInd] [char](1) NULL,
								[_rtblAgents_iBranchID] [int] NULL,
								[_rtblAgents_dCreatedDate] [datetime] NULL,
								[_rtblAgents_dModifiedDate] [datetime] NULL,
								[_rtblAgents_iCreatedBranchID] [int] NULL,
								[_rtblAgents_iModifiedBranchID] [int] NULL,
								[_rtblAgents_iCreatedAgentID] [int] NULL,
								[_rtblAgents_iModifiedAgentID] [int] NULL,
								[_rtblAgents_iChangeSetID] [int] NULL,
								[Max_LDisc] [float] NOT NULL CONSTRAINT [DF__rtblAgents_Max_LDisc]  DEFAULT ((100)),
								[Max_Disc] [float] NOT NULL CONSTRAINT [DF__rtblAgents_Max_Disc]  DEFAULT ((100)),
								[cOperatorCode] [varchar](50) NULL,
								[cOperatorPassword] [varchar](50) NULL,
								[cOperatorNewPassword] [varchar](50) NULL,
								[cAccessBranchIDLst] [varchar](1024) NULL,
								[cAccessBranchChkLstInd] [char](1) NULL,
								[iDocketInputMode] [int] NOT NULL CONSTRAINT [DF__rtblAgents_iDocketInputMode]  DEFAULT ((0)),
								[cOperatorCodePOS] [varchar](50) NULL,
								[cOperatorPasswordPOS] [varchar](50) NULL,
								[cOperatorNewPasswordPOS] [varchar](50) NULL,
								[bCanChangeSessionDate] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bCanChangeSessionDate]  DEFAULT ((0)),
								[cEFTOperatorCode] [varchar](6) NULL,
								[bSupervisorAgent] [bit] NULL CONSTRAINT [DF__rtblAgents_bSupervisorAgent]  DEFAULT ((0)),
								[fDefMax_LDisc] [float] NULL,
								[fDefMax_Disc] [float] NULL,
								[bQuoteAir] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bQuoteAir]  DEFAULT ((0)),
								[bLockedOut] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bLockedOut]  DEFAULT ((0)),
								[cAccessARGroupIDLst] [varchar](1024) NULL,
								[cAccessARGroupChkLstInd] [char](1) NOT NULL CONSTRAINT [DF__rtblAgents_cAccessARGroupChkLstInd]  DEFAULT ((2)),
								[bIncludeARNoGroups] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bIncludeARNoGroups]  DEFAULT ((1)),
								[bApplyARGroupsToEnqRep] [bit] NULL,
								[cAccessAPGroupIDLst] [varchar](1024) NULL,
								[cAccessAPGroupChkLstInd] [char](1) NOT NULL CONSTRAINT [DF__rtblAgents_cAccessAPGroupChkLstInd]  DEFAULT ((2)),
								[bIncludeAPNoGroups] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bIncludeAPNoGroups]  DEFAULT ((1)),
								[bApplyAPGroupsToEnqRep] [bit] NULL,
								[vbBiometric] [varchar](max) NULL,
								[bApplyAccessRepsToReports] [bit] NULL,
								[bApplyAccessProjectsToReports] [bit] NULL,
								[idPOSMenuSetup] [int] NULL,
								[bAgentIsBuyer] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bAgentIsBuyer]  DEFAULT ((0)),
								[bUseBiometric] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bUseBiometric]  DEFAULT ((0)),
								[FiscalPrinterId] [int] NOT NULL CONSTRAINT [DF__rtblAgents_FiscalPrinterId]  DEFAULT ((0)),
								[FiscalDeviceId] [int] NOT NULL CONSTRAINT [DF__rtblAgents_FiscalDeviceId]  DEFAULT ((0)),
							 CONSTRAINT [PK__rtblUsers] PRIMARY KEY CLUSTERED 
							(
								[idAgents] ASC
							)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
							) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
        }
        /// <summary>
        /// Creates _rtblAgentGroups when it is absent. Its primary key on idAgentGroups is
        /// NONCLUSTERED and no clustered index is declared, so the table is stored as a heap,
        /// unlike _rtblAgents.
        /// </summary>
        static void checkCreateAgentGroups(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            if (!db.CheckIfTableExists("_rtblAgentGroups"))
            {
                // cGroupName is nullable and has no unique constraint, so the schema allows
                // unnamed or same-named groups. Only idAgentGroups is unique. iAssignRule defaults
                // to 0 and iAssignAgent is nullable, so a new group row has no iAssignAgent value
                // unless the insert supplies one.
                db.Run(@"CREATE TABLE [dbo].[_rtblAgentGroups](
							[idAgentGroups] [int] IDENTITY(1,1) NOT NULL,
							[bSysGroup] [bit] NOT NULL CONSTRAINT [DF__rtblUserGroups_bSysGroup]  DEFAULT ((0)),
							[cGroupName] [varchar](30) NULL,
							[cDescription] [varchar](50) NULL,
							[cComments] [varchar](1024) NULL,
							[bCanAssign] [bit] NOT NULL CONSTRAINT [DF__rtblUserGroups_bCanAssign]  DEFAULT ((1)),
							[iAssignRule] [int] NOT NULL CONSTRAINT [DF__rtblAgentGroups_iAssignRule]  DEFAULT ((0)),
							[iAssignAgent] [int] NULL,
							[bUseDefaultTree] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bUseDefaultTree]  DEFAULT ((1)),
							[bCBGrpAllVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bCBGrpAllVisible]  DEFAULT ((0)),
							[bCBGrpNoneVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bCBGrpNoneVisible]  DEFAULT ((0)),
							[bJRGrpAllVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bJRGrpAllVisible]  DEFAULT ((0)),
							[bJRGrpNoneVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bJRGrpNoneVisible]  DEFAULT ((0)),
							[bCBGrpAgentVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bCBGrpAgentVisible]  DEFAULT ((1)),
							[bJRGrpAgentVisible] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bJRGrpAgentVisible]  DEFAULT ((1)),
							[iPOAuthType] [int] NOT NULL CONSTRAINT [DF__rtblAgentGroups_iPOAuthType]  DEFAULT ((0)),
							[iPOIncidentTypeID] [int] NULL,
							[bPOExclusive] [bit] NOT NULL CONSTRAINT [DF__rtblAgentGroups_bPOExclusive]  DEFAULT ((1)),
							[fPOLimit] [float] NULL,
							[bPOUseDefaults] [bit] NOT NULL CONSTRAINT [DF__rtblAgents_bPOUseDefaults]  DEFAULT ((1)),
							[_rtblAgentGroups_iBranchID] [int] NULL,
							[_rtblAgentGroups_dCreatedDate] [datetime] NULL,
							[_rtblAgentGroups_dModifiedDate] [datetime] NULL,
							[_rtblAgentGroups_iCreatedBranchID] [int] NULL,
							[_rtblAgentGroups_iModifiedBranchID] [int] NULL,
							[_rtblAgentGroups_iCreatedAgentID] [int] NULL,
							[_rtblAgentGroups_iModifiedAgentID] [int] NULL,
							[_rtblAgentGroups_iChangeSetID] [int] NULL,
							[idPOSMenuSetup] [int] NULL,
							 CONSTRAINT [PK__rtblUserGroups] PRIMARY KEY NONCLUSTERED 
							(
								[idAgentGroups] ASC
							)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
							) ON [PRIMARY]");
            }
        }
        /// <summary>
        /// Creates the _rtblAgentGroupMembers link table when it is absent. It has no identity
        /// column, so rows are identified only by their group and agent ids.
        /// </summary>
        static void checkCreateAgentGroupMembers(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            if (!db.CheckIfTableExists("_rtblAgentGroupMembers"))
            {
                // The composite key lists iGroupID before iAgentID. A lookup by group can seek on
                // the key's leading column, while a lookup by agent alone cannot use it to seek.
                // The key is nonclustered, so this table is also a heap.
                db.Run(@"CREATE TABLE [dbo].[_rtblAgentGroupMembers](
								[iGroupID] [int] NOT NULL,
								[iAgentID] [int] NOT NULL,
								[bSysGroupMember] [bit] NOT NULL CONSTRAINT [DF__rtblUserGroupMembers_bSysGroupMember]  DEFAULT ((0)),
								[_rtblAgentGroupMembers_iBranchID] [int] NULL,
								[_rtblAgentGroupMembers_dCreatedDate] [datetime] NULL,
								[_rtblAgentGroupMembers_dModifiedDate] [datetime] NULL,
								[_rtblAgentGroupMembers_iCreatedBranchID] [int] NULL,
								[_rtblAgentGroupMembers_iModifiedBranchID] [int] NULL,
								[_rtblAgentGroupMembers_iCreatedAgentID] [int] NULL,
								[_rtblAgentGroupMembers_iModifiedAgentID] [int] NULL,
								[_rtblAgentGroupMembers_iChangeSetID] [int] NULL,
							 CONSTRAINT [PK__rtblUserGroupMembers] PRIMARY KEY NONCLUSTERED 
							(
								[iGroupID] ASC,
								[iAgentID] ASC
							)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
							) ON [PRIMARY]");
            }
        }
        /// <summary>
        /// Creates _btblCMWorkflow when it is absent. cName is the one required text column and
        /// holds at most 30 characters.
        /// </summary>
        static void checkCreateWorkflow(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            if (!db.CheckIfTableExists("_btblCMWorkflow"))
            {
                // bPOWorkflow is the only flag and defaults to 0. The eight trailing
                // _btblCMWorkflow_ columns follow the same branch, date, agent and change-set
                // audit pattern as every other table in this file. All are nullable, and no
                // statement in this file writes them for workflows. FILLFACTOR 90 leaves a tenth
                // of each index leaf page free when the index is built or rebuilt, which reduces
                // page splits on later inserts between existing keys.
                db.Run(@"CREATE TABLE [dbo].[_btblCMWorkflow](
										[idWorkflow] [int] IDENTITY(1,1) NOT NULL,
										[cName] [varchar](30) NOT NULL,
										[cDescription] [varchar](50) NULL,
										[bPOWorkflow] [bit] NOT NULL CONSTRAINT [DF__btblCMWorkflow_bPOWorkflow]  DEFAULT ((0)),
										[_btblCMWorkflow_iBranchID] [int] NULL,
										[_btblCMWorkflow_dCreatedDate] [datetime] NULL,
										[_btblCMWorkflow_dModifiedDate] [datetime] NULL,
										[_btblCMWorkflow_iCreatedBranchID] [int] NULL,
										[_btblCMWorkflow_iModifiedBranchID] [int] NULL,
										[_btblCMWorkflow_iCreatedAgentID] [int] NULL,
										[_btblCMWorkflow_iModifiedAgentID] [int] NULL,
										[_btblCMWorkflow_iChangeSetID] [int] NULL,
									 CONSTRAINT [PK__btblCMWorkflow] PRIMARY KEY CLUSTERED 
									(
										[idWorkflow] ASC
									)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
									) ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Creates _btblCMWorkflowStatus when it is absent. cStatusCode is required and limited to
        /// 20 characters, while cDescription is optional.
        /// </summary>
        static void checkCreateWorkflowStatus(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            if (!db.CheckIfTableExists("_btblCMWorkflowStatus"))
            {
                // This table has no text or max-length column, so the script has no TEXTIMAGE_ON
                // clause, which SQL Server would reject here.
                db.Run(@"CREATE TABLE [dbo].[_btblCMWorkflowStatus](
								[idWorkflowStatus] [int] IDENTITY(1,1) NOT NULL,
								[cStatusCode] [varchar](20) NOT NULL,
								[cDescription] [varchar](50) NULL,
								[_btblCMWorkflowStatus_iBranchID] [int] NULL,
								[_btblCMWorkflowStatus_dCreatedDate] [datetime] NULL,
								[_btblCMWorkflowStatus_dModifiedDate] [datetime] NULL,
								[_btblCMWorkflowStatus_iCreatedBranchID] [int] NULL,
								[_btblCMWorkflowStatus_iModifiedBranchID] [int] NULL,
								[_btblCMWorkflowStatus_iCreatedAgentID] [int] NULL,
								[_btblCMWorkflowStatus_iModifiedAgentID] [int] NULL,
								[_btblCMWorkflowStatus_iChangeSetID] [int] NULL,
							 CONSTRAINT [PK__btblCMWorkflowStatus] PRIMARY KEY CLUSTERED 
							(
								[idWorkflowStatus] ASC
							)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
							) ON [PRIMARY]
							");
            }
        }

        /// <summary>
        /// Creates _btblCMWorkflowMembers when it is absent. iWorkflowID, iAgentID, cAgentType,
        /// iWorkflowStatusID and iSequenceNo are all NOT NULL without defaults, so every insert
        /// must supply those five.
        /// </summary>
        static void checkCreateWorkflowMembers(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            if (!db.CheckIfTableExists("_btblCMWorkflowMembers"))
            {
                // bAllowCloseAfterReject is the one flag that defaults to 1. bAllowReject,
                // bOverrideAutoAssign, bPOApprove and bPOCancelonReject default to 0. iEscGroupID
                // and iPOCancelReasonID are nullable, so a member row can omit both.
                db.Run(@"CREATE TABLE [dbo].[_btblCMWorkflowMembers](
								[idWorkflowMembers] [int] IDENTITY(1,1) NOT NULL,
								[iWorkflowID] [int] NOT NULL,
								[iAgentID] [int] NOT NULL,
								[cAgentType] [char](1) NOT NULL,
								[iWorkflowStatusID] [int] NOT NULL,
								[iSequenceNo] [int] NOT NULL,
								[bAllowReject] [bit] NOT NULL CONSTRAINT [DF__btblCMWorkflowMembers_bAllowReject]  DEFAULT ((0)),
								[bAllowCloseAfterReject] [bit] NOT NULL CONSTRAINT [DF__btblCMWorkflowMembers_bAllowCloseAfterReject]  DEFAULT ((1)),
								[iEscGroupID] [int] NULL,
								[bOverrideAutoAssign] [bit] NOT NULL CONSTRAINT [DF__btblCMWorkflowMembers_bOverrideAutoAssign]  DEFAULT ((0)),
								[bPOApprove] [bit] NOT NULL CONSTRAINT [DF__btblCMWorkflowMembers_bPOApprove]  DEFAULT ((0)),
								[bPOCancelonReject] [bit] NOT NULL CONSTRAINT [DF__btblCMWorkflowMembers_bPOCancelonReject]  DEFAULT ((0)),
								[iPOCancelReasonID] [int] NULL,
								[_btblCMWorkflowMembers_iBranchID] [int] NULL,
								[_btblCMWorkflowMembers_dCreatedDate] [datetime] NULL,
								[_btblCMWorkflowMembers_dModifiedDate] [datetime] NULL,
								[_btblCMWorkflowMembers_iCreatedBranchID] [int] NULL,
								[_btblCMWorkflowMembers_iModifiedBranchID] [int] NULL,
								[_btblCMWorkflowMembers_iCreatedAgentID] [int] NULL,
								[_btblCMWorkflowMembers_iModifiedAgentID] [int] NULL,
								[_btblCMWorkflowMembers_iChangeSetID] [int] NULL,
							 CONSTRAINT [PK__btblCMWorkflowMembers] PRIMARY KEY CLUSTERED 
							(
								[idWorkflowMembers] ASC
							)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
							) ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Creates _rtblIncidents when it is absent. Both procedures post to this table.
        /// </summary>
        static void checkCreateIncidents(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            if (!db.CheckIfTableExists("_rtblIncidents"))
            {
                // dCreated, dLastModified, iClassID, iIncidentStatusID, iPriorityID and
                // iCurrentAgentID are NOT NULL without defaults, so a direct insert must list
                // them, as the insert in _rspIncidentPost does. Many link columns, such as
                // iDebtorID, iStockID, iProspectID and iContractTxID, default to 0.
                // _rspIncidentPost treats a contract transaction id of 0 as no transaction yet.
                // cChangeLog uses the text type, which cannot be joined with +, so
                // _rspIncidentLogPost casts it before appending.
                db.Run(@"CREATE TABLE [dbo].[_rtblIncidents](
								[idIncidents] [int] IDENTITY(1,1) NOT NULL,
								[dCreated] [datetime] NOT NULL,
								[dLastModified] [datetime] NOT NULL,
								[iClassID] [int] NOT NULL,
								[iIncidentStatusID] [int] NOT NULL,
								[bRequireAck] [bit] NOT NULL CONSTRAINT [DF__rtblTasks_bRequireAck]  DEFAULT ((0)),
								[iDebtorID] [int] NOT NULL CONSTRAINT [DF__rtblTasks_iCompanyID]  DEFAULT ((0)),
								[iPersonID] [int] NOT NULL CONSTRAINT [DF__rtblTasks_iPersonID]  DEFAULT ((0)),
								[iIncidentCatID] [int] NULL CONSTRAINT [DF__rtblTasks_iTaskCatID]  DEFAULT ((0)),
								[cOurRef] [varchar](50) NULL,
								[cYourRef] [varchar](50) NULL,
								[cOutline] [varchar](1024) NULL,
								[iPriorityID] [int] NOT NULL,
								[iEscalateGrpID] [int] NOT NULL CONSTRAINT [DF__rtblTasks_iEscalateGrpID]  DEFAULT ((0)),
								[iAgentGroupID] [int] NOT NULL CONSTRAINT [DF__rtblTasks_iAgentGroupID]  DEFAULT ((0)),
								[iCurrentAgentID] [int] NOT NULL,
								[iContractTxID] [int] NOT NULL CONSTRAINT [DF__rtblTasks_iContractTxID]  DEFAULT ((0)),
								[iStockID] [int] NOT NULL CONSTRAINT [DF__rtblTasks_iProductHistoryID]  DEFAULT ((0)),
								[iPrivNode] [int] NULL,
								[iIncidentTypeID] [int] NOT NULL CONSTRAINT [DF__rtblIncidents_iIncidentTypeID]  DEFAULT ((0)),
								[dDueBy] [datetime] NULL,
								[iDuration] [int] NULL,
								[iContractID] [int] NULL,
								[cChangeLog] [text] NULL,
								[iIncidentTypeGroupID] [int] NULL,
								[iWorkflowID] [int] NULL,
								[iWorkflowStatusID] [int] NULL,
								[bHasBeenRejected] [bit] NOT NULL CONSTRAINT [DF__rtblIncidents_bHasBeenRejected]  DEFAULT ((0)),
								[iSupplierID] [int] NULL,
								[iFixedAssetID] [int] NULL,
								[iEmployeeID] [int] NULL,
								[iProjectID] [int] NULL,
								[iJobCostingID] [int] NULL,
								[iProspectID] [int] NOT NULL CONSTRAINT [DF__rtblIncidents_iProspectID]  DEFAULT ((0)),
								[iOpportunityID] [int] NOT NULL CONSTRAINT [DF__rtblIncidents_iOpportunityID]  DEFAULT ((0)),
								[iPOInvoiceID] [int] NOT NULL CONSTRAINT [DF__rtblIncidents_iPOInvoiceID]  DEFAULT ((0)),
								[bPOViewed] [bit] NOT NULL CONSTRAINT [DF__rtblIncidents_bPOViewed]  DEFAULT ((0)),
								[iRequisitionID] [int] NOT NULL CONSTRAINT [DF__rtblIncidents_iRequisitionID]  DEFAULT ((0)),
								[_rtblIncidents_iBranchID] [int] NULL,
								[_rtblIncidents_dCreatedDate] [datetime] NULL,
								[_rtblIncidents_dModifiedDate] [datetime] NULL,
								[_rtblIncidents_iCreatedBranchID] [int] NULL,
								[_rtblIncidents_iModifiedBranchID] [int] NULL,
								[_rtblIncidents_iCreatedAgentID] [int] NULL,
								[_rtblIncidents_iModifiedAgentID] [int] NULL,
								[_rtblIncidents_iChangeSetID] [int] NULL,
								[iLinkID] [int] NULL,
								[iRfqID] [int] NULL,
								[iSIMReqID] [int] NULL,
							 CONSTRAINT [PK__rtblTasks] PRIMARY KEY CLUSTERED 
							(
								[idIncidents] ASC
							)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
							) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Creates _rtblIncidentLog when it is absent. Each row records one action on one incident,
        /// keyed by the identity idIncidentLog, with iIncidentID holding the incident id.
        /// </summary>
        static void checkCreateIncidentLog(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            if (!db.CheckIfTableExists("_rtblIncidentLog"))
            {
                // The DEFAULT on cSourceID has no constraint name, so SQL Server generates a name
                // that can differ from one database to another. Dropping that default later means
                // looking up the generated name first. cResolution and cSourceContent use the text
                // type, which is what permits TEXTIMAGE_ON here.
                db.Run(@"CREATE TABLE [dbo].[_rtblIncidentLog](
								[idIncidentLog] [int] IDENTITY(1,1) NOT NULL,
								[iIncidentID] [int] NOT NULL,
								[dActionDate] [datetime] NOT NULL,
								[iIncidentActionID] [int] NOT NULL,
								[cResolution] [text] NULL,
								[iAgentID] [int] NULL,
								[bProxy] [bit] NOT NULL CONSTRAINT [DF__rtblTaskLog_bProxy]  DEFAULT ((0)),
								[iNewAgentID] [int] NULL,
								[cSourceContent] [text] NULL,
								[cSourceID] [varchar](128) NULL DEFAULT (''),
								[_rtblIncidentLog_iBranchID] [int] NULL,
								[_rtblIncidentLog_dCreatedDate] [datetime] NULL,
								[_rtblIncidentLog_dModifiedDate] [datetime] NULL,
								[_rtblIncidentLog_iCreatedBranchID] [int] NULL,
								[_rtblIncidentLog_iModifiedBranchID] [int] NULL,
								[_rtblIncidentLog_iCreatedAgentID] [int] NULL,
								[_rtblIncidentLog_iModifiedAgentID] [int] NULL,
								[_rtblIncidentLog_iChangeSetID] [int] NULL,
								[iRejectReasonID] [int] NULL,
								 CONSTRAINT [PK__rtblTaskLog] PRIMARY KEY CLUSTERED 
								(
									[idIncidentLog] ASC
								)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
								) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
        }
        #endregion Create Tables


        #region Create Functions

        static void checkCreateSPIncidentLog(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            // After the log write, the incident's status comes from the action id. Action 1 gives
            // status 1, action 4 gives status 3, and every other value gives 2; for example,
            // action 7 leaves the incident at status 2. iCurrentAgentID becomes @tliNewAgentID.
            // cChangeLog gains the time, a tab, 'Responsible Agent: ' and the agent's name. An
            // unknown @tliAgentID leaves the name as '', because a SELECT that matches no row
            // assigns nothing. Updating an existing log row leaves its iRejectReasonID and branch
            // column unchanged.
            db.CheckandCreateDatabaseFunctions(new Dictionary<string, string> {
                { "_rspIncidentLogPost", @"CREATE procedure [dbo].[_rspIncidentLogPost]
									  @tliID int,
									  @tliIncidentID int,
									  @tldActionDate datetime,
									  @tliIncidentActionID int,
									  @tlcResolution text,
									  @tliAgentID int,
									  @tlbProxy bit,
									  @tliNewAgentID int,
									  @tliRejectReasonID int = 0
 
									as
									set nocount on
									begin tran
									declare @SPError int
									declare @AbortMessage varchar(512) -- holder for a message if I want to abort the tran manually sometime
									declare @NewIdentity int
									declare @AgentName varchar(20)
									declare @iBranchID int
									set @AgentName = ''
									select @iBranchID = IsNull(_rtblIncidents_iBranchID,0) from _rtblIncidents where idIncidents=@tliIncidentID
									-- Some checks
									if (@tliIncidentID = 0) begin -- Not allowed !!
									  set @AbortMessage = 'No IncidentID specified (Brilliant._rspIncidentLogPost_01)'
									  goto AbortTranMsg
									end
									if (ISNULL((select idIncidents from _rtblIncidents where idIncidents = @tliIncidentID), 0) = 0) begin -- IncidentID not found - must exist
									  set @AbortMessage = 'Specified IncidentID not found (Brilliant._rspIncidentLogPost_02)'
									  goto AbortTranMsg
									end
									if (@tliIncidentActionID = 0) begin -- Not allowed !!
									  set @AbortMessage = 'No ActionID specified (Brilliant._rspIncidentLogPost_03)'
									  goto AbortTranMsg
									end
									set @tldActionDate = GetDate() -- Set this to the servers time for consistency
									if (@tliID = 0) begin -- New record
									  insert into _rtblIncidentLog
									   (iIncidentID,
										dActionDate,
										iIncidentActionID,
										cResolution,
										iAgentID,
										bProxy,
										iNewAgentID,
										iRejectReasonID,
										_rtblIncidentLog_iBranchID)
									  values
									   (@tliIncidentID,
										@tldActionDate,
										@tliIncidentActionID,
										@tlcResolution,
										@tliAgentID,
										@tlbProxy,
										@tliNewAgentID,
										@tliRejectReasonID,
										@iBranchID)
									  set @NewIdentity = scope_identity()
									end
									else begin
									  update _rtblIncidentLog
										set iIncidentID       = @tliIncidentID,
											dActionDate       = @tldActionDate,
											iIncidentActionID = @tliIncidentActionID,
											cResolution       = @tlcResolution,
											iAgentID          = @tliAgentID,
											bProxy            = @tlbProxy,
											iNewAgentID       = @tliNewAgentID
										where
											idIncidentLog = @tliID
									  set @NewIdentity = @tliID
									end
									set @SPError = @@ERROR
									if @SPError <> 0 goto AbortTran
									-- Update any Notification record that did not know about this action yet
									--update _rtblNotify
									--set iIncidentLogID = @NewIdentity
									--where iIncidentID = @tliIncidentID and iIncidentLogID = 9999999
									--set @SPError = @@ERROR
									--if @SPError <> 0 goto AbortTran
									-- Update the parent Incident record
									-- Some hard-coding again from _rtblIncidentAction and _rtblIncidentStatus
									declare @StatusID int
									set @StatusID =
									  case @tliIncidentActionID
										when 1 then 1 --   Assigned     -> Not Started
										when 2 then 2 --   Action       -> In Progress
										when 3 then 2 --   Acknowledged -> In Progress
										when 4 then 3 --   Closed       -> Closed
										when 5 then 2 --   Re-routed    -> In Progress
										when 6 then 2 --   Re-opened    -> In Progress
										when 7 then 2 --   Escalated    -> In Progress
										when 8 then 2 --   E-mailed     -> In Progress
										else 2        --   Default (?), In Progress
									  end
									Select @AgentName = cAgentName  from  _rtblAgents
									  where idAgents = @tliAgentID
									update _rtblIncidents
									  set dLastModified = GetDate(),
										  iIncidentStatusID = @StatusID,
										  iCurrentAgentID = @tliNewAgentID,
										  cChangeLog = IsNull(cast(_rtblIncidents.cChangeLog as varchar(MAX)), '') + convert(varchar(20), GetDate()) + char(9) + 'Responsible Agent: ' + @AgentName + char(10) + char(13)
									where
									  idIncidents = @tliIncidentID
									set @SPError = @@ERROR
									if @SPError <> 0 goto AbortTran
									goto CommitTran
									AbortTranMsg:
									  rollback tran
									  RAISERROR (@AbortMessage, 16, 1)
									  return 0
									AbortTran:
									  rollback tran
									  RAISERROR (@SPError, 16, 1)
									  return 0
									CommitTran:
									  commit tran
									  return @NewIdentity" }});
        }

        static void checkCreateSPIncidentPost(IDatabaseObject db = null)
        {
            if (db == null) db = FlowManager.Database;
            // On an update, action 9, or action 10 with @bSendRejectionNotifications set to 1,
            // opens a cursor over the distinct agents in the incident's log, excluding
            // @triActionAgentID and system accounts. A non-empty @trcUserFields or @trcUserFields2
            // is spliced into 'update _rtblIncidents set ... where idIncidents=' + STR(id). STR
            // pads to ten characters, so id 42 gets eight leading spaces, which SQL accepts. A
            // contract id with transaction id 0 must name a _rtblContracts row whose iDebtorID
            // equals @triDebtorID, or the post aborts. With both ids set, @triBillableTime is
            // written to iDurationMins.
            db.CheckandCreateDatabaseFunctions(new Dictionary<string, string> { {
                "_rspIncidentPost",
                @"CREATE procedure [dbo].[_rspIncidentPost]
								  @triID int,
								  @trdCreated datetime,
								  @trdLastModified datetime,
								  @trdDueBy datetime,
								  @triClassID int,
								  @triIncidentStatusID int,
								  @trbRequireAck bit,
								  @triDebtorID int,
								  @triPersonID int,
								  @triIncidentCatID int,
								  @triIncidentTypeID int,
								  @trcOurRef varchar(50),
								  @trcYourRef varchar(50),
								  @trcOutline varchar(1024),
								  @triPriorityID int,
								  @triEscalateGrpID int,
								  @triAgentGroupID int,
								  @triCurrentAgentID int, -- leave 0 to auto-assign, UserGroupID must be set
								  @triContractID int, -- if this is a new Incident, set this and a new Tx will be created
								  @triContractTxID int,
								  @triBillableTime int, -- This should only be set when completing a btTime contracted Incident
								  @triStockID int,
								  @triDuration int,
								  @triIncidentTypeGroupID int,
								  @triWorkflowID int,
								  @triWorkflowStatusID int,
								  @trbHasBeenRejected bit,
								  @iIncidentActionID int,
								  @bSendRejectionNotifications bit,
								  @triSupplierID int,
								  @triFixedAssetID int,
								  @triEmployeeID int,
								  @trcUserFields varchar (MAX),
								  @trcUserFields2 varchar (MAX),
								  @triProjectID int,
								  @triJobCostingID int,
								  @triProspectID int,
								  @triOpportunityID int,
								  @triPOInvoiceID int,
								  @triRequisitionID int,
								  @triActionAgentID int,
								  @triBranchID int = 0
 
								as
								set nocount on
								begin tran
								declare @SPError int
								declare @AbortMessage varchar(512) -- holder for a message if I want to abort the tran manually sometime
								declare @NewIdentity int
								declare @UDFSQLText varchar (MAX) -- holder for the SQL text that will update the incident
								declare @UDFPos int
								--declare @UDFTempFields varchar (1000)
								-- Check that if no Agent has been specified, there is an Escalation Group to assign to
								if (@triEscalateGrpID = 0) and (@triCurrentAgentID = 0) begin
								  set @AbortMessage = 'No Escalation Group or Agent specified for this Incident! (Brilliant._rspIncidentPost_01)'
								  goto AbortTranMsg
								end
								if (@triID = 0) begin -- new record
								  set @triIncidentStatusID = 1   -- This is a new Incident, so status is Not Started - HARD CODE from table _rtblIncidentStatus
								end
								if (@trdCreated = 0) begin
								  set @trdCreated = GetDate()
								end
								set @trdLastModified = GetDate()
								-- Post the Incident record
								if (@triID = 0) begin
								  insert into _rtblIncidents
								   (dCreated,
									dLastModified,
									dDueBy,
									iClassID,
									iIncidentStatusID,
									bRequireAck,
									iDebtorID,
									iContractID,
									iPersonID,
									iIncidentCatID,
									iIncidentTypeID,
									cOurRef,
									cYourRef,
									cOutline,
									iPriorityID,
									iEscalateGrpID,
									iAgentGroupID,
									iCurrentAgentID,
									iStockID,
									iDuration,
									iIncidentTypeGroupID,
									iWorkflowID,
									iWorkflowStatusID,
									bHasBeenRejected,
									iSupplierID,
									iFixedAssetID,
									iEmployeeID,
									iProjectID,
									iJobCostingID,
									iProspectID,
									iOpportunityID,
									iPOInvoiceID,
									iRequisitionID,
									_rtblIncidents_iBranchID
								   )
								  values
								   (@trdCreated,
									@trdLastModified,
									@trdDueBy,
									@triClassID,
									@triIncidentStatusID,
									@trbRequireAck,
									@triDebtorID,
									@triContractID,
									@triPersonID,
									@triIncidentCatID,
									@triIncidentTypeID,
									@trcOurRef,
									@trcYourRef,
									@trcOutline,
									@triPriorityID,
									@triEscalateGrpID,
									@triAgentGroupID,
									@triCurrentAgentID,
									@triStockID,
									@triDuration,
									@triIncidentTypeGroupID,
									@triWorkflowID,
									@triWorkflowStatusID,
									@trbHasBeenRejected,
									@triSupplierID,
									@triFixedAssetID,
									@triEmployeeID,
									@triProjectID,
									@triJobCostingID,
									@triProspectID,
									@triOpportunityID,
									@triPOInvoiceID,
									@triRequisitionID,
									@triBranchID
									)
								  set @NewIdentity = scope_identity()
								end
								else begin
								  DECLARE @DateNow datetime
								  set @DateNow = GetDate()
								  declare @SenderID int
								  -- Send notifications to all prior agents if incident is approved...and
								  --Send notifications to all prior agents if incident is rejected...
								  if (((@iIncidentActionID = 10) and(@bSendRejectionNotifications = 1)) or(@iIncidentActionID = 9)) begin
								  DECLARE @iNewAgentID int
								  DECLARE agents_cursor CURSOR FOR
									Select distinct iAgentID from _rtblIncidentLog

									  where (iIncidentID = @triID) and(iAgentID <> @triActionAgentID) and
											(ISNULL((select bSysAccount from _rtblAgents where idAgents = iAgentID), 0) = 0)    --notify all agents except system agent
								  OPEN agents_cursor
								  FETCH NEXT FROM agents_cursor INTO @iNewAgentID
								  WHILE @@FETCH_STATUS = 0 BEGIN
									--exec _rspIncidentNotifyPost 0, @DateNow, @iNewAgentID, @triID, 9999999, 0
									  FETCH NEXT FROM agents_cursor INTO @iNewAgentID
									END
									CLOSE agents_cursor
									DEALLOCATE agents_cursor
								  end
								  else begin
									set @SenderID = ISNULL((select top 1 iNewAgentID from _rtblIncidentLog where iIncidentID = @triID order by dActionDate desc), 0)
									--Does the existing record require acknowledgement
								   -- If RequireAck flag set on Incident record, then find oldest action -the request for Ack must have come from this sender
									if ((select bRequireAck from _rtblIncidents where idIncidents = @triID) = 1) begin
									  if (@SenderID > 0) and(@SenderID <> @triCurrentAgentID) and(ISNULL((select bSysAccount from _rtblAgents where idAgents = @SenderID), 0) = 0) begin
									  --exec _rspIncidentNotifyPost 0, @DateNow, @SenderID, @triID, 9999999, 0
										set @SPError = @@ERROR
										if @SPError <> 0 goto AbortTran
									  end
									end
								  end

								  update _rtblIncidents
									set dCreated = @trdCreated,
										dLastModified = @trdLastModified,
										dDueBy = @trdDueBy,
										iClassID = @triClassID,
										iIncidentStatusID = @triIncidentStatusID,
										bRequireAck = @trbRequireAck,
										iDebtorID = @triDebtorID,
										iContractID = @triContractID,
										iPersonID = @triPersonID,
										iIncidentCatID = @triIncidentCatID,
										iIncidentTypeID = @triIncidentTypeID,
										cOurRef = @trcOurRef,
										cYourRef = @trcYourRef,
										cOutline = @trcOutline,
										iPriorityID = @triPriorityID,
										iEscalateGrpID = @triEscalateGrpID,
										iAgentGroupID = @triAgentGroupID,
										iCurrentAgentID = @triCurrentAgentID,
										iStockID = @triStockID,
										iDuration = @triDuration,
										iIncidentTypeGroupID = @triIncidentTypeGroupID,
										iWorkflowID = @triWorkflowID,
										iWorkflowStatusID = @triWorkflowStatusID,
										bHasBeenRejected = @trbHasBeenRejected,
										iSupplierID = @triSupplierID,
										iFixedAssetID = @triFixedAssetID,
										iEmployeeID = @triEmployeeID,
										  iProjectID = @triProjectID,
										  iJobCostingID = @triJobCostingID,
										iProspectId = @triProspectID,
										iOpportunityID = @triOpportunityID,
										iPOInvoiceID = @triPOInvoiceID,
										iRequisitionID = @triRequisitionID

									where
										idIncidents = @triID
								  set @NewIdentity = @triID
								end
								set @SPError = @@ERROR
								if @SPError <> 0 goto AbortTran
								--Post User Defined Fields
								if (len(@trcUserFields) > 0) begin
								 set @UDFSQLText = 'update _rtblIncidents set ' + @trcUserFields + '  where idIncidents=' + STR(@NewIdentity)
								  execute(@UDFSQLText)
								  set @SPError = @@ERROR
								  if @SPError <> 0 goto AbortTran
								end
								if (len(@trcUserFields2) > 0) begin
								 set @UDFSQLText = 'update _rtblIncidents set ' + @trcUserFields2 + '  where idIncidents=' + STR(@NewIdentity)
								  execute(@UDFSQLText)
								  set @SPError = @@ERROR
								  if @SPError <> 0 goto AbortTran
								end
								-- Post Contract Transaction
								if (@triContractID > 0) and(@triContractTxID = 0) begin-- ContractID specified, no Tx yet
								  if (exists(select * from _rtblContracts where idContracts = @triContractID)) begin
								   -- Check if this contract is for this Debtor
									if ((select iDebtorID from _rtblContracts where idContracts = @triContractID) = @triDebtorID) begin
									  --exec @triContractTxID = _rspContractTxNew @triContractID, @NewIdentity, @triBillableTime
									  set @SPError = @@ERROR
									  if @SPError <> 0 goto AbortTran
									  --Set the Tx ID on this Incident record
									  update _rtblIncidents
									  set iContractTxID = @triContractTxID
									  where idIncidents = @NewIdentity-- This is a new record
									  set @SPError = @@ERROR
									  if @SPError <> 0 goto AbortTran
									end
									else begin
									  set @AbortMessage = 'Specified Contract does not belong to the specified Debtor! (Brilliant._rspIncidentPost_03)'
									  goto AbortTranMsg
									end
								  end
								  else begin
									set @AbortMessage = 'Specified Contract could not be found! (Brilliant._rspIncidentPost_02)'
									goto AbortTranMsg
								  end
								end
								else
								  if (@triContractID > 0) and(@triContractTxID > 0) begin-- ContractID and Tx specified, update Tx
								 -- Contract exists, post billable time (if anything)
				update _rtblContractTx
									set iDurationMins = @triBillableTime
									where idContractTx = @triContractTxID
									set @SPError = @@ERROR
									if @SPError <> 0 goto AbortTran
								  end
								goto CommitTran
								AbortTranMsg:
			rollback tran
								  RAISERROR(@AbortMessage, 16, 1)
								  return 0
								AbortTran:
			rollback tran
								  RAISERROR(@SPError, 16, 1)
								  return 0
								CommitTran:
			commit tran
								  if (@triID = 0)
				return @NewIdentity
								  else
				return @triID"
            }});
        }

        #endregion Create Functions
    }
}
