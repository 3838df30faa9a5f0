/*
 * Supplies one step of the 1.09.10 database update as an IUpdateScripts implementation. Its
 * members all return constants, or a new empty dictionary, so they can be read in any order. Its
 * T-SQL creates a procedure that moves master data from the version id stored in
 * _as_DORDERA_MunicipalSettings to the version whose table name is passed as @SwitchToVersion.
 * Inside one transaction the procedure rebuilds _as_DORDERA_segmentModel, then the _etblGLSegment
 * rows, then copies the new idSegment values back into Segmentid, and only then updates Accounts,
 * whose segment links read those Segmentid values. A post-run validation failure rolls all of it
 * back.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts
{
    /// <summary>
    /// Coverage tools that honour ExcludeFromCodeCoverage skip this class. Each member only returns
    /// a fixed value, so the behaviour worth testing is in the SQL text, which runs inside the
    /// database rather than in C#.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CreateSwitchScoaStoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// Gets the sequence in which this update script will run
        /// </summary>
        public int UpdateScriptRunOrder
        {
            // Position of this script within the 1.09.10 update set. It must run after any script
            // that creates the tables and procedures the body refers to, such as
            // _as_sp_SetSCOAActiveTable, _as_DORDERA_ValidateDatabase6_2 and
            // _as_DORDERA_UpdateAccountTypes. SQL Server resolves those names only when the procedure
            // executes, not when it is created.
            get { return 10; }
        }

        /// <summary>
        /// Gets the description of this update script
        /// </summary>
        public string UpdateScriptName
        {
            // Fixed text that names the procedure created by UpdateScriptQuery. If the name in the
            // CREATE PROCEDURE statement changes, this text no longer matches unless it is edited
            // along with it.
            get { return "Create the _as_sp_SwitchSCOAType stored procedure"; }
        }

        /// <summary>
        /// Gets the actual update scripts query
        /// </summary>
        public string UpdateScriptQuery
        {
            // The string is sent as one batch with no GO separator, and CREATE PROCEDURE must open
            // its batch. So everything after the header comments down to the last END becomes the
            // procedure body. That includes the closing loop, which runs only after a commit: it
            // calls sp_refreshsqlmodule on each non-view user module in sys.sql_modules, doubles
            // single quotes in each name, and records any error in @ObjectsTable instead of
            // stopping. Because the text uses CREATE rather than ALTER, the script fails where the
            // procedure already exists. The @ literal needs no C# escaping because the SQL holds
            // only single quotes.
            get
            {
                // At run time the procedure stops if the stored version id equals the
                // InternalVersion found for @SwitchToVersion. An unknown name gives NULL, which
                // skips that exit and leaves the ActiveSCOAVersion row-count check as the guard.
                // Pre-run checks gather in #ValidationResultsSync: for example, 3 accounts whose
                // status is not 4 add a 'Failed' row with Errors 3. Failed rows are returned
                // prefixed 'PRE RUN - ' before anything changes. On a downgrade, segments used by
                // accounts with no row at the lower version are unpivoted into #SegmentsInUse, so
                // they survive the delete of every segment other than number 6.
                return 
@"-- =============================================
-- Author:		John Doe
-- Author:		Lordenix B.V.
-- Description:	This Stored procedure will switch the masterdata to a different SCOA version:
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_2'
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_1'
-- =============================================

CREATE PROCEDURE [dbo]._as_sp_SwitchSCOAType
@SwitchToVersion Varchar(30)
AS
SET NOCOUNT ON
BEGIN

DECLARE @Message varchar(max)
--variables:
DECLARE @CurrentSCOAversionID as int
SELECT @CurrentSCOAversionID = (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentSCOAVersionId')	--TODO Get from settings table
DECLARE @NewSCOAversionID  as Int
SELECT @NewSCOAversionID = (SELECT InternalVersion FROM [SCOA].[dbo].[_as_SCOA_ScoaVersions] where SCOATableName = @SwitchToVersion)

IF @CurrentSCOAversionID = @NewSCOAversionID BEGIN
	--Return if same version.
	Print 'Current version is the same as the switch'
	Return
END

--Start with Validation:

--Lets use an error result table for the data that is not syncing correctly.
IF OBJECT_ID('tempdb..#ValidationResultsSync') IS NOT NULL BEGIN
	DROP TABLE #ValidationResultsSync
END
--Create Table:
Create Table #ValidationResultsSync
	(
		 Category varchar(100)
		,Status varchar(50)
		,Errors int
		,Message varchar(2000)
	)
--Important here is that we have no segment issues and no account issues:
INSERT INTO #ValidationResultsSync EXEC _as_DORDERA_ValidateDatabase6_2

--Make sure all accounts are mapped:
DECLARE @AccountsAreMapped INT
SELECT @AccountsAreMapped  = 
(Select COUNT(*)
			FROM _as_DORDERA_AccountExtension AE 
			LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEV on AEV.accountextensionID = AE.ID AND  AEV.SCOAVersion = @NewSCOAversionID
			where AE.SCOAVersion < @NewSCOAversionID
			AND AEV.ID is null)

IF @AccountsAreMapped = 0 
		BEGIN
			SELECT @Message = 'Complete: All the accounts are mapped accordingly to the expected number of lines.'
			PRINT  @Message
			INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Warning: There is a difference of ' + CONVERT(varchar(10), @AccountsAreMapped) + ' accounts between the expected quantity and the actual quantity Not all accounts are mapped.'
			PRINT  @Message	
			INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@AccountsAreMapped,@Message)
		END

--Make sure all accounts are mapped:
DECLARE @AccountsArePushed INT
SELECT @AccountsArePushed  = 
COALESCE((Select COUNT(*)
			FROM _as_DORDERA_AccountExtension AE 
			where status <>4),0)

IF COALESCE(@AccountsArePushed,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All accounts are synced with Sage.'
			PRINT  @Message
			INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Warning: There are ' + CONVERT(varchar(10), @AccountsArePushed) + ' DORDERA accounts that have not been synced with Sage.'
			PRINT  @Message	
			INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@AccountsArePushed,@Message)
		END

		

IF (SELECT Count(*) from #ValidationResultsSync where Status = 'Failed') <>0
	begin
		--We end here
		SELECT
			'PRE RUN - '+Category,
			Status,
			Errors,
			Message		
		 from #ValidationResultsSync where Status in ('Failed')
		RETURN
	END


--Preparation:
--Set the Active [dbo].[ActiveSCOAVersion] in the SCOA Database
--Testing line:
--EXEC _as_sp_SetSCOAActiveTable  'SCOA_V6_1'
EXEC _as_sp_SetSCOAActiveTable  @SwitchToVersion

IF (SELECT COUNT(*) from  [SCOA].[dbo].[ActiveSCOAVersion]) = 0 BEGIN
	PRINT 'The [ActiveSCOAVersion] is not updated properly, please check if the @SwitchToVersion contains the SCOA table name '
RETURN
END


--We will need to add the data in the following order:
--1) Add the _as_DORDERA_segmentModel breakdowns										(DORDERA)
	--* The MSC should already be there
	--* The breakdowns are available in the _as_DORDERA_SegmentmodelAllVersions
	--* we cannot delete the segments that we will use for accounts that are NOT available in lower version
--2) Add all the used segememts by the accounts into the _as_DORDERA_segmentModel		(DORDERA)
	--* Disinct the segmentcodes from all the account
--3) Push over all the _as_DORDERA_segmentModel into the _etblsegments					(SAGE)
	--* Practically a copy action
--4) Update all the _as_DORDERA_accounts												(DORDERA)
	--* Update the values
--5) Update all the accounts														(SAGE)
	--* Update the values

BEGIN TRY
BEGIN TRANSACTION
	--Lets use an error result table for the data that is not syncing correctly.
IF OBJECT_ID('tempdb..#SegmentsInUse') IS NOT NULL BEGIN
	DROP TABLE #SegmentsInUse
END

--Preparations:
CREATE TABLE #SegmentsInUse
(
	ID bigint
)
--If we are going a version lower, we might not have the account mapped
--If this is the case, we will leave this account on the current version.
--This will mean that the segments of the current version MUST NOT be deleted.
IF @NewSCOAversionID < @CurrentSCOAversionID BEGIN

	-- Here we will decide that there are accounts on higher version, but not in lower version of the app
	-- These accounts will NOT be updated!!!!
	-- We unpivot the segment columns into 1 columns. These segments will be in use
	INSERT INTO #SegmentsInUse 		
		SELECT SegmentsInUse
		FROM 
		   (SELECT 
				AE.SegmentModel0Id,
				AE.SegmentModel1Id,
				AE.SegmentModel2Id,
				AE.SegmentModel3Id,
				AE.SegmentModel4Id,
				AE.SegmentModel5Id,
				AE.SegmentModel6Id
			--Current version:
			FROM _as_DORDERA_AccountExtensionAllVersions CV
			LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = CV.AccountExtensionID and CV.SCOAVERSION = AE.Scoaversion
			--Lower version:
			LEFT JOIN _as_DORDERA_AccountExtensionAllVersions LV on LV.AccountExtensionID = CV.AccountExtensionID AND LV.SCOAVersion = @NewSCOAversionID
			WHERE CV.SCOAVersion = @CurrentSCOAversionID
			AND LV.ID is null) p
		UNPIVOT
		   (SegmentsInUse FOR SegmentIDs IN 
			  (SegmentModel0Id, SegmentModel1Id, SegmentModel2Id, SegmentModel3Id, SegmentModel4Id,SegmentModel5Id,SegmentModel6Id)
		)AS unpvt;

END


--1) _as_DORDERA_segmentModel breakdowns
-- Dont delete when:
-- Segment lvl 6 -> MSC
-- AND the segments are in used by an account, which cannot be converted to a lower version:
DELETE FROM _as_DORDERA_segmentModel 
	where SegmentNumber <> 6
	AND ID not in (SELECT ID FROM #SegmentsInUse)

	
--2) Add all the used segememts by the accounts into the _as_DORDERA_segmentModel
-- Ok we will now add the needed segments into the app.
-- Lets do this based on the code from the _as_DORDERA_AccountExtensionAllVersions
-- Lets put in all the segments with b	reakdown
-- At this moment the only segment that we will have in the _as_DORDERA_SegmentmodelAllVersions are the segment that are broken down


INSERT INTO _as_DORDERA_Segmentmodel
	(CreationDate,
	LastUpdateDate,
	SegmentNumber,
	Code,
	Description,
	AccountNumber,
	NodeID,
	NodeGuid,
	InternalBreakDownNumber,
	BreakdownSegmentParentID,
	BreakDownSegmentParentGuid,
	Segmentid,
	ParentSCOAID,
	SCOAFile,
	SCOALevel,
	VATStatus,
	Principle,
	BpostingLevel,
	SCOAAccount,
	BreakdownAllowed,
	Scoaversion)
SELECT
	GETDATE(),											--CreationDate,
	GETDATE(),											--LastUpdateDate,
	CASE WHEN SCOA.SCOAType = 'Project'		THEN 0		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Item'		THEN 1		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Fund'		THEN 2		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Function'	THEN 3		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Regional'	THEN 4		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Costing'		THEN 5		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'MSC'			THEN 6		-- SegmentNumber,
	END as SegmentNumber,
	SMAV.Code,											--Code,
	LEFT(SMAV.Description,850),									--Description,
	SCOA.AccountNumber,									-- AccountNumber,
	SCOA.ID,											--NodeID,
	SCOA.SCOAID,										--NodeGuid,
	SMAV.InternalBreakDownNumber,						--InternalBreakDownNumber
	SMAV.BreakdownSegmentParentID,						--BreakdownSegmentParentID
	SMAV.BreakDownSegmentParentGuid,					--BreakDownSegmentParentGuid
	0,													--Segmentid,					WE WILL NEED TO UPDATE THIS!!!!!
	SMAV.BreakdownSegmentParentGuid,					--ParentSCOAID,
	SCOA.SCOAFile,										--SCOAFile
	SCOA.SCOALevel,										--SCOALevel
	SCOA.VATStatus,										--VATStatus
	SCOA.Principle,										--Principle
	SCOA.BpostingLevel,									--BpostingLevel
	SCOA.SCOAAccount,									--SCOAccount
	SCOA.BreakdownAllowed,								--BreakdownAllowed
	@NewSCOAversionID									--Scoaversion

FROM  _as_DORDERA_SegmentmodelAllVersions SMAV
LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA on  SMAV.NodeGUID = SCOA.SCOAID
--Make sure we get the new version:
	WHERE  SMAV.SCOAVersion = @NewSCOAversionID
	AND SMAV.internalbreakdownNumber <> 0

UNION ALL
-- In here lets not focus on the PROJECT breakdowns and MSC (0 and 6)

SELECT
	GETDATE(),											--CreationDate,
	GETDATE(),											--LastUpdateDate,
	CASE WHEN SCOA.SCOAType = 'Project'		THEN 0		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Item'		THEN 1		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Fund'		THEN 2		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Function'	THEN 3		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Regional'	THEN 4		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Costing'		THEN 5		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'MSC'			THEN 6		-- SegmentNumber,
	END as SegmentNumber,
	SCOA.ShortCode,											--Code,
	SCOA.ShortDescription,									--Description,
	SCOA.AccountNumber,									-- AccountNumber,
	SCOA.ID,											--NodeID,
	SCOA.SCOAID,										--NodeGuid,
	0,													--InternalBreakDownNumber
	0,													--BreakdownSegmentParentID
	'00000000-0000-0000-0000-000000000000',				--BreakDownSegmentParentGuid,
	0,													--Segmentid,					WE WILL NEED TO UPDATE THIS!!!!!
	'00000000-0000-0000-0000-000000000000',				--ParentSCOAID,
	SCOA.SCOAFile,										--SCOAFile
	SCOA.SCOALevel,										--SCOALevel
	SCOA.VATStatus,										--VATStatus
	SCOA.Principle,										--Principle
	SCOA.BpostingLevel,									--BpostingLevel
	SCOA.SCOAAccount,									--SCOAccount
	SCOA.BreakdownAllowed,								--BreakdownAllowed
	@NewSCOAversionID									--Scoaversion
	FROM
	(SELECT DISTINCT SegmentToInsert
		FROM 
		   (SELECT 
				NV.SegmentModel0Code,
				NV.SegmentModel1Code,
				NV.SegmentModel2Code,
				NV.SegmentModel3Code,
				NV.SegmentModel4Code,
				NV.SegmentModel5Code
				--NV.SegmentModel6Code  --We not focussing on the MSC segment
			--New version:
			FROM _as_DORDERA_AccountExtensionAllVersions NV
			WHERE NV.SCOAVersion = @NewSCOAversionID) p
		UNPIVOT
		   (SegmentToInsert FOR Segmentcodes IN 
			  (SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code,SegmentModel5Code)
		)AS unpvt 
		WHERE  CHARINDEX('-', SegmentToInsert) = 0 
		)NonBreakdownSegments
		LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA on  SCOA.ShortCode = NonBreakdownSegments.SegmentToInsert				
		ORDER BY SegmentNumber,Code asc



--We need to set the SCOA version for only the accounts that are changeing:
IF @NewSCOAversionID < @CurrentSCOAversionID BEGIN
		--Do not update the accounts which are not going to be switched!
		UPDATE  _as_DORDERA_AccountExtension set  SCOAVersion =@NewSCOAversionID where ID not in(
			SELECT 
				AE.ID
			--Current version:
			FROM _as_DORDERA_AccountExtensionAllVersions CV
			LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = CV.AccountExtensionID and CV.SCOAVERSION = AE.Scoaversion
			--Lower version:
			LEFT JOIN _as_DORDERA_AccountExtensionAllVersions LV on LV.AccountExtensionID = CV.ID AND LV.SCOAVersion = @NewSCOAversionID
			WHERE CV.SCOAVersion = @CurrentSCOAversionID
			AND LV.ID is null)
END

--Update the Version Number of the AE:

UPDATE AE
	SET AE.SCOAVersion = @NewSCOAversionID
FROM  _as_DORDERA_AccountExtension AE
LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEV on AE.ID = AEV.AccountExtensionID
--So for lower version we are not updating:
WHERE AEV.ID is not null
--Only this version
AND	AEV.SCOAVersion  = @NewSCOAversionID
 


----Account which we will put back into the tables:
	UPDATE AE
	 SET 
		AE.Status = 4,			--Should already be the case.
		AE.Name = NV.name,
		AE.Description = NV.Description,
		AE.SegmentModel0Id =SM0.ID,
		AE.SegmentModel1Id =SM1.ID,
		AE.SegmentModel2Id =SM2.ID,
		AE.SegmentModel3Id =SM3.ID,
		AE.SegmentModel4Id =SM4.ID,
		AE.SegmentModel5Id =SM5.ID,
		AE.SegmentModel6Id =SM6.ID
	--New version:
	FROM _as_DORDERA_AccountExtensionAllVersions NV
	--What is in the database regardless of the version		
	LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = NV.AccountExtensionID 
	LEFT JOIN _as_DORDERA_SegmentModel SM0 on SM0.Code = NV.SegmentModel0Code AND SM0.Scoaversion = @NewSCOAversionID
	LEFT JOIN _as_DORDERA_SegmentModel SM1 on SM1.Code = NV.SegmentModel1Code AND SM1.Scoaversion = @NewSCOAversionID
	LEFT JOIN _as_DORDERA_SegmentModel SM2 on SM2.Code = NV.SegmentModel2Code AND SM2.Scoaversion = @NewSCOAversionID
	LEFT JOIN _as_DORDERA_SegmentModel SM3 on SM3.Code = NV.SegmentModel3Code AND SM3.Scoaversion = @NewSCOAversionID
	LEFT JOIN _as_DORDERA_SegmentModel SM4 on SM4.Code = NV.SegmentModel4Code AND SM4.Scoaversion = @NewSCOAversionID
	LEFT JOIN _as_DORDERA_SegmentModel SM5 on SM5.Code = NV.SegmentModel5Code AND SM5.Scoaversion = @NewSCOAversionID
	LEFT JOIN _as_DORDERA_SegmentModel SM6 on SM6.Code = NV.SegmentModel6Code		--This one will always be non versioned
	--Only update the account that are affected by the update above:
	WHERE NV.SCOAVersion = @NewSCOAversionID


	--SET the active flag in the Allversion table:
		--AccountExtension:
		UPDATE AEAllV
			SET AEAllV.active = CASE WHEN AE.ID IS NULL THEN 0 ELSE 1 END
	
		FROM _as_DORDERA_AccountExtension AE
		FULL OUTER JOIN  _as_DORDERA_AccountExtensionAllVersions AEAllV on AE.ID = AEAllV.AccountExtensionID AND AE.SCOAVersion = AEAllV.SCOAVersion
		
		--SegmentsExtension
		UPDATE SMAllV
			SET SMAllV.active = CASE WHEN SM.ID IS NULL THEN 0 ELSE 1 END
	
		FROM _as_DORDERA_SegmentModel SM
		FULL OUTER JOIN  _as_DORDERA_SegmentmodelAllVersions SMAllV on SM.Code = SMAllV.Code AND SM.SCOAVersion = SMAllV.SCOAVersion
	
	-- Update the Sage Accounts and segments.
	-- Since we only allow switching when Sage and DORDERA are in sync, we can update from the DORDERA to Sage
	DELETE FROM _etblGLSegment 
	where iSegmentNo <> 6


	--UPDATE the _as_DORDERA_SegmentModel SegmentID reference to Sage.
INSERT INTO [dbo].[_etblGLSegment]
		   ([iSegmentNo]
		   ,[cCode]
		   ,[cDescription]
		   ,[_etblGLSegment_iBranchID]
		   ,[_etblGLSegment_dCreatedDate]
		   ,[_etblGLSegment_dModifiedDate]
		   ,[_etblGLSegment_iCreatedBranchID]
		   ,[_etblGLSegment_iModifiedBranchID]
		   ,[_etblGLSegment_iCreatedAgentID]
		   ,[_etblGLSegment_iModifiedAgentID]
		   ,[_etblGLSegment_iChangeSetID]
		   --,[imSCOAAccountID]
		   --,[ucGLSProjectCode]
		   --,[ucGLSItemCode]
		   --,[ucGLSFundingCode]
		   --,[ucGLSFunctionCode]
		   --,[ucGLSRegionalIDCode]
		   --,[ucGLSCostingCode]
		   --,[ucGLSProjectGuid]
		   --,[ucGLSItemGuid]
		   --,[ucGLSFundingGuid]
		   --,[ucGLSFunctionGuid]
		   --,[ucGLSRegionalIDGuid]
		   --,[ucGLSCostingGuid]
		   --,[ucGLSProjectDesc]
		   --,[ucGLSItemDesc]
		   --,[ucGLSFundingDesc]
		   --,[ucGLSFunctionDesc]
		   --,[ucGLSRegionalIDDesc]
		   --,[ucGLSCostingDesc]
		   ,[ucGLSGUID]
		   ,[ucGLSParentGUID]
		   ,[ucGLSSCOAFile]
		   ,[ucGLSSCOAAccount]
		   ,[ucGLSSCOALevel]
		   ,[ucGLSShortDescription]
		   ,[ucGLSVATStatus]
		   ,[ucGLSBreakDownAllowed]
		   ,[ucGLSPrinciple]
		   ,[ucGLSbPostingLevel]
		   ,[ucGLSAccountNumber]
		   ,[ucGLSOldShortCode]
		   ,[ucGLSMDesc]
		   ,[ucGLSBreakDownParentGUID]
		   ,[uiSCOAVersion])	
	SElECT
			SM.SegmentNumber												--[iSegmentNo]
		   ,Left(SM.Code,40)														--[cCode]
		   ,LEFT(SM.Description,850)													--[Description]
		   ,0																--[_etblGLSegment_iBranchID]
		   ,GetDate()														--[_etblGLSegment_dCreatedDate]
		   ,GetDate()														--[_etblGLSegment_dModifiedDate]
		   ,0																--[_etblGLSegment_iCreatedBranchID]
		   ,0																--[_etblGLSegment_iModifiedBranchID]
		   ,1																--[_etblGLSegment_iCreatedAgentID]
		   ,1																--[_etblGLSegment_iModifiedAgentID]
		   ,1																--[_etblGLSegment_iChangeSetID]
		   --,[imSCOAAccountID]
		   --,[ucGLSProjectCode]
		   --,[ucGLSItemCode]
		   --,[ucGLSFundingCode]
		   --,[ucGLSFunctionCode]
		   --,[ucGLSRegionalIDCode]
		   --,[ucGLSCostingCode]
		   --,[ucGLSProjectGuid]
		   --,[ucGLSItemGuid]
		   --,[ucGLSFundingGuid]
		   --,[ucGLSFunctionGuid]
		   --,[ucGLSRegionalIDGuid]
		   --,[ucGLSCostingGuid]
		   --,[ucGLSProjectDesc]
		   --,[ucGLSItemDesc]
		   --,[ucGLSFundingDesc]
		   --,[ucGLSFunctionDesc]
		   --,[ucGLSRegionalIDDesc]
		   --,[ucGLSCostingDesc]
		   ,SM.NodeGuid														--[ucGLSGUID]
		   ,SM.ParentSCOAId													--[ParentSCOAId]
		   ,LEFT(SM.SCOAFile,50)											--[ucGLSSCOAFile]
		   ,LEFT(SM.SCOAAccount,250)										--[ucGLSSCOAAccount]
		   ,left(SM.SCOALevel,50)											--[ucGLSSCOALevel]
		   ,LEFT(SCOA.ShortDescription,50)									--[ucGLSShortDescription]
		   ,LEFT(SCOA.VATStatus,50)											--[ucGLSVATStatus]
		   ,LEFT(SCOA.Breakdownallowed,55)									--[ucGLSBreakDownAllowed]
		   ,LEFT(SCOA.Principle,255)										--[ucGLSPrinciple]
		   ,SCOA.bPostingLevel												--[ucGLSbPostingLevel]
		   ,left(SCOA.AccountNumber,50)										--[ucGLSAccountNumber]
		   ,''																--[ucGLSOldShortCode]
		   ,''																--[ucGLSMDesc]
		   ,SM.BreakDownSegmentParentGuid									--[ucGLSBreakDownParentGUID]
		   ,SM.SCOAVersion													--[uiSCOAVersion]
	FROM _as_DORDERA_SegmentModel SM
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA  on SCOA.ID = SM.NodeId
	WHERE SM.SegmentNumber <> 6 --Already there

	--UPDATE Segmentid on the _as_DORDERA_segmentModel
	--We can just join on Sage with the Code and Version
	UPDATE SM
		SET 
			SM.SegmentId = SS.idSegment
	FROM _as_DORDERA_SegmentModel SM
	LEFT JOIN _etblGLSegment SS on SS.ccode = SM.code and SS.uiSCOAVersion =  SM.SCOAVersion
	Where SM.SegmentNumber <> 6
	

	--Update the Sage Accounts.
	--We can just use the _as_DORDERA_accountExtension to update all the values.

	UPDATE A
		SET
			A.Master_Sub_account = LEFT(AE.Name,91),
			A.Account = Left(AE.Name,91),
			A.Description = left(AE.Description,255),
			A.iGLSegment0ID = SM0.SegmentId,
			A.iGLSegment1ID = SM1.SegmentId,
			A.iGLSegment2ID = SM2.SegmentId,
			A.iGLSegment3ID = SM3.SegmentId,
			A.iGLSegment4ID = SM4.SegmentId,
			A.iGLSegment5ID = SM5.SegmentId,
			A.iGLSegment6ID = SM6.SegmentId,
			A.cExtDescription = LEFT(AE.Description,255),
			A.ucGLProjectGuidCode = SCOA0.ScoaID,			--A.ucGLProjectGuidCode =
			A.ucGLLongProjectCode =SCOA0.accountnumber,	--A.ucGLLongProjectCode
			A.ucGLLongProjectCodeDescription = LEFT(SCOA0.SCOAAccount,250),		--A.ucGLLongProjectCodeDescription

			A.ucGLitemGuidCode=  SCOA1.ScoaID,	--A.ucGLProjectGuidCode =
			A.ucGLLongItemCode = SCOA1.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongItemCodeDescription = LEFT(SCOA1.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription

			A.ucGLFunctionGuidCode =  SCOA3.ScoaID,	--A.ucGLProjectGuidCode =
			A.ucGLLongFunctionCode = SCOA3.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongFunctionCodeDescription = LEFT(SCOA3.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription


			A.ucGLFundGuidCode = SCOA2.ScoaID,	--A.ucGLProjectGuidCode =
			A.ucGLLongFundCode = SCOA2.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongFundCodeDescription =  LEFT(SCOA2.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription

			A.ucGLRegionGuidCode = SCOA4.ScoaID,	--A.ucGLProjectGuidCode =
			A.ucGLLongRegionalCode = SCOA4.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongRegionalCodeDescription = LEFT(SCOA4.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription

			A.ucGLCOstGuidCode = SCOA5.ScoaID,	--A.ucGLProjectGuidCode =
			A.ucGLLongCostingCode = SCOA5.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongcostingCodeDescription =  LEFT(SCOA5.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription
			a.uiSCOAVersion = AE.SCOAVersion
	FROM Accounts A
	INNER JOIN _as_DORDERA_AccountExtension AE on AE.AccountId = A.Accountlink
	LEFT JOIN _as_DORDERA_SegmentModel SM0 on SM0.ID = AE.SegmentModel0Id
	LEFT JOIN _as_DORDERA_SegmentModel SM1 on SM1.ID = AE.SegmentModel1Id
	LEFT JOIN _as_DORDERA_SegmentModel SM2 on SM2.ID = AE.SegmentModel2Id
	LEFT JOIN _as_DORDERA_SegmentModel SM3 on SM3.ID = AE.SegmentModel3Id
	LEFT JOIN _as_DORDERA_SegmentModel SM4 on SM4.ID = AE.SegmentModel4Id
	LEFT JOIN _as_DORDERA_SegmentModel SM5 on SM5.ID = AE.SegmentModel5Id
	LEFT JOIN _as_DORDERA_SegmentModel SM6 on SM6.ID = AE.SegmentModel6Id
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA0 on  Scoa0.SCOAId = SM0.NodeGuid
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA1 on  Scoa1.SCOAId = SM1.NodeGuid
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA2 on  Scoa2.SCOAId = SM2.NodeGuid
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA3 on  Scoa3.SCOAId = SM3.NodeGuid
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA4 on  Scoa4.SCOAId = SM4.NodeGuid
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA5 on  Scoa5.SCOAId = SM5.NodeGuid
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA6 on  Scoa6.SCOAId = SM6.NodeGuid
	

	--SET the active flag in the Allversion table:
		--Accounts:
		UPDATE AAll
			SET AAll.active = CASE WHEN A.accountlink IS NULL THEN 0 ELSE 1 END
	
		FROM Accounts A
		FULL OUTER JOIN  _as_DORDERA_AccountsAllVersions AAll on A.accountlink = AAll.accountlink AND A.uiSCOAVersion = AAll.SCOAVersion
		
	
	--Update the currenct scoa version
	UPDATE _as_DORDERA_MunicipalSettings set value = @NewSCOAversionID where Name = 'CurrentSCOAVersionId'
	--Update all the SDBIPS
	UPDATE _as_DORDERA_Sdbip set scoaversion = @NewSCOAversionID
	--Update all the SDBIPS
	UPDATE _as_DORDERA_openingbalance set scoaversion = @NewSCOAversionID

	--Update the AccountType:
	EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion
	--Get the validation results
	--Important here is that we have no segment issues and no account issues:
	INSERT INTO #ValidationResultsSync EXEC _as_DORDERA_ValidateDatabase6_2

	IF (SELECT Count(*) from #ValidationResultsSync where Status = 'Failed') <>0
		begin
			--We end here
			SELECT
				'POST RUN - '+Category,
				Status,
				Errors,
				Message		
			 from #ValidationResultsSync where Status in ('Failed')
			ROLLBACK TRAN
			RETURN
		END	
	DROP table #ValidationResultsSync
	COMMIT TRAN
END TRY
BEGIN CATCH
	IF @@TRANCOUNT > 0
		ROLLBACK TRAN;
	THROW;
END CATCH



	
	--REFRESHING VIEWS:
--DECLARE @ViewName VARCHAR(256)
--DECLARE cViews CURSOR READ_ONLY FOR SELECT name from sys.views
--OPEN cViews
--FETCH NEXT FROM cViews INTO @ViewName
--WHILE @@FETCH_STATUS != -1
--BEGIN
--	BEGIN TRY		
--		EXEC SP_REFRESHVIEW @ViewName
--		PRINT 'View ''' + @ViewName + ''' has been refreshed.'
--	END TRY
--	BEGIN CATCH
--		BEGIN
--			SELECT
--			@ViewName as ViewName
--			,ERROR_NUMBER() AS ErrorNumber
--			,ERROR_SEVERITY() AS ErrorSeverity
--			,ERROR_STATE() AS ErrorState
--			,ERROR_PROCEDURE() AS ErrorProcedure
--			,ERROR_LINE() AS ErrorLine
--			,ERROR_MESSAGE() AS ErrorMessage;
--		END
--	END CATCH
--	FETCH NEXT FROM cViews INTO @ViewName
--END
--CLOSE cViews
--DEALLOCATE cViews


--REFRESHING OTHER OBJECTS:
SET NOCOUNT ON;

DECLARE
@RowIndex AS SMALLINT = 1
, @ObjectName AS NVARCHAR(128)
, @Sql AS NVARCHAR(MAX)
		

-- Get list of objects (stored procedures, functions) to be refreshed
DECLARE @ObjectsTable AS Table (RowIndex SMALLINT IDENTITY(1,1), ObjectType nvarchar(60), ObjectName NVARCHAR(128), IsRefreshed BIT, Error NVARCHAR(MAX))
INSERT INTO @ObjectsTable (ObjectType, ObjectName, IsRefreshed)
SELECT O.type_desc, SCHEMA_NAME(O.schema_id) + '.' + O.name, 1
FROM
		sys.sql_modules M
		INNER JOIN sys.objects O ON O.object_id = M.object_id
WHERE
		O.is_ms_shipped = 0 
		AND O.type_desc NOT IN ('VIEW')
ORDER BY O.type_desc, O.name

-- For each function/sp...
WHILE @RowIndex <= (SELECT COUNT(*) FROM @ObjectsTable)
BEGIN   
		SELECT @ObjectName = ObjectName		 
		FROM @ObjectsTable
		WHERE RowIndex = @RowIndex
		
		SET @Sql = 'EXEC sp_refreshsqlmodule ''' + REPLACE(@ObjectName, '''', '''''') + ''''
		BEGIN TRY
				EXEC sp_executesql @Sql
		END TRY
		BEGIN CATCH
				UPDATE @ObjectsTable
				SET
						IsRefreshed = 0, 
						Error = ERROR_MESSAGE()
				WHERE RowIndex = @RowIndex
				
				IF @@TRANCOUNT > 0
						ROLLBACK TRAN
		END CATCH
																
		-- Process next object
		SET @RowIndex = @RowIndex + 1
END


END";
            }
        }

        /// <summary>
        /// Gets the list of parameters to be used with the update script query
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            // A new empty dictionary on each read, so the CREATE PROCEDURE text is executed with
            // no parameters. @SwitchToVersion inside it is the procedure's own parameter, supplied
            // by whoever later executes _as_sp_SwitchSCOAType, not by this update step.
            get { return new Dictionary<string, object>(); }
        }
    }
}
