/*
 * Installs or replaces the stored procedure _AS_AddUpdateAgent, which writes one _rtblAgents row
 * keyed by cAgentName. The class runs nothing itself; it only exposes the SQL text and its
 * settings through IUpdateScripts and IBatchScript properties. When no row has the given
 * cAgentName, the procedure inserts a new one. Otherwise it updates every listed column of the
 * existing row except bSysAccount and cAgentName. Both branches return 0. The bQuoteAir column is
 * written only when the major application version read from _etblSystem equals 7, and only through
 * dynamic SQL.
 */
namespace DORDERA.MEF.UpdateScripts.Version_59.Scripts {
    using Lordenix.Helpers.Update.Interfaces;
    using BudgetModule.MEF.UpdateScripts;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds no state. Each property returns either a constant or a new object, so reading them has
    /// no side effects and instances are interchangeable. Calling the procedure again with the same
    /// cAgentName takes the update branch. That branch overwrites every listed column with the
    /// values passed in, NULLs included, and keeps the row's idAgents, bSysAccount and cAgentName.
    /// Running the script more than once works because the procedure is dropped first, when it is
    /// present as type P or PC, and is then created again.
    /// </summary>
    public class AddUpdateAgent : IUpdateScripts, IBatchScript {
        /// <summary>
        /// Returns the constant 2 on every read. It is an ordering value only; the SQL text never
        /// reads it.
        /// </summary>
        public int UpdateScriptRunOrder => 2;

        /// <summary>
        /// Constant descriptive label for the script. The SQL text does not depend on it.
        /// </summary>
        public string UpdateScriptName => @"Add update agent stored procedure";

        public string UpdateScriptQuery => @"
SET ANSI_NULLS ON

GO

SET QUOTED_IDENTIFIER ON

GO

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_AS_AddUpdateAgent') AND type IN ( N'P', N'PC' ) ) 
	DROP PROCEDURE _AS_AddUpdateAgent

GO

CREATE Procedure [dbo]._AS_AddUpdateAgent

@bSysAccount as bit,
@cAgentName as varchar(50),
@cPassword as varchar(160),
@cFirstName as varchar(20),
@cInitials as varchar(5),
@cLastName as varchar(30),
@cTitle as varchar(6),
@cDisplayName as varchar(60),
@cDescription as varchar(50),
@cTelWork as varchar(20),
@cTelFax as varchar(20),
@cTelMobile as varchar(20),
@cTelHome as varchar(20),
@cEmail as varchar(60),
@cWebPage as varchar(50),
@cComments as varchar(1024),
@cAddressStreet as varchar(512),
@cAddressPOBox as varchar(30),
@cAddressCity as varchar(30),
@cAddressState as varchar(30),
@cAddressZip as varchar(15),
@cAddressCountry as varchar(30),
@bCanAssign as bit,
@bPwdCanChange as bit,
@bPwdMustChange as bit,
@bPwdChangeEvery as bit,
@iPwdChangeDays as int,
@dPwdLastChange as smalldatetime,
@cPwdRemind as varchar(160),
@bAgentOutOffice as bit,
@bExitWarning as bit,
@bCanSetOutOfOffice as bit,
@bKnowledgeBaseWarning as bit,
@bNewIncidentNotification as bit,
@bUseDefaultTree as bit,
@bAutoSpellCheck as bit,
@iDefIncidentTypeGroupID as int,
@iDefTillId as int,
@iDefCashAccount as int,
@iDefWhseId as int,
@iNotifyEscalateMinutes as int,
@iNotifyDueMinutes as int,
@bForceThisWarehouse as bit,
@bAgentActive as bit,
@bCBAgNoneVisible as bit,
@bCBAgAllVisible as bit,
@bJRAgNoneVisible as bit,
@bJRAgAllVisible as bit,
@bCBUseGrpDefaults as bit,
@bJRUseGrpDefaults as bit,
@bCBAgOwnVisible as bit,
@bJRAgOwnVisible as bit,
@iPOAuthType as int,
@iPOIncidentTypeID as int,
@bPOExclusive as bit,
@fPOLimit as float,
@bPOUseGrpDefaults as bit,
@cAccessPurchaseWhIDLst as varchar(1024),
@cAccessSalesWhIDLst as varchar(1024),
@cAccessOtherTxWhIDList as varchar(1024),
@cAccessPurchaseWhChkLstInd as char(1),
@cAccessSalesWhChkLstInd as char(1),
@cAccessOtherTxWhChkLstInd as char(1),
@iDefProjectID as int,
@cAccessProjectIDLst as varchar(1024),
@cAccessProjectChkLstInd as char(1),
@iDefRepID as int,
@cAccessRepIDLst as varchar(1024),
@cAccessRepChkLstInd as char(1),
@Max_LDisc as float,
@Max_Disc as float,
@cOperatorCode as varchar(50),
@cOperatorPassword as varchar(50),
@cOperatorNewPassword as varchar(50),
@cAccessBranchIDLst as varchar(1024),
@cAccessBranchChkLstInd as char(1),
@iDocketInputMode as int,
@cOperatorCodePOS as varchar(50),
@cOperatorPasswordPOS as varchar(50),
@cOperatorNewPasswordPOS as varchar(50),
@bCanChangeSessionDate as bit,
@bQuoteAir as bit,
@cEFTOperatorCode as varchar(6),
@bSupervisorAgent as bit,
@fDefMax_LDisc as float,
@fDefMax_Disc as float,
@bLockedOut as bit,
@cAccessARGroupIDLst as varchar(1024),
@cAccessARGroupChkLstInd as char(1),
@bIncludeARNoGroups as bit,
@bApplyARGroupsToEnqRep as bit,
@cAccessAPGroupIDLst as varchar(1024),
@cAccessAPGroupChkLstInd as char(1),
@bIncludeAPNoGroups as bit,
@bApplyAPGroupsToEnqRep as bit,
@vbBiometric as varchar(max),
@bApplyAccessRepsToReports as bit,
@bApplyAccessProjectsToReports as bit,
@idPOSMenuSetup as int,
@bAgentIsBuyer as bit,
@bUseBiometric as bit,
@FiscalPrinterId as int,
@FiscalDeviceId as int

AS
BEGIN

Declare @idAgents  int
Select @idAgents = (Coalesce((Select idAgents from _rtblAgents where cAgentName =@cAgentName),0))

