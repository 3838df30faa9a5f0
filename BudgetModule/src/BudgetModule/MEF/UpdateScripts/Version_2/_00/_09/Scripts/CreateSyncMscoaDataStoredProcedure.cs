/*
 * Supplies one database update step as a T-SQL batch that creates the _as_sp_SyncMSCOAData stored
 * procedure. The batch only defines the procedure, so no data moves until something executes it.
 * When run, the procedure collects rows from _as_DORDERA_ValidateDatabase6_1 and from its own
 * account check in a temporary table, and stops after returning the failed rows if there are any.
 * It also exits without output when any of the three all-versions tables already holds rows.
 * Otherwise it stamps the current version on the live tables, copies account extensions, accounts
 * and segment models into the all-versions tables, and then appends and checks the results of
 * _as_DORDERA_ValidateDatabase6_2.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._09.Scripts
{
    /// <summary>
    /// This class contains a script for the database update of version 2.00.09. 
    /// It will create a stored procedure that can sync the SCOA data accross from the one year to the new one.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CreateSyncMscoaDataStoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// This expression-bodied getter always returns the fixed value 4, so whatever reads the
        /// run order gets the same number on every call and no state is involved.
        /// </summary>
        public int UpdateScriptRunOrder => 4;
        /// <summary>
        /// This is a label only and does not affect execution. The procedure name inside it matches
        /// the CREATE PROCEDURE statement in the query, so the two read consistently when the step
        /// is reported.
        /// </summary>
        public string UpdateScriptName => "Create the _as_sp_SyncMSCOAData stored procedure";

        public string UpdateScriptQuery => @"-- =============================================
-- Author:		Sam Example
-- Author:		Lordenix B.V.
-- Description:	This Stored proc copies all the current accounts and segments in the all version tables (needed for the new MSCOA year)
-- Call: exec _as_sp_SyncMSCOAData
-- =============================================

CREATE PROCEDURE [dbo]._as_sp_SyncMSCOAData
AS
SET NOCOUNT ON
BEGIN


--Lets use an error result table for the data that is not syncing correctly.
IF OBJECT_ID('tempdb..#ValidationResults') IS NOT NULL BEGIN
    DROP TABLE #ValidationResults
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
INSERT INTO #ValidationResultsSync EXEC _as_DORDERA_ValidateDatabase6_1


--Lets ensure that we are all in sync with Sage:

	DECLARE @DORDERAAccountsAllPushed INT

	SELECT @DORDERAAccountsAllPushed  = (SELECT Count(*) 
							FROM _as_DORDERA_AccountExtension A
							LEFT JOIN Accounts Acc on A.AccountId = Acc.AccountLink
							Where Status <> 4 or Acc.AccountLink is null )

	IF @DORDERAAccountsAllPushed = 0 
		BEGIN
			PRINT 'Complete:  All DORDERA Accounts are pushed into sage'
			INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values
											('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are pushed into sage')
	END
	ELSE
		BEGIN
			PRINT 'Failed: There are ' + CONVERT(varchar(10), @DORDERAAccountsAllPushed) + ' DORDERA accounts with a reference to a non existing Sage Account'
			
		INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values
											('DORDERA Accounts','Failed',@DORDERAAccountsAllPushed,'Failed: There are ' + CONVERT(varchar(10), @DORDERAAccountsAllPushed) + ' DORDERA accounts that are not yet pushed.')
	END

--If we have errors, we print and exit.
IF (SELECT Count(*) from #ValidationResultsSync where status = 'Failed') <> 0 BEGIN
	Select * from #ValidationResultsSync where status = 'Failed'
	RETURN
END
	
	Declare @V as int 
	SELECT @V = (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentSCOAVersionId')


		--Check if there is already data:
	DECLARE @IsDataInAllversion int
	SELECT @IsDataInAllversion = 
	(SELECT Count(*) from _as_DORDERA_AccountExtensionAllVersions)+
	(SELECT Count(*) from _as_DORDERA_SegmentmodelAllVersions)+
	(SELECT Count(*) from _as_DORDERA_AccountsAllVersions)


	IF @IsDataInAllversion <> 0
	BEGIN
		--There is data in the allversion table??
		--INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values
		--								('POST RUN - Datasync','Failed',1,'There is already data in the initial data sync. Please contact an Admin.')

		--SELECT * from #ValidationResultsSync where Status in ('Failed')
		Return
	END

		--Set the version:
	Update _as_DORDERA_AccountExtension set scoaversion = @V
	Update _as_DORDERA_SegmentModel set scoaversion = @V
	Update Accounts set uiSCOAVersion = @V
	Update _etblGLSegment set uiSCOAVersion = @V



	--Sync in the Account Extension:
	INSERT INTO _as_DORDERA_AccountExtensionAllVersions
		(	[CreationDate]
           ,[LastUpdateDate]
		   ,[AccountExtensionId]
           ,[Name]
           ,[Description]
           ,[SegmentModel0Code]
           ,[SegmentModel1Code]
           ,[SegmentModel2Code]
           ,[SegmentModel3Code]
           ,[SegmentModel4Code]
           ,[SegmentModel5Code]
           ,[SegmentModel6Code]
           ,[SegmentModel7Code]
           ,[SegmentModel8Code]
           ,[SegmentModel9Code]
		   ,[SegmentModel0Guid]
           ,[SegmentModel1Guid]
           ,[SegmentModel2Guid]
           ,[SegmentModel3Guid]
           ,[SegmentModel4Guid]
           ,[SegmentModel5Guid]
           ,[SCOAVersion]
           ,[Active]
           )
	SELECT
		AE.CreationDate,
		AE.LastUpdateDate,
		AE.ID,
		AE.Name,
		AE.Description,
		SegmentModel0Code = S0.Code, 
		SegmentModel1Code= S1.Code, 
		SegmentModel2Code= S2.Code,  
		SegmentModel3Code= S3.Code,  
		SegmentModel4Code= S4.Code,  
		SegmentModel5Code= S5.Code,  
		SegmentModel6Code= S6.Code,  
		SegmentModel7Code= S7.Code,  
		SegmentModel8Code= S8.Code,  
		SegmentModel9Code= S9.Code,  
		SegmentModel0Guid= CASE WHEN S0.InternalBreakDownNumber <> 0  THEN  Convert(varchar(36),S0.nodeGUID)+'-'+CONVERT(Varchar(10),S0.InternalBreakDownNumber) ELSE Convert(varchar(36),S0.nodeGUID) END,
		SegmentModel1Guid= CASE WHEN S1.InternalBreakDownNumber <> 0  THEN  Convert(varchar(36),S1.nodeGUID)+'-'+CONVERT(Varchar(10),S1.InternalBreakDownNumber) ELSE Convert(varchar(36),S1.nodeGUID) END,
		SegmentModel2Guid= CASE WHEN S2.InternalBreakDownNumber <> 0  THEN  Convert(varchar(36),S2.nodeGUID)+'-'+CONVERT(Varchar(10),S2.InternalBreakDownNumber) ELSE Convert(varchar(36),S2.nodeGUID) END,
		SegmentModel3Guid= CASE WHEN S3.InternalBreakDownNumber <> 0  THEN  Convert(varchar(36),S3.nodeGUID)+'-'+CONVERT(Varchar(10),S3.InternalBreakDownNumber) ELSE Convert(varchar(36),S3.nodeGUID) END,
		SegmentModel4Guid= CASE WHEN S4.InternalBreakDownNumber <> 0  THEN  Convert(varchar(36),S4.nodeGUID)+'-'+CONVERT(Varchar(10),S4.InternalBreakDownNumber) ELSE Convert(varchar(36),S4.nodeGUID) END,
		SegmentModel5Guid= CASE WHEN S5.InternalBreakDownNumber <> 0  THEN  Convert(varchar(36),S5.nodeGUID)+'-'+CONVERT(Varchar(10),S5.InternalBreakDownNumber) ELSE Convert(varchar(36),S5.nodeGUID) END,
		SCOAVersion = AE.SCOAVersion,
		Active = 1
	FROM _as_DORDERA_AccountExtension AE
	--LEFT JOIN _as_DORDERA_Sdbip S on S.id = AE.SdbipId	
	--LEFT JOIN [SCOA].[dbo].[_as_SCOA_ScoaVersions] Scoa on S.ScoaVersionID = Scoa.InternalVersion
	LEFT JOIN _as_DORDERA_SegmentModel S0 on S0.id = AE.SegmentModel0Id
	LEFT JOIN _as_DORDERA_SegmentModel S1 on S1.id = AE.SegmentModel1Id
	LEFT JOIN _as_DORDERA_SegmentModel S2 on S2.id = AE.SegmentModel2Id
	LEFT JOIN _as_DORDERA_SegmentModel S3 on S3.id = AE.SegmentModel3Id
	LEFT JOIN _as_DORDERA_SegmentModel S4 on S4.id = AE.SegmentModel4Id
	LEFT JOIN _as_DORDERA_SegmentModel S5 on S5.id = AE.SegmentModel5Id
	LEFT JOIN _as_DORDERA_SegmentModel S6 on S6.id = AE.SegmentModel6Id
	LEFT JOIN _as_DORDERA_SegmentModel S7 on S7.id = AE.SegmentModel7Id
	LEFT JOIN _as_DORDERA_SegmentModel S8 on S8.id = AE.SegmentModel8Id
	LEFT JOIN _as_DORDERA_SegmentModel S9 on S9.id = AE.SegmentModel9Id
	WHERE (SELECT COUNT(*) from _as_DORDERA_AccountExtensionAllVersions AEVersions where AEVersions.ID = AE.ID and AEVersions.SCOAVersion = AE.SCOAVersion) = 0 


	--Sync in the Accounts
	INSERT INTO _as_DORDERA_AccountsAllVersions
	(		[CreationDate]
           ,[LastUpdateDate]
           ,[AccountLink]
           ,[Master_Sub_Account]
           ,[Description]
           ,[cGLSegment0Code]
           ,[cGLSegment1Code]
           ,[cGLSegment2Code]
           ,[cGLSegment3Code]
           ,[cGLSegment4Code]
           ,[cGLSegment5Code]
           ,[cGLSegment6Code]
           ,[cGLSegment7Code]
           ,[cGLSegment8Code]
           ,[cGLSegment9Code]
           ,[SCOAVersion]
           ,[Active])
	SELECT 
		CreationDate = COALESCE(A.Accounts_dCreatedDate,GetDate()),
		UpdateDate = COALESCE(A.Accounts_dModifiedDate,GetDate()),
		AccountLink = A.Accountlink,
		Master_Sub_Account = A.Master_sub_account,
		Description = A.description,
		cGLSegment0Code = S0.cCode,
		cGLSegment1Code = S1.cCode,
		cGLSegment2Code = S2.cCode,
		cGLSegment3Code = S3.cCode,
		cGLSegment4Code = S4.cCode,
		cGLSegment5Code = S5.cCode,
		cGLSegment6Code = S6.cCode,
		cGLSegment7Code = S7.cCode,
		cGLSegment8Code = S8.cCode,
		cGLSegment9Code = S9.cCode,
		SCOAVersion = A.uiSCOAVersion,
		Active = 1
	FROM Accounts A
	LEFT JOIN _as_DORDERA_AccountExtension AE on AE.Accountid = A.Accountlink
	--LEFT JOIN _as_DORDERA_Sdbip S on S.id = AE.SdbipId	
	--LEFT JOIN [SCOA].[dbo].[_as_SCOA_ScoaVersions] Scoa on S.ScoaVersionID = Scoa.InternalVersion
	LEFT JOIN _etblglSegment S0 on S0.idSegment = A.iGLSegment0ID
	LEFT JOIN _etblglSegment S1 on S1.idSegment = A.iGLSegment1ID
	LEFT JOIN _etblglSegment S2 on S2.idSegment = A.iGLSegment2ID
	LEFT JOIN _etblglSegment S3 on S3.idSegment = A.iGLSegment3ID
	LEFT JOIN _etblglSegment S4 on S4.idSegment = A.iGLSegment4ID
	LEFT JOIN _etblglSegment S5 on S5.idSegment = A.iGLSegment5ID
	LEFT JOIN _etblglSegment S6 on S6.idSegment = A.iGLSegment6ID
	LEFT JOIN _etblglSegment S7 on S7.idSegment = A.iGLSegment7ID
	LEFT JOIN _etblglSegment S8 on S8.idSegment = A.iGLSegment8ID
	LEFT JOIN _etblglSegment S9 on S9.idSegment = A.iGLSegment9ID
	WHERE (SELECT COUNT(*) from _as_DORDERA_AccountsAllVersions AVersions where AVersions.Accountlink = A.Accountlink and AVersions.SCOAVersion = A.uiSCOAVersion) = 0

	--Sync the segment from the DORDERA 
	INSERT INTO _as_DORDERA_SegmentmodelAllVersions
	(		[CreationDate]
           ,[LastUpdateDate]
		   ,[NodeGuid]
           ,[Code]
           ,[Description]
           ,[InternalBreakDownNumber]
           ,[BreakDownSegmentParentId]
           ,[BreakDownSegmentParentGuid]
           ,[SCOAVersion]
           ,[Active]
           )
	SELECT 
		CreationDate = SM.CreationDate,
		LastUpdateDate = SM.LastUpdateDate,
		SCOAID = SM.NodeGUID,		
		Code = SM.Code,
		Description = SM.Description,
		InternalBreakDownNumber = SM.InternalBreakDownNumber,
		BreakDownSegmentParentId = SM.BreakDownSegmentParentId,
		BreakDownSegmentParentGuid = SM.BreakDownSegmentParentGuid,
		SCOAVersion =SM.SCOAVersion,
		Active  =1 
	FROM _as_DORDERA_segmentModel SM
	WHERE SM.SegmentNumber <> 6
	AND (SELECT COUNT(*) from _as_DORDERA_SegmentmodelAllVersions AVersions where AVersions.Code =  SM.Code and AVersions.SCOAVersion = SM.SCOAVersion) = 0



--Run the validation script:	
--Important here is that we have no segment issues and no account issues:
INSERT INTO #ValidationResultsSync EXEC _as_DORDERA_ValidateDatabase6_2

--Validate:
--If we have errors, we print and exit.
IF (SELECT Count(*) from #ValidationResultsSync where status = 'Failed') <> 0
BEGIN
	Select * from #ValidationResultsSync
END

END";

        /// <summary>
        /// Each read returns a new, empty dictionary, so entries a caller adds are not seen on the
        /// next read. Neither the CREATE PROCEDURE batch nor the procedure takes parameters. The
        /// procedure reads the version it needs from _as_DORDERA_MunicipalSettings itself rather
        /// than having it passed in.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
