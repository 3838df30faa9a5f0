/*
 * Holds the T-SQL that creates _as_sp_SwitchSCOAType, which moves segment and account master data
 * to the SCOA version named by @SwitchToVersion for one of the two @SwitchSystem values. The
 * procedure reads the target version ID and the current version ID of each system, and stops if
 * the target equals the chosen system's current one. It then runs pre-run checks and returns any
 * 'Failed' rows prefixed 'PRE RUN - '. Inside one transaction it prunes unused segments, merges
 * the new version's segments into _etblGLSegment, runs the per-system account switch, relinks
 * SegmentId, prunes again and revalidates. A failed post-run check or any error rolls the
 * transaction back.
 */
namespace BudgetModule
{
    public partial class StoredProcedures
    {
        /// <summary>
        /// The property is expression-bodied and private, so each read yields the same script text.
        /// The text has no GO separators and must be sent as one batch. CREATE PROCEDURE has to
        /// open its batch, which holds here because only comments precede it, and running the
        /// script where the procedure already exists fails. INSERT ... EXEC into
        /// #ValidationResultsSync needs _as_sp_ValidationSwitchScript to return four matching
        /// columns. SCOAType maps to segment numbers, for example 'Fund' gives 2 and 'MSC' gives 6,
        /// and the deletes here never remove rows with iSegmentNo 6.
        /// </summary>
        private string CreateSwitchSCOAStoredProcedure => @"-- =============================================
-- Description:	This Stored procedure will switch the masterdata to a different SCOA version:
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_1', @SwitchSystem = 'Sage',@Testing =1
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_2', @SwitchSystem = 'Sage',@Testing =1
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_3', @SwitchSystem = 'Sage',@Testing =1
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_1', @SwitchSystem = 'DORDERA',@Testing =1
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_2', @SwitchSystem = 'DORDERA',@Testing =1
-- Call: Exec _as_sp_SwitchSCOAType @SwitchToVersion ='SCOA_V6_3', @SwitchSystem = 'DORDERA',@Testing =1


CREATE PROCEDURE [dbo]._as_sp_SwitchSCOAType
@SwitchToVersion Varchar(30),		-- 'SCOA_V6_1','SCOA_V6_2'
@SwitchSystem	varchar(20),			-- 'Sage','DORDERA'
@Testing bit =0 
AS
SET NOCOUNT ON
BEGIN

--Variables
DECLARE @NewSCOAversionID  as INT		--Will be the numberical value for the SCOA version, will be set in setting variables
DECLARE @MPBMSCOAVersionID as INT		-- Get from _as_DORDERA_MunicipalSettings --CurrentMPBMSCOAVersionId
DECLARE @SageSCOAVersionID as INT		-- Get from _as_DORDERA_MunicipalSettings --CurrentSageSCOAVersionid
DECLARE @Message varchar(max)			--Used for error messages


--Setting Variables
SELECT @NewSCOAversionID = (SELECT InternalVersion FROM [SCOA].[dbo].[_as_SCOA_ScoaVersions] where SCOATableName = @SwitchToVersion)  -- @SwitchToVersion -> Parameter from SP
SELECT @MPBMSCOAVersionID = (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentMPBMSCOAVersionId')	-- Global DORDERA settings table
SELECT @SageSCOAVersionID =  (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentSageSCOAVersionid')	-- Global DORDERA settings table

---------------
--Error table--
---------------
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
---------------
--Error table--
---------------

--Early check out if the version number are same:
 IF @SwitchSystem = 'Sage'
 BEGIN 
	IF @NewSCOAversionID = @SageSCOAVersionID 
	BEGIN
		INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values ('Switching to the same active Sage version is not possible!','Failed',0,@Message)
		-- Same version
		Return
	END
END
 IF @SwitchSystem = 'DORDERA'
 BEGIN 
	IF @NewSCOAversionID = @MPBMSCOAVersionID 
	BEGIN
		INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values ('Switching to the same active DORDERA version is not possible!','Failed',0,@Message)
		-- Same version
		Return
	END
END



--variables:
DECLARE @CurrentSCOAversionID as int
SELECT @CurrentSCOAversionID = (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentSCOAVersionId')	--TODO Get from settings table


--Start with  Switch Validation:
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

 IF @SwitchSystem = 'DORDERA'
 BEGIN 
	--Make sure all pushed and in sync with Sage:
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
				SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @AccountsArePushed) + ' DORDERA accounts that have not been synced with Sage.'
				PRINT  @Message	
				INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@AccountsArePushed,@Message)
			END
END
--Important here is that we have no segment issues and no account issues:
-- Will validate the entire database!
IF @Testing = 0 BEGIN
INSERT INTO #ValidationResultsSync EXEC _as_sp_ValidationSwitchScript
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
				--Preparations:
			CREATE TABLE #SegmentsInUseSage
			(
				ID bigint
			)

			Print 'Start'

			--Delete the _etblsegments that are not in use:
			 IF @SwitchSystem = 'Sage'
				 BEGIN 
		
					--If we are going a version lower, we might not have the account mapped
					--If this is the case, we will leave this account on the current version.
					--This will mean that the segments of the current version MUST NOT be deleted.
					IF @NewSCOAversionID < @SageSCOAVersionID BEGIN

						-- Here we will decide that there are accounts on higher version, but not in lower version of the app
						-- These accounts will NOT be updated!!!!
						-- We unpivot the segment columns into 1 columns. These segments will be in use
						INSERT INTO #SegmentsInUseSage 		
							SELECT SegmentsInUse
							FROM 
							   (SELECT 
									AE.iGLSegment0ID,
									AE.iGLSegment1ID,
									AE.iGLSegment2ID,
									AE.iGLSegment3ID,
									AE.iGLSegment4ID,
									AE.iGLSegment5ID,
									AE.iGLSegment6ID
								--Current version:
								FROM _as_DORDERA_AccountsallVersions CV
								--Join on accounts with SCOA version
								LEFT JOIN Accounts AE on AE.AccountLink = CV.AccountLink and CV.SCOAVERSION = AE.uiSCOAVersion
								--Lower version:
								LEFT JOIN _as_DORDERA_AccountsallVersions LV on LV.AccountLink = CV.AccountLink AND LV.SCOAVersion = @NewSCOAversionID
								WHERE CV.SCOAVersion = @SageSCOAVersionID
								AND LV.ID is null) p
							UNPIVOT
							   (SegmentsInUse FOR SegmentIDs IN 
								  (iGLSegment0ID, iGLSegment1ID, iGLSegment2ID, iGLSegment3ID, iGLSegment4ID,iGLSegment5ID,iGLSegment6ID)
							)AS unpvt;
					END

						--We need to make sure we dont delete the segments that are already on this version (Not mapped)
						--Can do this regardless the new version...
						INSERT INTO #SegmentsInUseSage 		
						SELECT SegmentsInUse
							FROM 
							   (SELECT 
									AE.iGLSegment0ID,
									AE.iGLSegment1ID,
									AE.iGLSegment2ID,
									AE.iGLSegment3ID,
									AE.iGLSegment4ID,
									AE.iGLSegment5ID,
									AE.iGLSegment6ID
								--Current version:
								FROM _as_DORDERA_AccountsallVersions CV
								--Join on accounts with SCOA version
								LEFT JOIN Accounts AE on AE.AccountLink = CV.AccountLink and CV.SCOAVERSION = AE.uiSCOAVersion					
								--we need to check those that are already on this version:
								WHERE AE.uiSCOAVersion = @NewSCOAversionID) p
							UNPIVOT
							   (SegmentsInUse FOR SegmentIDs IN 
								  (iGLSegment0ID, iGLSegment1ID, iGLSegment2ID, iGLSegment3ID, iGLSegment4ID,iGLSegment5ID,iGLSegment6ID)
							)AS unpvt;

					--Delete the segments which are not in use:
					DELETE FROM _etblGLSegment 
					where iSegmentNo <> 6
					AND uiSCOAVersion NOT IN (@MPBMSCOAVersionID)
					AND idSegment NOT in (Select ID from  #SegmentsInUseSage)

					--Dont need it any more, we just wanted to make sure we dont delete the stuff that will be in use
					DROP Table #SegmentsInUseSage

				END
			 IF @SwitchSystem = 'DORDERA'
				 BEGIN 

				--If we are going a version lower, we might not have the account mapped
				--If this is the case, we will leave this account on the current version.
				--This will mean that the segments of the current version MUST NOT be deleted.
				IF @NewSCOAversionID < @MPBMSCOAVersionID
					BEGIN

						-- Here we will decide that there are accounts on higher version, but not in lower version of the app
						-- These accounts will NOT be updated!!!!
						-- We unpivot the segment columns into 1 columns. These segments will be in use
						INSERT INTO #SegmentsInUseSage 		
							SELECT S.idSegment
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
								WHERE CV.SCOAVersion = @MPBMSCOAVersionID
								AND LV.ID is null) p
							UNPIVOT
							   (SegmentsInUse FOR SegmentIDs IN 
								  (SegmentModel0Id, SegmentModel1Id, SegmentModel2Id, SegmentModel3Id, SegmentModel4Id,SegmentModel5Id,SegmentModel6Id)
							)AS unpvt
							--We need the ID from the Etblglsegments:
							LEFT JOIN _as_DORDERA_SegmentModel SM on SM.ID = unpvt.SegmentsInUse
							LEFT JOIN _etblGLSegment S on S.idSegment = SM.SegmentId
							WHERE S.idSegment IS NOT NULL
					END

						--We need to make sure we dont delete the segments that are already on this version (Not mapped)
						--Can do this regardless the new version...
						INSERT INTO #SegmentsInUseSage 		
						SELECT SegmentsInUse
							FROM 
							   (SELECT 
									AE.iGLSegment0ID,
									AE.iGLSegment1ID,
									AE.iGLSegment2ID,
									AE.iGLSegment3ID,
									AE.iGLSegment4ID,
									AE.iGLSegment5ID,
									AE.iGLSegment6ID
								--Current version:
								FROM _as_DORDERA_AccountsallVersions CV
								--Join on accounts with SCOA version
								LEFT JOIN Accounts AE on AE.AccountLink = CV.AccountLink and CV.SCOAVERSION = AE.uiSCOAVersion					
								--we need to check those that are already on this version:
								WHERE AE.uiSCOAVersion = @NewSCOAversionID) p
							UNPIVOT
							   (SegmentsInUse FOR SegmentIDs IN 
								  (iGLSegment0ID, iGLSegment1ID, iGLSegment2ID, iGLSegment3ID, iGLSegment4ID,iGLSegment5ID,iGLSegment6ID)
							)AS unpvt;


					--Delete the segments which are not in use:
					DELETE FROM _etblGLSegment 
					where iSegmentNo <> 6
					AND uiSCOAVersion NOT IN (@SageSCOAVersionID)
					AND idSegment NOT in (Select ID from  #SegmentsInUseSage)

				END  --DORDERA Switch


			--Merge the _etblSegments:
			MERGE _etblGLSegment As Target
			USING (
				SELECT
					GETDATE() as CreationDate,											--CreationDate,
					GETDATE() as UpdateDate,											--LastUpdateDate,
					CASE WHEN SCOA.SCOAType = 'Project'		THEN 0		-- SegmentNumber,
						 WHEN SCOA.SCOAType = 'Item'		THEN 1		-- SegmentNumber,
						 WHEN SCOA.SCOAType = 'Fund'		THEN 2		-- SegmentNumber,
						 WHEN SCOA.SCOAType = 'Function'	THEN 3		-- SegmentNumber,
						 WHEN SCOA.SCOAType = 'Regional'	THEN 4		-- SegmentNumber,
						 WHEN SCOA.SCOAType = 'Costing'		THEN 5		-- SegmentNumber,
						 WHEN SCOA.SCOAType = 'MSC'			THEN 6		-- SegmentNumber,
					END as SegmentNumber,
					SMAV.Code,											--Code,
					LEFT(SMAV.Description,850) as Description,									--Description,
					SCOA.AccountNumber,									-- AccountNumber,
					SCOA.ID,											--NodeID,
					SCOA.SCOAID,										--NodeGuid,
					SMAV.InternalBreakDownNumber,						--InternalBreakDownNumber
					SMAV.BreakdownSegmentParentID,						--BreakdownSegmentParentID
					SMAV.BreakDownSegmentParentGuid,					--BreakDownSegmentParentGuid
					0 as segmentID,													--Segmentid,					WE WILL NEED TO UPDATE THIS!!!!!
					SMAV.BreakdownSegmentParentGuid as ParentSCOAID ,	--ParentSCOAID,
					SCOA.SCOAFile,										--SCOAFile
					SCOA.SCOALevel,										--SCOALevel
					SCOA.VATStatus,										--VATStatus
					SCOA.Principle,										--Principle
					SCOA.BpostingLevel,									--BpostingLevel
					SCOA.SCOAAccount,									--SCOAccount
					SCOA.BreakdownAllowed,								--BreakdownAllowed
					@NewSCOAversionID	as Scoaversion								--Scoaversion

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
					SCOA.ShortDescription  as Description,									--Description,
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
						)
			As SOURCE
				ON Target.ccode = Source.code AND Target.uiSCOAVersion = Source.SCOAVersion
	
			WHEN MATCHED
				THEN
					UPDATE SET Target._etblGLSegment_dModifiedDate = GetDate()
			WHEN NOT MATCHED BY Target
				THEN
					INSERT (
						[iSegmentNo]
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
					   VALUES
					   (SOURCE.SegmentNumber												--[iSegmentNo]
					   ,Left(SOURCE.Code,40)												--[cCode]
					   ,LEFT(SOURCE.Description,850)										--[Description]
					   ,0																--[_etblGLSegment_iBranchID]
					   ,GetDate()														--[_etblGLSegment_dCreatedDate]
					   ,GetDate()														--[_etblGLSegment_dModifiedDate]
					   ,0																--[_etblGLSegment_iCreatedBranchID]
					   ,0																--[_etblGLSegment_iModifiedBranchID]
					   ,1																--[_etblGLSegment_iCreatedAgentID]
					   ,1																--[_etblGLSegment_iModifiedAgentID]
					   ,1																--[_etblGLSegment_iChangeSetID]
					   ,SOURCE.SCOAID														--[ucGLSGUID]
					   ,SOURCE.ParentSCOAId													--[ParentSCOAId]
					   ,LEFT(SOURCE.SCOAFile,50)											--[ucGLSSCOAFile]
					   ,LEFT(SOURCE.SCOAAccount,250)										--[ucGLSSCOAAccount]
					   ,left(SOURCE.SCOALevel,50)											--[ucGLSSCOALevel]
					   ,LEFT(SOURCE.Description,50)									--[ucGLSShortDescription]
					   ,LEFT(SOURCE.VATStatus,50)											--[ucGLSVATStatus]
					   ,LEFT(SOURCE.Breakdownallowed,55)									--[ucGLSBreakDownAllowed]
					   ,LEFT(SOURCE.Principle,255)											--[ucGLSPrinciple]
					   ,SOURCE.bPostingLevel												--[ucGLSbPostingLevel]
					   ,left(SOURCE.AccountNumber,50)										--[ucGLSAccountNumber]
					   ,''																--[ucGLSOldShortCode]
					   ,''																--[ucGLSMDesc]
					   ,SOURCE.BreakDownSegmentParentGuid									--[ucGLSBreakDownParentGUID]
					   ,SOURCE.SCOAVersion													--[uiSCOAVersion]
					   );



			--switch the corresponding system:
			 IF @SwitchSystem = 'Sage'
				 BEGIN 
					
					--TODO add sage
					Print 'Update Account Types  DORDERA incase of manually changing of types'

					Declare @CurrentMBPMATV as varchar(10);
					SELECT @CurrentMBPMATV =( SELECT ScoaTableName from SCOA.dbo._as_SCOA_ScoaVersions where InternalVersion  = @MPBMSCOAVersionID)
					EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion =  @CurrentMBPMATV,@SwitchSystem = 'DORDERA'

					--run the Switch for DORDERA
					EXEC _as_sp_SwitchSageVersionSCOA @NewSCOAversionID
		
				END
			 IF @SwitchSystem = 'DORDERA'
				 BEGIN 
					--run the Switch for DORDERA
					Print 'Running the account Switch'
					EXEC _as_sp_SwitchDORDERAVersionSCOA @NewSCOAversionID --EXEC _as_sp_SwitchDORDERAVersionSCOA 3 @NewSCOAversionID
					--RETURN

				END

			--UPDATE Segmentid on the _as_DORDERA_segmentModel
			--We can just join on Sage with the Code and Version
			UPDATE SM
				SET 
					SM.SegmentId = SS.idSegment
			FROM _as_DORDERA_SegmentModel SM
			LEFT JOIN _etblGLSegment SS on SS.ccode = SM.code and SS.uiSCOAVersion =  SM.SCOAVersion
			Where SM.SegmentNumber <> 6

			--Delete all the segments which are not in use:
			DELETE FROM _etblGLSegment 
				where iSegmentNo <> 6
				AND idSegment not in(
					SELECt DISTINCT segmentID from (
					SELECT
						 DISTINCT SegmentToInsert as segmentID
							FROM (
							Select 
								a.iGLSegment0ID,
								a.iGLSegment1ID,
								a.iGLSegment2ID,
								a.iGLSegment3ID,
								a.iGLSegment4ID,
								a.iGLSegment5ID,
								a.iGLSegment6ID
							FROM accounts a) A
							UNPIVOT
							   (SegmentToInsert FOR Segmentcodes IN 
								  (iGLSegment0ID, iGLSegment1ID, iGLSegment2ID, iGLSegment3ID, iGLSegment4ID,iGLSegment5ID,iGLSegment6ID)
							)AS unpvt
					UNION ALL
					SELECT segmentID from _as_DORDERA_segmentModel WHERE segmentID IS NOT NULL) S)
			
			--Important here is that we have no segment issues and no account issues:
			DELETE FROM #ValidationResultsSync

			INSERT INTO #ValidationResultsSync EXEC _as_sp_ValidationSwitchScript

			IF (SELECT Count(*) from #ValidationResultsSync where Status = 'Failed') <>0
				begin
					--We end here
					SELECT
						'POST RUN - '+Category,
						Status,
						Errors,
						Message		
					 from #ValidationResultsSync where Status in ('Failed')

				
					 DROP table #ValidationResultsSync
					ROLLBACK TRAN --RollBack in case of Error
					RETURN
				END	

			DROP table #ValidationResultsSync
	Print 'Commit'
	COMMIT TRAN -- Transaction Success!
	END TRY
	BEGIN CATCH
		IF @@TRANCOUNT > 0
			ROLLBACK TRAN --RollBack in case of Error

			  DECLARE @ErrorMessage NVARCHAR(4000);  
					DECLARE @ErrorSeverity INT;  
					DECLARE @ErrorState INT;  
  
					SELECT   
						@ErrorMessage = ERROR_MESSAGE(),  
						@ErrorSeverity = ERROR_SEVERITY(),  
						@ErrorState = ERROR_STATE();  
  
					-- Use RAISERROR inside the CATCH block to return error  
					-- information about the original error that caused  
					-- execution to jump to the CATCH block.  
					RAISERROR (@ErrorMessage, -- Message text.  
								@ErrorSeverity, -- Severity.  
								@ErrorState -- State.  
							 );  

			DROP table #ValidationResultsSync
	END CATCH

END";
    }
}