	DECLARE @Version INT
	DECLARE @variableDeclaration NVARCHAR(MAX)

    IF @idAgents = 0
        BEGIN                    
            Print 'Agent doesnt exists so we create it'
            
			SELECT @Version = LEFT(cValue, CHARINDEX('.', cValue) - 1) 
				FROM _etblSystem 
				WHERE cIdentity = 'Ver_App'

			DECLARE @insertQuery NVARCHAR(MAX)

			-- Create insert query
			IF (@Version = 7)
			BEGIN 
				SET @insertQuery = N'INSERT INTO _rtblAgents
					   ([bSysAccount]
					   ,[cAgentName]
					   ,[cPassword]
					   ,[cFirstName]
					   ,[cInitials]
					   ,[cLastName]
					   ,[cTitle]
					   ,[cDisplayName]
					   ,[cDescription]
					   ,[cTelWork]
					   ,[cTelFax]
					   ,[cTelMobile]
					   ,[cTelHome]
					   ,[cEmail]
					   ,[cWebPage]
					   ,[cComments]
					   ,[cAddressStreet]
					   ,[cAddressPOBox]
					   ,[cAddressCity]
					   ,[cAddressState]
					   ,[cAddressZip]
					   ,[cAddressCountry]
					   ,[bCanAssign]
					   ,[bPwdCanChange]
					   ,[bPwdMustChange]
					   ,[bPwdChangeEvery]
					   ,[iPwdChangeDays]
					   ,[dPwdLastChange]
					   ,[cPwdRemind]
					   ,[bAgentOutOffice]
					   ,[bExitWarning]
					   ,[bCanSetOutOfOffice]
					   ,[bKnowledgeBaseWarning]
					   ,[bNewIncidentNotification]
					   ,[bUseDefaultTree]
					   ,[bAutoSpellCheck]
					   ,[iDefIncidentTypeGroupID]
					   ,[iDefTillId]
					   ,[iDefCashAccount]
					   ,[iDefWhseId]
					   ,[iNotifyEscalateMinutes]
					   ,[iNotifyDueMinutes]
					   ,[bForceThisWarehouse]
					   ,[bAgentActive]
					   ,[bCBAgNoneVisible]
					   ,[bCBAgAllVisible]
					   ,[bJRAgNoneVisible]
					   ,[bJRAgAllVisible]
					   ,[bCBUseGrpDefaults]
					   ,[bJRUseGrpDefaults]
					   ,[bCBAgOwnVisible]
					   ,[bJRAgOwnVisible]
					   ,[iPOAuthType]
					   ,[iPOIncidentTypeID]
					   ,[bPOExclusive]
					   ,[fPOLimit]
					   ,[bPOUseGrpDefaults]
					   ,[cAccessPurchaseWhIDLst]
					   ,[cAccessSalesWhIDLst]
					   ,[cAccessOtherTxWhIDList]
					   ,[cAccessPurchaseWhChkLstInd]
					   ,[cAccessSalesWhChkLstInd]
					   ,[cAccessOtherTxWhChkLstInd]
					   ,[iDefProjectID]
					   ,[cAccessProjectIDLst]
					   ,[cAccessProjectChkLstInd]
					   ,[iDefRepID]
					   ,[cAccessRepIDLst]
					   ,[cAccessRepChkLstInd]
					   ,[Max_LDisc]
					   ,[Max_Disc]
					   ,[cOperatorCode]
					   ,[cOperatorPassword]
					   ,[cOperatorNewPassword]
					   ,[cAccessBranchIDLst]
					   ,[cAccessBranchChkLstInd]
					   ,[iDocketInputMode]
					   ,[cOperatorCodePOS]
					   ,[cOperatorPasswordPOS]
					   ,[cOperatorNewPasswordPOS]
					   ,[bCanChangeSessionDate]
					   ,[cEFTOperatorCode]
					   ,[bSupervisorAgent]
					   ,[fDefMax_LDisc]
					   ,[fDefMax_Disc]
					   ,[bLockedOut]
					   ,[cAccessARGroupIDLst]
					   ,[cAccessARGroupChkLstInd]
					   ,[bIncludeARNoGroups]
					   ,[bApplyARGroupsToEnqRep]
					   ,[cAccessAPGroupIDLst]
					   ,[cAccessAPGroupChkLstInd]
					   ,[bIncludeAPNoGroups]
					   ,[bApplyAPGroupsToEnqRep]
					   ,[vbBiometric]
					   ,[bApplyAccessRepsToReports]
					   ,[bApplyAccessProjectsToReports]
					   ,[idPOSMenuSetup]
					   ,[bAgentIsBuyer]
					   ,[bUseBiometric]
					   ,[FiscalPrinterId]
					   ,[FiscalDeviceId]
					   ,[bQuoteAir])
				 VALUES
					   (
						@bSysAccount,
						@cAgentName,
						@cPassword,
						@cFirstName,
						@cInitials,
						@cLastName,
						@cTitle,
						@cDisplayName,
						@cDescription,
						@cTelWork,
						@cTelFax,
						@cTelMobile,
						@cTelHome,
						@cEmail,
						@cWebPage,
						@cComments,
						@cAddressStreet,
						@cAddressPOBox,
						@cAddressCity,
						@cAddressState,
						@cAddressZip,
						@cAddressCountry,
						@bCanAssign,
						@bPwdCanChange,
						@bPwdMustChange,
						@bPwdChangeEvery,
						@iPwdChangeDays,
						@dPwdLastChange,
						@cPwdRemind,
						@bAgentOutOffice,
						@bExitWarning,
						@bCanSetOutOfOffice,
						@bKnowledgeBaseWarning,
						@bNewIncidentNotification,
						@bUseDefaultTree,
						@bAutoSpellCheck,
						@iDefIncidentTypeGroupID,
						@iDefTillId,
						@iDefCashAccount,
						@iDefWhseId,
						@iNotifyEscalateMinutes,
						@iNotifyDueMinutes,
						@bForceThisWarehouse,
						@bAgentActive,
						@bCBAgNoneVisible,
						@bCBAgAllVisible,
						@bJRAgNoneVisible,
						@bJRAgAllVisible,
						@bCBUseGrpDefaults,
						@bJRUseGrpDefaults,
						@bCBAgOwnVisible,
						@bJRAgOwnVisible,
						@iPOAuthType,
						@iPOIncidentTypeID,
						@bPOExclusive,
						@fPOLimit,
						@bPOUseGrpDefaults,
						@cAccessPurchaseWhIDLst,
						@cAccessSalesWhIDLst,
						@cAccessOtherTxWhIDList,
						@cAccessPurchaseWhChkLstInd,
						@cAccessSalesWhChkLstInd,
						@cAccessOtherTxWhChkLstInd,
						@iDefProjectID,
						@cAccessProjectIDLst,
						@cAccessProjectChkLstInd,
						@iDefRepID,
						@cAccessRepIDLst,
						@cAccessRepChkLstInd,
						@Max_LDisc,
						@Max_Disc,
						@cOperatorCode,
						@cOperatorPassword,
						@cOperatorNewPassword,
						@cAccessBranchIDLst,
						@cAccessBranchChkLstInd,
						@iDocketInputMode,
						@cOperatorCodePOS,
						@cOperatorPasswordPOS,
						@cOperatorNewPasswordPOS,
						@bCanChangeSessionDate,
						@cEFTOperatorCode,
						@bSupervisorAgent,
						@fDefMax_LDisc,
						@fDefMax_Disc,
						@bLockedOut,
						@cAccessARGroupIDLst,
						@cAccessARGroupChkLstInd,
						@bIncludeARNoGroups,
						@bApplyARGroupsToEnqRep,
						@cAccessAPGroupIDLst,
						@cAccessAPGroupChkLstInd,
						@bIncludeAPNoGroups,
						@bApplyAPGroupsToEnqRep,
						@vbBiometric,
						@bApplyAccessRepsToReports,
						@bApplyAccessProjectsToReports,
						@idPOSMenuSetup,
						@bAgentIsBuyer,
						@bUseBiometric,
						@FiscalPrinterId,
						@FiscalDeviceId,
						@bQuoteAir)';
			END
			ELSE 
			BEGIN
				SET @insertQuery = N'INSERT INTO _rtblAgents
					   ([bSysAccount]
					   ,[cAgentName]
					   ,[cPassword]
					   ,[cFirstName]
					   ,[cInitials]
					   ,[cLastName]
					   ,[cTitle]
					   ,[cDisplayName]
					   ,[cDescription]
					   ,[cTelWork]
					   ,[cTelFax]
					   ,[cTelMobile]
					   ,[cTelHome]
					   ,[cEmail]
					   ,[cWebPage]
					   ,[cComments]
					   ,[cAddressStreet]
					   ,[cAddressPOBox]
					   ,[cAddressCity]
					   ,[cAddressState]
					   ,[cAddressZip]
					   ,[cAddressCountry]
					   ,[bCanAssign]
					   ,[bPwdCanChange]
					   ,[bPwdMustChange]
					   ,[bPwdChangeEvery]
					   ,[iPwdChangeDays]
					   ,[dPwdLastChange]
					   ,[cPwdRemind]
					   ,[bAgentOutOffice]
					   ,[bExitWarning]
					   ,[bCanSetOutOfOffice]
					   ,[bKnowledgeBaseWarning]
					   ,[bNewIncidentNotification]
					   ,[bUseDefaultTree]
					   ,[bAutoSpellCheck]
					   ,[iDefIncidentTypeGroupID]
					   ,[iDefTillId]
					   ,[iDefCashAccount]
					   ,[iDefWhseId]
					   ,[iNotifyEscalateMinutes]
					   ,[iNotifyDueMinutes]
					   ,[bForceThisWarehouse]
					   ,[bAgentActive]
					   ,[bCBAgNoneVisible]
					   ,[bCBAgAllVisible]
					   ,[bJRAgNoneVisible]
					   ,[bJRAgAllVisible]
					   ,[bCBUseGrpDefaults]
					   ,[bJRUseGrpDefaults]
					   ,[bCBAgOwnVisible]
					   ,[bJRAgOwnVisible]
					   ,[iPOAuthType]
					   ,[iPOIncidentTypeID]
					   ,[bPOExclusive]
					   ,[fPOLimit]
					   ,[bPOUseGrpDefaults]
					   ,[cAccessPurchaseWhIDLst]
					   ,[cAccessSalesWhIDLst]
					   ,[cAccessOtherTxWhIDList]
					   ,[cAccessPurchaseWhChkLstInd]
					   ,[cAccessSalesWhChkLstInd]
					   ,[cAccessOtherTxWhChkLstInd]
					   ,[iDefProjectID]
					   ,[cAccessProjectIDLst]
					   ,[cAccessProjectChkLstInd]
					   ,[iDefRepID]
					   ,[cAccessRepIDLst]
					   ,[cAccessRepChkLstInd]
					   --,[_rtblAgents_iBranchID]
					   --,[_rtblAgents_dCreatedDate]
					   --,[_rtblAgents_dModifiedDate]
					   --,[_rtblAgents_iCreatedBranchID]
					   --,[_rtblAgents_iModifiedBranchID]
					   --,[_rtblAgents_iCreatedAgentID]
					   --,[_rtblAgents_iModifiedAgentID]
					   --,[_rtblAgents_iChangeSetID]
					   ,[Max_LDisc]
					   ,[Max_Disc]
					   ,[cOperatorCode]
					   ,[cOperatorPassword]
					   ,[cOperatorNewPassword]
					   ,[cAccessBranchIDLst]
					   ,[cAccessBranchChkLstInd]
					   ,[iDocketInputMode]
					   ,[cOperatorCodePOS]
					   ,[cOperatorPasswordPOS]
					   ,[cOperatorNewPasswordPOS]
					   ,[bCanChangeSessionDate]
					   ,[cEFTOperatorCode]
					   ,[bSupervisorAgent]
					   ,[fDefMax_LDisc]
					   ,[fDefMax_Disc]
					   ,[bLockedOut]
					   ,[cAccessARGroupIDLst]
					   ,[cAccessARGroupChkLstInd]
					   ,[bIncludeARNoGroups]
					   ,[bApplyARGroupsToEnqRep]
					   ,[cAccessAPGroupIDLst]
					   ,[cAccessAPGroupChkLstInd]
					   ,[bIncludeAPNoGroups]
					   ,[bApplyAPGroupsToEnqRep]
					   ,[vbBiometric]
					   ,[bApplyAccessRepsToReports]
					   ,[bApplyAccessProjectsToReports]
					   ,[idPOSMenuSetup]
					   ,[bAgentIsBuyer]
					   ,[bUseBiometric]
					   ,[FiscalPrinterId]
					   ,[FiscalDeviceId])
				 VALUES
					   (
					   @bSysAccount,
						@cAgentName,
						@cPassword,
						@cFirstName,
						@cInitials,
						@cLastName,
						@cTitle,
						@cDisplayName,
						@cDescription,
						@cTelWork,
						@cTelFax,
						@cTelMobile,
						@cTelHome,
						@cEmail,
						@cWebPage,
						@cComments,
						@cAddressStreet,
						@cAddressPOBox,
						@cAddressCity,
						@cAddressState,
						@cAddressZip,
						@cAddressCountry,
						@bCanAssign,
						@bPwdCanChange,
						@bPwdMustChange,
						@bPwdChangeEvery,
						@iPwdChangeDays,
						@dPwdLastChange,
						@cPwdRemind,
						@bAgentOutOffice,
						@bExitWarning,
						@bCanSetOutOfOffice,
						@bKnowledgeBaseWarning,
						@bNewIncidentNotification,
						@bUseDefaultTree,
						@bAutoSpellCheck,
						@iDefIncidentTypeGroupID,
						@iDefTillId,
						@iDefCashAccount,
						@iDefWhseId,
						@iNotifyEscalateMinutes,
						@iNotifyDueMinutes,
						@bForceThisWarehouse,
						@bAgentActive,
						@bCBAgNoneVisible,
						@bCBAgAllVisible,
						@bJRAgNoneVisible,
						@bJRAgAllVisible,
						@bCBUseGrpDefaults,
						@bJRUseGrpDefaults,
						@bCBAgOwnVisible,
						@bJRAgOwnVisible,
						@iPOAuthType,
						@iPOIncidentTypeID,
						@bPOExclusive,
						@fPOLimit,
						@bPOUseGrpDefaults,
						@cAccessPurchaseWhIDLst,
						@cAccessSalesWhIDLst,
						@cAccessOtherTxWhIDList,
						@cAccessPurchaseWhChkLstInd,
						@cAccessSalesWhChkLstInd,
						@cAccessOtherTxWhChkLstInd,
						@iDefProjectID,
						@cAccessProjectIDLst,
						@cAccessProjectChkLstInd,
						@iDefRepID,
						@cAccessRepIDLst,
						@cAccessRepChkLstInd,
						--@_rtblAgents_iBranchID,
						--@_rtblAgents_dCreatedDate,
						--@_rtblAgents_dModifiedDate,
						--@_rtblAgents_iCreatedBranchID,
						--@_rtblAgents_iModifiedBranchID,
						--@_rtblAgents_iCreatedAgentID,
						--@_rtblAgents_iModifiedAgentID,
						--@_rtblAgents_iChangeSetID,
						@Max_LDisc,
						@Max_Disc,
						@cOperatorCode,
						@cOperatorPassword,
						@cOperatorNewPassword,
						@cAccessBranchIDLst,
						@cAccessBranchChkLstInd,
						@iDocketInputMode,
						@cOperatorCodePOS,
						@cOperatorPasswordPOS,
						@cOperatorNewPasswordPOS,
						@bCanChangeSessionDate,
						@cEFTOperatorCode,
						@bSupervisorAgent,
						@fDefMax_LDisc,
						@fDefMax_Disc,
						@bLockedOut,
						@cAccessARGroupIDLst,
						@cAccessARGroupChkLstInd,
						@bIncludeARNoGroups,
						@bApplyARGroupsToEnqRep,
						@cAccessAPGroupIDLst,
						@cAccessAPGroupChkLstInd,
						@bIncludeAPNoGroups,
						@bApplyAPGroupsToEnqRep,
						@vbBiometric,
						@bApplyAccessRepsToReports,
						@bApplyAccessProjectsToReports,
						@idPOSMenuSetup,
						@bAgentIsBuyer,
						@bUseBiometric,
						@FiscalPrinterId,
						@FiscalDeviceId)'; 
			END
					

