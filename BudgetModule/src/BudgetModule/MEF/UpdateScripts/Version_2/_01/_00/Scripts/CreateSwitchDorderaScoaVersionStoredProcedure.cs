/*
 * Supplies one database update step whose query creates a stored procedure that moves the DORDERA
 * master data to the SCOA version given in @NewSCOAversionID. The procedure reads the current
 * version from _as_DORDERA_MunicipalSettings before overwriting it. It rebuilds
 * _as_DORDERA_SegmentModel from the per-version copies and the active SCOA chart, and points
 * account extensions at those segments by code. It then sets the active flags in both AllVersions
 * tables, stamps the new version on the settings row and on every SDBIP and opening balance row,
 * and calls _as_DORDERA_UpdateAccountTypes with the target version's SCOA table name. The step
 * passes no parameters, because Parameters is always an empty dictionary.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts
{
    /// <summary>
    /// Creates _as_sp_SwitchDORDERAVersionSCOA, which moves the budget master data (segments, account
    /// extensions, SDBIPs, opening balances) to another SCOA version. The procedure must already
    /// have been dropped, because a plain CREATE fails if it still exists.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CreateSwitchDorderaScoaVersionStoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// Defines the order that the update scripts will run by
        /// </summary>
        public int UpdateScriptRunOrder
        {
            // SQL Server resolves a procedure named in an EXEC only when that statement runs, so
            // the CREATE would succeed even if _as_DORDERA_UpdateAccountTypes were absent; a wrong
            // run order would only show up later, when the switch procedure is executed.
            get
            {
                // Run order 5 follows the step that creates _as_DORDERA_UpdateAccountTypes, which
                // this procedure calls at its end.
                return 5;
            }
        }

        /// <summary>
        /// Defines the script name to associate with the UpdateScriptQuery
        /// </summary>
        public string UpdateScriptName
        {
            // The name is only a label for the step; nothing in this class reads it, and the
            // procedure name inside it plays no part in building the query.
            get
            {
                // The procedure name appears both here and in the CREATE statement, so renaming
                // the procedure means changing both texts.
                return "Create the _as_sp_SwitchDORDERAVersionSCOA stored procedure";
            }
        }

        /// <summary>
        /// Defines the Evoflow query to asociate with the UpdateScriptName
        /// </summary>
        public string UpdateScriptQuery
        {
            // When @NewSCOAversionID is below the stored current version, accounts with no
            // AllVersions row at the target version stay where they are. Their segment IDs go into
            // #SegmentsInUse so that the later DELETE keeps those segments, and only accounts that
            // do have a target row get the new SCOAVersion. For example, going from 3 to 2, an
            // account with rows for 3 and 2 moves to 2, while an account with only a row for 3
            // keeps version 3 and its segments. UNPIVOT leaves out NULL IDs, so the NOT IN list
            // has no NULL that would make it match nothing. On any other switch the table stays
            // empty, and every non-MSC segment row is deleted.
            get
            {
                // MSC codes (segment 6) from _etblGLSegment are added only when no segment row has
                // that code yet, always with SCOAVersion 1, and the DELETE never removes them. The
                // rebuild then inserts two kinds of segment, both with SegmentId 0: breakdown rows
                // from AllVersions at the target version with a nonzero InternalBreakDownNumber,
                // and the distinct segment 0 to 5 codes of target-version accounts that contain no
                // '-', matched to the active chart by ShortCode. Each target-version account then
                // takes its name, description and segment IDs from its AllVersions row. A code
                // with no segment row gives a NULL ID, and this step also replaces the ' XX' name
                // suffix added on upgrade.
                return @"-- =============================================
-- Author:		John Doe
-- Author:		Lordenix B.V.
-- Description:	This Stored procedure will switch the masterdata to a different SCOA version DORDERA ONLY!!!:
-- Call: Exec _as_sp_SwitchDORDERAVersionSCOA @SwitchToVersion =1
-- Call: Exec _as_sp_SwitchDORDERAVersionSCOA @SwitchToVersion =2
-- =============================================

CREATE PROCEDURE [dbo]._as_sp_SwitchDORDERAVersionSCOA
@NewSCOAversionID int		-- 1,2,3,4,5
AS
SET NOCOUNT ON
BEGIN

--Variables
DECLARE @MPBMSCOAVersionID as INT		-- Get from _as_DORDERA_MunicipalSettings --CurrentMPBMSCOAVersionId
DECLARE @SwitchToVersionTable as Varchar(15) -- Scoa table name needed for AT's

--Setting Variables
SELECT @MPBMSCOAVersionID = (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentMPBMSCOAVersionId')	-- Global DORDERA settings table
SELECT @SwitchToVersionTable = (SELECT ScoaTableName from SCOA.dbo._as_SCOA_ScoaVersions where ID  = @NewSCOAversionID)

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
IF @NewSCOAversionID < @MPBMSCOAVersionID BEGIN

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
			WHERE CV.SCOAVersion = @MPBMSCOAVersionID
			AND LV.ID is null) p
		UNPIVOT
		   (SegmentsInUse FOR SegmentIDs IN 
			  (SegmentModel0Id, SegmentModel1Id, SegmentModel2Id, SegmentModel3Id, SegmentModel4Id,SegmentModel5Id,SegmentModel6Id)
		)AS unpvt;

END



--PREP: insert all the MSC's
--This is needed for newly mapped MSC's which have not yet been inserted in the segmentmodel table via account creation/edit
INSERT INTO _as_DORDERA_segmentModel 
([CreationDate]
      ,[LastUpdateDate]
      ,[SegmentNumber]
      ,[Code]
      ,[Description]
      ,[AccountNumber]
      ,[NodeId]
      ,[NodeGuid]
      ,[InternalBreakDownNumber]
      ,[BreakDownSegmentParentId]
      ,[BreakDownSegmentParentGuid]
      ,[SegmentId]
      ,[ParentSCOAId]
      ,[SCOAFile]
      ,[SCOALevel]
      ,[VATStatus]
      ,[Principle]
      ,[BPostingLevel]
      ,[SCOAAccount]
      ,[BreakDownAllowed]
      ,[SCOAVersion])
SELECT 
	   GetDATE()						--[CreationDate]
      ,GetDATE()						--[LastUpdateDate]
      ,6								--[SegmentNumber]
      ,s.ccode							--[cCode]		
      ,s.cDescription			
      ,''								--[AccountNumber]
      ,0								--NodeId]
      ,'00000000-0000-0000-0000-000000000000'	--[NodeGuid]
      ,0										--[InternalBreakDownNumber]
      ,0										--[BreakDownSegmentParentId]
      ,'00000000-0000-0000-0000-000000000000'	--[BreakDownSegmentParentGuid]
      ,s.idSegment								--[idSegment]						
      ,'00000000-0000-0000-0000-000000000000'	--[ParentSCOAId]
      ,NULL										--[SCOAFile]
      ,NULL										--[SCOALevel]
      ,NULL										--[VATStatus]
      ,NULL										--[Principle]
      ,NULL										--[BPostingLevel]
      ,NULL										--[SCOAAccount]
      ,'No'										--[BreakDownAllowed]
      ,1										--[SCOAVersion]
 from  _etblGLSegment S
LEFT JOIN _as_DORDERA_SegmentModel SM on SM.Code = S.cCode
where isegmentNo  = 6 AND SM.ID is null

--1) _as_DORDERA_segmentModel breakdowns
-- Dont delete when:
-- Segment lvl 6 -> MSC
-- AND the segments are in used by an account, which cannot be converted to a lower version:
DELETE FROM _as_DORDERA_segmentModel 
	where SegmentNumber <> 6
	AND ID not in (SELECT ID FROM #SegmentsInUse)

--Dont need it any more, we just wanted to make sure we dont delete the stuff that will be in use
		DROP Table #SegmentsInUse	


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
	GETDATE(),										--CreationDate,
	GETDATE(),										--LastUpdateDate,
	CASE WHEN SCOA.SCOAType = 'Project'		THEN 0		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Item'		THEN 1		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Fund'		THEN 2		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Function'	THEN 3		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Regional'	THEN 4		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Costing'		THEN 5		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'MSC'			THEN 6		-- SegmentNumber,
	END as SegmentNumber,
	SMAV.Code,										--Code,
	LEFT(SMAV.Description,850),									--Description,
	SCOA.AccountNumber,								-- AccountNumber,
	SCOA.ID,										--NodeID,
	SCOA.SCOAID,									--NodeGuid,
	SMAV.InternalBreakDownNumber,					--InternalBreakDownNumber
	SMAV.BreakdownSegmentParentID,					--BreakdownSegmentParentID
	SMAV.BreakDownSegmentParentGuid,				--BreakDownSegmentParentGuid
	0,												--Segmentid,					WE WILL NEED TO UPDATE THIS!!!!!
	SMAV.BreakdownSegmentParentGuid,				--ParentSCOAID,
	SCOA.SCOAFile,									--SCOAFile
	SCOA.SCOALevel,									--SCOALevel
	SCOA.VATStatus,									--VATStatus
	SCOA.Principle,									--Principle
	SCOA.BpostingLevel,								--BpostingLevel
	SCOA.SCOAAccount,								--SCOAccount
	SCOA.BreakdownAllowed,							--BreakdownAllowed
	@NewSCOAversionID								--Scoaversion

FROM  _as_DORDERA_SegmentmodelAllVersions SMAV
LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA on  SMAV.NodeGUID = SCOA.SCOAID
--Make sure we get the new version:
	WHERE  SMAV.SCOAVersion = @NewSCOAversionID
	AND SMAV.internalbreakdownNumber <> 0

UNION ALL
-- In here lets not focus on the PROJECT breakdowns and MSC (0 and 6)

SELECT
	GETDATE(),										--CreationDate,
	GETDATE(),										--LastUpdateDate,
	CASE WHEN SCOA.SCOAType = 'Project'		THEN 0		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Item'		THEN 1		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Fund'		THEN 2		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Function'	THEN 3		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Regional'	THEN 4		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'Costing'		THEN 5		-- SegmentNumber,
		 WHEN SCOA.SCOAType = 'MSC'			THEN 6		-- SegmentNumber,
	END as SegmentNumber,
	SCOA.ShortCode,										--Code,
	SCOA.ShortDescription,									--Description,
	SCOA.AccountNumber,								-- AccountNumber,
	SCOA.ID,										--NodeID,
	SCOA.SCOAID,									--NodeGuid,
	0,												--InternalBreakDownNumber
	0,												--BreakdownSegmentParentID
	'00000000-0000-0000-0000-000000000000',				--BreakDownSegmentParentGuid,
	0,												--Segmentid,					WE WILL NEED TO UPDATE THIS!!!!!
	'00000000-0000-0000-0000-000000000000',				--ParentSCOAID,
	SCOA.SCOAFile,									--SCOAFile
	SCOA.SCOALevel,									--SCOALevel
	SCOA.VATStatus,									--VATStatus
	SCOA.Principle,									--Principle
	SCOA.BpostingLevel,								--BpostingLevel
	SCOA.SCOAAccount,								--SCOAccount
	SCOA.BreakdownAllowed,							--BreakdownAllowed
	@NewSCOAversionID								--Scoaversion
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


	 PRINT 'Before Update account version'	
--We need to set the SCOA version for only the accounts that are changeing:
IF @NewSCOAversionID < @MPBMSCOAVersionID 
	BEGIN

		--Do not update the accounts which are not going to be switched!
		--UPDATE  _as_DORDERA_AccountExtension 
		--	set  SCOAVersion =@NewSCOAversionID,
		--		 Name = Name +' '+ @MPBMSCOAVersionID							--If the name is also there in the other version we are creating a contraint error

		-- where ID not in(
		--	SELECT 
		--		AE.ID
		--	--Current version:
		--	FROM _as_DORDERA_AccountExtensionAllVersions CV
		--	LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = CV.AccountExtensionID and CV.SCOAVERSION = AE.Scoaversion
		--	--Lower version:
		--	LEFT JOIN _as_DORDERA_AccountExtensionAllVersions LV on LV.AccountExtensionID = CV.AccountExtensionID AND LV.SCOAVersion = @NewSCOAversionID
		--	WHERE CV.SCOAVersion = @MPBMSCOAVersionID
		--	AND LV.ID is null)

			UPDATE  AE
				SET AE.SCOAVersion =@NewSCOAversionID
			--Current version:
			FROM _as_DORDERA_AccountExtensionAllVersions CV
			LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = CV.AccountExtensionID and CV.SCOAVERSION = AE.Scoaversion
			--Lower version:
			LEFT JOIN _as_DORDERA_AccountExtensionAllVersions LV on LV.AccountExtensionID = CV.AccountExtensionID AND LV.SCOAVersion = @NewSCOAversionID
			WHERE CV.SCOAVersion = @MPBMSCOAVersionID
			AND LV.ID is NOT null
			
	END
ELSE
	BEGIN
		--Update the Version Number of the AE:
		UPDATE AE
			SET  AE.SCOAVersion = @NewSCOAversionID,
				 AE.Name = AE.Name +' '+ 'XX'							--If the name is also there in the other version we are creating a contraint error
		FROM  _as_DORDERA_AccountExtension AE
		LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEV on AE.ID = AEV.AccountExtensionID
		--So for lower version we are not updating:
		WHERE AEV.ID is not null
		--Only this version
		AND	AEV.SCOAVersion  = @NewSCOAversionID
	END


 
 PRINT 'Before Update account'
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

	--Update the Municipal settings for the DORDERA
	UPDATE  _as_DORDERA_MunicipalSettings  SET Value =  @NewSCOAversionID where Name = 'CurrentMPBMSCOAVersionId'
	--Update all the SDBIPS
	UPDATE _as_DORDERA_Sdbip set scoaversion = @NewSCOAversionID
	--Update all the SDBIPS
	UPDATE _as_DORDERA_openingbalance set scoaversion = @NewSCOAversionID

	--TO UPDATE DORDERA ONLY
	--Update the AccountType:
	EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion =  @SwitchToVersionTable,@SwitchSystem = 'DORDERA'
END";
            }
        }

        /// <summary>
        /// Gets a collection of parameters for the UpdateScriptQuery/UpdateScriptName
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