			SET @variableDeclaration = N'
				@bSysAccount bit,
				@cAgentName varchar(50),
				@cPassword varchar(160),
				@cFirstName varchar(20),
				@cInitials varchar(5),
				@cLastName varchar(30),
				@cTitle varchar(6),
				@cDisplayName varchar(60),
				@cDescription varchar(50),
				@cTelWork varchar(20),
				@cTelFax varchar(20),
				@cTelMobile varchar(20),
				@cTelHome varchar(20),
				@cEmail varchar(60),
				@cWebPage varchar(50),
				@cComments varchar(1024),
				@cAddressStreet varchar(512),
				@cAddressPOBox varchar(30),
				@cAddressCity varchar(30),
				@cAddressState varchar(30),
				@cAddressZip varchar(15),
				@cAddressCountry varchar(30),
				@bCanAssign bit,
				@bPwdCanChange bit,
				@bPwdMustChange bit,
				@bPwdChangeEvery bit,
				@iPwdChangeDays int,
				@dPwdLastChange smalldatetime,
				@cPwdRemind varchar(160),
				@bAgentOutOffice bit,
				@bExitWarning bit,
				@bCanSetOutOfOffice bit,
				@bKnowledgeBaseWarning bit,
				@bNewIncidentNotification bit,
				@bUseDefaultTree bit,
				@bAutoSpellCheck bit,
				@iDefIncidentTypeGroupID int,
				@iDefTillId int,
				@iDefCashAccount int,
				@iDefWhseId int,
				@iNotifyEscalateMinutes int,
				@iNotifyDueMinutes int,
				@bForceThisWarehouse bit,
				@bAgentActive bit,
				@bCBAgNoneVisible bit,
				@bCBAgAllVisible bit,
				@bJRAgNoneVisible bit,
				@bJRAgAllVisible bit,
				@bCBUseGrpDefaults bit,
				@bJRUseGrpDefaults bit,
				@bCBAgOwnVisible bit,
				@bJRAgOwnVisible bit,
				@iPOAuthType int ,
				@iPOIncidentTypeID int,
				@bPOExclusive int,
				@fPOLimit float,
				@bPOUseGrpDefaults bit,
				@cAccessPurchaseWhIDLst varchar(1024),
				@cAccessSalesWhIDLst varchar(1024),
				@cAccessOtherTxWhIDList varchar(1024),
				@cAccessPurchaseWhChkLstInd varchar(1),
				@cAccessSalesWhChkLstInd varchar(1),
				@cAccessOtherTxWhChkLstInd varchar(1),
				@iDefProjectID int,
				@cAccessProjectIDLst varchar(1024),
				@cAccessProjectChkLstInd varchar(1),
				@iDefRepID int,
				@cAccessRepIDLst varchar(1024),
				@cAccessRepChkLstInd varchar(1),
				@Max_LDisc float,
				@Max_Disc float,
				@cOperatorCode varchar(50),
				@cOperatorPassword varchar(50),
				@cOperatorNewPassword varchar(50),
				@cAccessBranchIDLst varchar(1024),
				@cAccessBranchChkLstInd varchar(1),
				@iDocketInputMode int,
				@cOperatorCodePOS varchar(50),
				@cOperatorPasswordPOS varchar(50),
				@cOperatorNewPasswordPOS varchar(50),
				@bCanChangeSessionDate bit, 
				@cEFTOperatorCode varchar(6),
				@bSupervisorAgent bit,
				@fDefMax_LDisc float,
				@fDefMax_Disc float,
				@bLockedOut bit,
				@cAccessARGroupIDLst varchar(1024),
				@cAccessARGroupChkLstInd varchar(1),
				@bIncludeARNoGroups bit,
				@bApplyARGroupsToEnqRep bit,
				@cAccessAPGroupIDLst varchar(1024),
				@cAccessAPGroupChkLstInd varchar(1),
				@bIncludeAPNoGroups bit,
				@bApplyAPGroupsToEnqRep bit,
				@vbBiometric varchar(max),
				@bApplyAccessRepsToReports bit,
				@bApplyAccessProjectsToReports bit,
				@idPOSMenuSetup int,
				@bAgentIsBuyer bit,
				@bUseBiometric bit,
				@FiscalPrinterId int,
				@FiscalDeviceId int';
        
			-- If version 7 add the bQuoteAir column
			IF (@Version = 7)
			BEGIN
				SET @variableDeclaration = @variableDeclaration + ', @bQuoteAir bit';
			END 

			IF (@Version = 7)
			BEGIN
				EXECUTE sp_executesql @insertQuery, @variableDeclaration,
					@bSysAccount = @bSysAccount,
					@cAgentName = @cAgentName,
					@cPassword = @cPassword,
					@cFirstName = @cFirstName,
					@cInitials = @cInitials,
					@cLastName = @cLastName,
					@cTitle = @cTitle,
					@cDisplayName = @cDisplayName,
					@cDescription = @cDescription,
					@cTelWork = @cTelWork,
					@cTelFax = @cTelFax,
					@cTelMobile = @cTelMobile,
					@cTelHome = @cTelHome,
					@cEmail = @cEmail,
					@cWebPage = @cWebPage,
					@cComments = @cComments,
					@cAddressStreet = @cAddressStreet,
					@cAddressPOBox = @cAddressPOBox,
					@cAddressCity = @cAddressCity,
					@cAddressState = @cAddressState,
					@cAddressZip = @cAddressZip,
					@cAddressCountry = @cAddressCountry,
					@bCanAssign = @bCanAssign,
					@bPwdCanChange = @bPwdCanChange,
					@bPwdMustChange = @bPwdMustChange,
					@bPwdChangeEvery = @bPwdChangeEvery,
					@iPwdChangeDays = @iPwdChangeDays,
					@dPwdLastChange = @dPwdLastChange,
					@cPwdRemind = @cPwdRemind,
					@bAgentOutOffice = @bAgentOutOffice,
					@bExitWarning = @bExitWarning,
					@bCanSetOutOfOffice = @bCanSetOutOfOffice,
					@bKnowledgeBaseWarning = @bKnowledgeBaseWarning,
					@bNewIncidentNotification = @bNewIncidentNotification,
					@bUseDefaultTree = @bUseDefaultTree,
					@bAutoSpellCheck = @bAutoSpellCheck,
					@iDefIncidentTypeGroupID = @iDefIncidentTypeGroupID,
					@iDefTillId = @iDefTillId,
					@iDefCashAccount = @iDefCashAccount,
					@iDefWhseId = @iDefWhseId,
					@iNotifyEscalateMinutes = @iNotifyEscalateMinutes,
					@iNotifyDueMinutes = @iNotifyDueMinutes,
					@bForceThisWarehouse = @bForceThisWarehouse,
					@bAgentActive = @bAgentActive,
					@bCBAgNoneVisible = @bCBAgNoneVisible,
					@bCBAgAllVisible = @bCBAgAllVisible,
					@bJRAgNoneVisible = @bJRAgNoneVisible,
					@bJRAgAllVisible = @bJRAgAllVisible,
					@bCBUseGrpDefaults = @bCBUseGrpDefaults,
					@bJRUseGrpDefaults = @bJRUseGrpDefaults,
					@bCBAgOwnVisible = @bCBAgOwnVisible,
					@bJRAgOwnVisible = @bJRAgOwnVisible,
					@iPOAuthType = @iPOAuthType,
					@iPOIncidentTypeID = @iPOIncidentTypeID,
					@bPOExclusive = @bPOExclusive,
					@fPOLimit = @fPOLimit,
					@bPOUseGrpDefaults = @bPOUseGrpDefaults,
					@cAccessPurchaseWhIDLst = @cAccessPurchaseWhIDLst,
					@cAccessSalesWhIDLst = @cAccessSalesWhIDLst,
					@cAccessOtherTxWhIDList = @cAccessOtherTxWhIDList,
					@cAccessPurchaseWhChkLstInd = @cAccessPurchaseWhChkLstInd,
					@cAccessSalesWhChkLstInd = @cAccessSalesWhChkLstInd,
					@cAccessOtherTxWhChkLstInd = @cAccessOtherTxWhChkLstInd,
					@iDefProjectID = @iDefProjectID,
					@cAccessProjectIDLst = @cAccessProjectIDLst,
					@cAccessProjectChkLstInd = @cAccessProjectChkLstInd,
					@iDefRepID = @iDefRepID,
					@cAccessRepIDLst = @cAccessRepIDLst,
					@cAccessRepChkLstInd = @cAccessRepChkLstInd,
					@Max_LDisc = @Max_LDisc,
					@Max_Disc = @Max_Disc,
					@cOperatorCode = @cOperatorCode,
					@cOperatorPassword = @cOperatorPassword,
					@cOperatorNewPassword = @cOperatorNewPassword,
					@cAccessBranchIDLst = @cAccessBranchIDLst,
					@cAccessBranchChkLstInd = @cAccessBranchChkLstInd,
					@iDocketInputMode = @iDocketInputMode,
					@cOperatorCodePOS = @cOperatorCodePOS,
					@cOperatorPasswordPOS = @cOperatorPasswordPOS,
					@cOperatorNewPasswordPOS = @cOperatorNewPasswordPOS,
					@bCanChangeSessionDate = @bCanChangeSessionDate,
					@cEFTOperatorCode = @cEFTOperatorCode,
					@bSupervisorAgent = @bSupervisorAgent,
					@fDefMax_LDisc = @fDefMax_LDisc,
					@fDefMax_Disc = @fDefMax_Disc,
					@bLockedOut = @bLockedOut,
					@cAccessARGroupIDLst = @cAccessARGroupIDLst,
					@cAccessARGroupChkLstInd = @cAccessARGroupChkLstInd,
					@bIncludeARNoGroups = @bIncludeARNoGroups,
					@bApplyARGroupsToEnqRep = @bApplyARGroupsToEnqRep,
					@cAccessAPGroupIDLst = @cAccessAPGroupIDLst,
					@cAccessAPGroupChkLstInd = @cAccessAPGroupChkLstInd,
					@bIncludeAPNoGroups = @bIncludeAPNoGroups,
					@bApplyAPGroupsToEnqRep = @bApplyAPGroupsToEnqRep,
					@vbBiometric = @vbBiometric,
					@bApplyAccessRepsToReports = @bApplyAccessRepsToReports,
					@bApplyAccessProjectsToReports = @bApplyAccessProjectsToReports,
					@idPOSMenuSetup = @idPOSMenuSetup,
					@bAgentIsBuyer = @bAgentIsBuyer,
					@bUseBiometric = @bUseBiometric,
					@FiscalPrinterId = @FiscalPrinterId,
					@FiscalDeviceId = @FiscalDeviceId,
					@bQuoteAir = @bQuoteAir	
			END 
			ELSE 
			BEGIN
				EXECUTE sp_executesql @insertQuery, @variableDeclaration,
					@bSysAccount = @bSysAccount,
					@cAgentName = @cAgentName,
					@cPassword = @cPassword,
					@cFirstName = @cFirstName,
					@cInitials = @cInitials,
					@cLastName = @cLastName,
					@cTitle = @cTitle,
					@cDisplayName = @cDisplayName,
					@cDescription = @cDescription,
					@cTelWork = @cTelWork,
					@cTelFax = @cTelFax,
					@cTelMobile = @cTelMobile,
					@cTelHome = @cTelHome,
					@cEmail = @cEmail,
					@cWebPage = @cWebPage,
					@cComments = @cComments,
					@cAddressStreet = @cAddressStreet,
					@cAddressPOBox = @cAddressPOBox,
					@cAddressCity = @cAddressCity,
					@cAddressState = @cAddressState,
					@cAddressZip = @cAddressZip,
					@cAddressCountry = @cAddressCountry,
					@bCanAssign = @bCanAssign,
					@bPwdCanChange = @bPwdCanChange,
					@bPwdMustChange = @bPwdMustChange,
					@bPwdChangeEvery = @bPwdChangeEvery,
					@iPwdChangeDays = @iPwdChangeDays,
					@dPwdLastChange = @dPwdLastChange,
					@cPwdRemind = @cPwdRemind,
					@bAgentOutOffice = @bAgentOutOffice,
					@bExitWarning = @bExitWarning,
					@bCanSetOutOfOffice = @bCanSetOutOfOffice,
					@bKnowledgeBaseWarning = @bKnowledgeBaseWarning,
					@bNewIncidentNotification = @bNewIncidentNotification,
					@bUseDefaultTree = @bUseDefaultTree,
					@bAutoSpellCheck = @bAutoSpellCheck,
					@iDefIncidentTypeGroupID = @iDefIncidentTypeGroupID,
					@iDefTillId = @iDefTillId,
					@iDefCashAccount = @iDefCashAccount,
					@iDefWhseId = @iDefWhseId,
					@iNotifyEscalateMinutes = @iNotifyEscalateMinutes,
					@iNotifyDueMinutes = @iNotifyDueMinutes,
					@bForceThisWarehouse = @bForceThisWarehouse,
					@bAgentActive = @bAgentActive,
					@bCBAgNoneVisible = @bCBAgNoneVisible,
					@bCBAgAllVisible = @bCBAgAllVisible,
					@bJRAgNoneVisible = @bJRAgNoneVisible,
					@bJRAgAllVisible = @bJRAgAllVisible,
					@bCBUseGrpDefaults = @bCBUseGrpDefaults,
					@bJRUseGrpDefaults = @bJRUseGrpDefaults,
					@bCBAgOwnVisible = @bCBAgOwnVisible,
					@bJRAgOwnVisible = @bJRAgOwnVisible,
					@iPOAuthType = @iPOAuthType,
					@iPOIncidentTypeID = @iPOIncidentTypeID,
					@bPOExclusive = @bPOExclusive,
					@fPOLimit = @fPOLimit,
					@bPOUseGrpDefaults = @bPOUseGrpDefaults,
					@cAccessPurchaseWhIDLst = @cAccessPurchaseWhIDLst,
					@cAccessSalesWhIDLst = @cAccessSalesWhIDLst,
					@cAccessOtherTxWhIDList = @cAccessOtherTxWhIDList,
					@cAccessPurchaseWhChkLstInd = @cAccessPurchaseWhChkLstInd,
					@cAccessSalesWhChkLstInd = @cAccessSalesWhChkLstInd,
					@cAccessOtherTxWhChkLstInd = @cAccessOtherTxWhChkLstInd,
					@iDefProjectID = @iDefProjectID,
					@cAccessProjectIDLst = @cAccessProjectIDLst,
					@cAccessProjectChkLstInd = @cAccessProjectChkLstInd,
					@iDefRepID = @iDefRepID,
					@cAccessRepIDLst = @cAccessRepIDLst,
					@cAccessRepChkLstInd = @cAccessRepChkLstInd,
					@Max_LDisc = @Max_LDisc,
					@Max_Disc = @Max_Disc,
					@cOperatorCode = @cOperatorCode,
					@cOperatorPassword = @cOperatorPassword,
					@cOperatorNewPassword = @cOperatorNewPassword,
					@cAccessBranchIDLst = @cAccessBranchIDLst,
					@cAccessBranchChkLstInd = @cAccessBranchChkLstInd,
					@iDocketInputMode = @iDocketInputMode,
					@cOperatorCodePOS = @cOperatorCodePOS,
					@cOperatorPasswordPOS = @cOperatorPasswordPOS,
					@cOperatorNewPasswordPOS = @cOperatorNewPasswordPOS,
					@bCanChangeSessionDate = @bCanChangeSessionDate,
					@cEFTOperatorCode = @cEFTOperatorCode,
					@bSupervisorAgent = @bSupervisorAgent,
					@fDefMax_LDisc = @fDefMax_LDisc,
					@fDefMax_Disc = @fDefMax_Disc,
					@bLockedOut = @bLockedOut,
					@cAccessARGroupIDLst = @cAccessARGroupIDLst,
					@cAccessARGroupChkLstInd = @cAccessARGroupChkLstInd,
					@bIncludeARNoGroups = @bIncludeARNoGroups,
					@bApplyARGroupsToEnqRep = @bApplyARGroupsToEnqRep,
					@cAccessAPGroupIDLst = @cAccessAPGroupIDLst,
					@cAccessAPGroupChkLstInd = @cAccessAPGroupChkLstInd,
					@bIncludeAPNoGroups = @bIncludeAPNoGroups,
					@bApplyAPGroupsToEnqRep = @bApplyAPGroupsToEnqRep,
					@vbBiometric = @vbBiometric,
					@bApplyAccessRepsToReports = @bApplyAccessRepsToReports,
					@bApplyAccessProjectsToReports = @bApplyAccessProjectsToReports,
					@idPOSMenuSetup = @idPOSMenuSetup,
					@bAgentIsBuyer = @bAgentIsBuyer,
					@bUseBiometric = @bUseBiometric,
					@FiscalPrinterId = @FiscalPrinterId,
					@FiscalDeviceId = @FiscalDeviceId
			END
			
			--END INSERT
			RETURN 0
        END   -- END Insert check 
	ELSE 
	BEGIN
		Print 'Agent does exist so update the agent'
            
		UPDATE [dbo]._rtblAgents
		SET 
                    --bSysAccount = @bSysAccount,
                    --cAgentName = @cAgentName,
                    cPassword = @cPassword,
                    cFirstName = @cFirstName,
                    cInitials = @cInitials,
                    cLastName = @cLastName,
                    cTitle = @cTitle,
                    cDisplayName = @cDisplayName,
                    cDescription = @cDescription,
                    cTelWork = @cTelWork,
                    cTelFax = @cTelFax,
                    cTelMobile = @cTelMobile,
                    cTelHome = @cTelHome,
                    cEmail = @cEmail,
                    cWebPage = @cWebPage,
                    cComments = @cComments,
                    cAddressStreet = @cAddressStreet,
                    cAddressPOBox = @cAddressPOBox,
                    cAddressCity = @cAddressCity,
                    cAddressState = @cAddressState,
                    cAddressZip = @cAddressZip,
                    cAddressCountry = @cAddressCountry,
                    bCanAssign = @bCanAssign,
                    bPwdCanChange = @bPwdCanChange,
                    bPwdMustChange = @bPwdMustChange,
                    bPwdChangeEvery = @bPwdChangeEvery,
                    iPwdChangeDays = @iPwdChangeDays,
                    dPwdLastChange = @dPwdLastChange,
                    cPwdRemind = @cPwdRemind,
                    bAgentOutOffice = @bAgentOutOffice,
                    bExitWarning = @bExitWarning,
                    bCanSetOutOfOffice = @bCanSetOutOfOffice,
                    bKnowledgeBaseWarning = @bKnowledgeBaseWarning,
                    bNewIncidentNotification = @bNewIncidentNotification,
                    bUseDefaultTree = @bUseDefaultTree,
                    bAutoSpellCheck = @bAutoSpellCheck,
                    iDefIncidentTypeGroupID = @iDefIncidentTypeGroupID,
                    iDefTillId = @iDefTillId,
                    iDefCashAccount = @iDefCashAccount,
                    iDefWhseId = @iDefWhseId,
                    iNotifyEscalateMinutes = @iNotifyEscalateMinutes,
                    iNotifyDueMinutes = @iNotifyDueMinutes,
                    bForceThisWarehouse = @bForceThisWarehouse,
                    bAgentActive = @bAgentActive,
                    bCBAgNoneVisible = @bCBAgNoneVisible,
                    bCBAgAllVisible = @bCBAgAllVisible,
                    bJRAgNoneVisible = @bJRAgNoneVisible,
                    bJRAgAllVisible = @bJRAgAllVisible,
                    bCBUseGrpDefaults = @bCBUseGrpDefaults,
                    bJRUseGrpDefaults = @bJRUseGrpDefaults,
                    bCBAgOwnVisible = @bCBAgOwnVisible,
                    bJRAgOwnVisible = @bJRAgOwnVisible,
                    iPOAuthType = @iPOAuthType,
                    iPOIncidentTypeID = @iPOIncidentTypeID,
                    bPOExclusive = @bPOExclusive,
                    fPOLimit = @fPOLimit,
                    bPOUseGrpDefaults = @bPOUseGrpDefaults,
                    cAccessPurchaseWhIDLst = @cAccessPurchaseWhIDLst,
                    cAccessSalesWhIDLst = @cAccessSalesWhIDLst,
                    cAccessOtherTxWhIDList = @cAccessOtherTxWhIDList,
                    cAccessPurchaseWhChkLstInd = @cAccessPurchaseWhChkLstInd,
                    cAccessSalesWhChkLstInd = @cAccessSalesWhChkLstInd,
                    cAccessOtherTxWhChkLstInd = @cAccessOtherTxWhChkLstInd,
                    iDefProjectID = @iDefProjectID,
                    cAccessProjectIDLst = @cAccessProjectIDLst,
                    cAccessProjectChkLstInd = @cAccessProjectChkLstInd,
                    iDefRepID = @iDefRepID,
                    cAccessRepIDLst = @cAccessRepIDLst,
                    cAccessRepChkLstInd = @cAccessRepChkLstInd,
                    --_rtblAgents_iBranchID = @_rtblAgents_iBranchID,
                    --_rtblAgents_dCreatedDate = @_rtblAgents_dCreatedDate,
                    --_rtblAgents_dModifiedDate = @_rtblAgents_dModifiedDate,
                    --_rtblAgents_iCreatedBranchID = @_rtblAgents_iCreatedBranchID,
                    --_rtblAgents_iModifiedBranchID = @_rtblAgents_iModifiedBranchID,
                    --_rtblAgents_iCreatedAgentID = @_rtblAgents_iCreatedAgentID,
                    --_rtblAgents_iModifiedAgentID = @_rtblAgents_iModifiedAgentID,
                    --_rtblAgents_iChangeSetID = @_rtblAgents_iChangeSetID,
                    Max_LDisc = @Max_LDisc,
                    Max_Disc = @Max_Disc,
                    cOperatorCode = @cOperatorCode,
                    cOperatorPassword = @cOperatorPassword,
                    cOperatorNewPassword = @cOperatorNewPassword,
                    cAccessBranchIDLst = @cAccessBranchIDLst,
                    cAccessBranchChkLstInd = @cAccessBranchChkLstInd,
                    iDocketInputMode = @iDocketInputMode,
                    cOperatorCodePOS = @cOperatorCodePOS,
                    cOperatorPasswordPOS = @cOperatorPasswordPOS,
                    cOperatorNewPasswordPOS = @cOperatorNewPasswordPOS,
                    bCanChangeSessionDate = @bCanChangeSessionDate,
                    cEFTOperatorCode = @cEFTOperatorCode,
                    bSupervisorAgent = @bSupervisorAgent,
                    fDefMax_LDisc = @fDefMax_LDisc,
                    fDefMax_Disc = @fDefMax_Disc,
                    bLockedOut = @bLockedOut,
                    cAccessARGroupIDLst = @cAccessARGroupIDLst,
                    cAccessARGroupChkLstInd = @cAccessARGroupChkLstInd,
                    bIncludeARNoGroups = @bIncludeARNoGroups,
                    bApplyARGroupsToEnqRep = @bApplyARGroupsToEnqRep,
                    cAccessAPGroupIDLst = @cAccessAPGroupIDLst,
                    cAccessAPGroupChkLstInd = @cAccessAPGroupChkLstInd,
                    bIncludeAPNoGroups = @bIncludeAPNoGroups,
                    bApplyAPGroupsToEnqRep = @bApplyAPGroupsToEnqRep,
                    vbBiometric = @vbBiometric,
                    bApplyAccessRepsToReports = @bApplyAccessRepsToReports,
                    bApplyAccessProjectsToReports = @bApplyAccessProjectsToReports,
                    idPOSMenuSetup = @idPOSMenuSetup,
                    bAgentIsBuyer = @bAgentIsBuyer,
                    bUseBiometric = @bUseBiometric,
                    FiscalPrinterId = @FiscalPrinterId,
                    FiscalDeviceId = @FiscalDeviceId
                WHERE
                    idAgents = @idAgents		
			
		SELECT @Version = LEFT(cValue, CHARINDEX('.', cValue) - 1) 
			FROM _etblSystem 
			WHERE cIdentity = 'Ver_App'

		-- If version 7 update the bQuoteAir column
		IF (@Version = 7)
		BEGIN
			EXECUTE sp_executesql N'UPDATE [dbo]._rtblAgents SET bQuoteAir = @bQuoteAir WHERE idAgents = @idAgents',
				N'@bQuoteAir bit, @idAgents int',
				@bQuoteAir = @bQuoteAir,
				@idAgents = @idAgents
		END

		--END UPDATE
		RETURN 0
	END
END";

        /// <summary>
        /// Expression-bodied, so each read builds a new empty dictionary. The SQL text has no
        /// placeholders to fill, because every value the procedure uses arrives later as an
        /// argument when the procedure is called.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>{

        };

        /// <summary>
        /// Always true. The text holds GO separators, which are not T-SQL, so they must be split
        /// out into separate batches before SQL Server runs the script.
        /// </summary>
        public bool IsBatchScript => true;
    }
}
