/*
 * Two private string properties of the partial StoredProcedures class each return the T-SQL text
 * of a CREATE PROCEDURE statement and run nothing themselves, so other code has to execute that
 * text against the database to install the procedure. The first script checks the account and
 * segment data, stamps the current SCOA version onto four tables and copies the account
 * extensions, GL accounts and segment models into their all-versions tables. The second script
 * rebuilds the ActiveSCOAVersion table in the SCOA database and fills it from one named version
 * table. The two properties share no C# state and can be read in either order.
 */
namespace BudgetModule
{
    /// <summary>
    /// Stored procedures are managed here
    /// A lot of them are defined in here... while we would want to do it on a common database repo
    /// In order to keep version and release management simple in the website domain we will decide to store all SP in the website.
    /// </summary>
    public partial class StoredProcedures
    {

        #region //MSCOA SYNC 2023 2024 default - see updated sync below:
        #region //this script is not used - use it to update the all versions tables
        /// <summary>
        /// This Stored proc copies all the current accounts and segments in the all version tables (needed for the new MSCOA year)
        /// </summary>
        private string CreateCopyAllVersionToNewScoaStoredProcedure
        {

            // Once the failure check passes, the script reads CurrentSCOAVersionId into @V. If any
            // of the three all-versions tables already holds a row, it returns with no result set
            // and changes nothing. Otherwise @V is written to four tables before copying. Each
            // insert then skips rows already present for the same key and version: ID for
            // extensions, AccountLink for accounts, Code for segments. A segment Guid gets a
            // suffix for a nonzero breakdown number, so 3 gives the node GUID plus "-3" and 0
            // gives the bare GUID. Only slots 0 to 5 get a Guid column. Segment number 6 is left
            // out. Missing account dates fall back to GetDate. After the copy,
            // _as_DORDERA_ValidateDatabase6_2 appends its rows, and any Failed row returns the
            // whole results table.
            get
            {

                // The order of steps matters. Validation comes first: _as_DORDERA_ValidateDatabase6_1
                // writes its rows into #ValidationResultsSync. Then every
                // _as_DORDERA_AccountExtension row is counted if it has Status other than 4 or no
                // matching Accounts row. Any 'Failed' row returns the failed rows and stops before
                // any table is written.
                return @"-- =============================================
-- Author:		Pat Example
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
            }
        }
        #endregion
        #endregion


        #region Scoa DB 1.1.0 To define the active scoa version

        //This needs to be executed everytime the active account structure changes!\
        //This principal will later be expanded to the full scoa database.

        /// <summary>
        /// This Stored procedure will switch the data inside the scoa table (this will allow joining on a variable table...)
        /// </summary>
        private string CreateSetSCOAActiveTableStoredProcedure
        {

            // The procedure gives ActiveSCOAVersion in the SCOA database a fixed column list. If
            // the table exists but has no IsVisible column, it is dropped, and the next block
            // creates it again with the current layout, which ends in IsVisible and IsSelected.
            // The later insert copies with SELECT * and so matches columns by position. Because of
            // this, a version table used as the source must have the same number of columns in the
            // same order as this definition, or the insert fails.
            get
            {

                // The truncate runs before the version name is checked. As a result, a name that
                // is not found, or one that matches more than one row in _as_SCOA_ScoaVersions,
                // leaves the active table empty, and only a single exact match refills it. For
                // example, @SwitchToVersion = 'SCOA_V6_2' builds "INSERT INTO
                // [SCOA].dbo.[ActiveSCOAVersion] SELECT * FROM [SCOA].dbo.[SCOA_V6_2]", which runs
                // through sp_executesql. Because the table name stays fixed, other queries can
                // join on ActiveSCOAVersion no matter which version was last switched in.
                return @"-- =============================================
-- Author:		Pat Example
-- Author:		Lordenix B.V.
-- Description:	This Stored procedure will switch the data inside the scoa table (this will allow joining on a variable table...)
-- Call: Exec _as_sp_SetSCOAActiveTable @SwitchToVersion ='SCOA_V6_2'
--Select * from scoa.dbo.ActiveSCOAVersion
-- =============================================

CREATE PROCEDURE [dbo]._as_sp_SetSCOAActiveTable
@SwitchToVersion Varchar(30)
AS
SET NOCOUNT ON
BEGIN


---Check if Exists
IF  EXISTS (SELECT * 
    FROM [SCOA].INFORMATION_SCHEMA.TABLES   
    WHERE TABLE_SCHEMA = N'dbo'  AND TABLE_NAME = N'ActiveSCOAVersion')
BEGIN
	--Check if we are missing column
	IF NOT EXISTS(SELECT *
			  FROM   [SCOA].INFORMATION_SCHEMA.COLUMNS
			  WHERE  TABLE_NAME = N'ActiveSCOAVersion'
					 AND COLUMN_NAME = 'IsVisible') 
	BEGIN
		DROP  table [SCOA].DBO.ActiveSCOAVersion
		--we will create below
	END
END


--Create the table if it does not yet exists
IF NOT EXISTS (SELECT * 
    FROM [SCOA].INFORMATION_SCHEMA.TABLES   
    WHERE TABLE_SCHEMA = N'dbo'  AND TABLE_NAME = N'ActiveSCOAVersion')
BEGIN

CREATE TABLE [SCOA].[dbo].[ActiveSCOAVersion](
	[SCOAId] [uniqueidentifier] NULL,
	[ParentSCOAId] [uniqueidentifier] NULL,
	[DefinitionDescription] [varchar](1988) NULL,
	[SCOAFile] [varchar](14) NULL,
	[SCOAAccount] [varchar](348) NULL,
	[SCOALevel] [smallint] NULL,
	[ExcelRowNumber] [int] NULL,
	[ShortDescription] [varchar](108) NULL,
	[VATStatus] [varchar](35) NULL,
	[BreakDownAllowed] [varchar](10) NULL,
	[Principle] [varchar](212) NULL,
	[ApplicableTo] [varchar](32) NULL,
	[bPostingLevel] [smallint] NULL,
	[PostingLevelDescription] [varchar](20) NULL,
	[AccountNumber] [varchar](38) NULL,
	[AccountNumberPrefix] [varchar](2) NULL,
	[AccountNumber1] [smallint] NULL,
	[AccountNumber2] [smallint] NULL,
	[AccountNumber3] [smallint] NULL,
	[AccountNumber4] [smallint] NULL,
	[AccountNumber5] [smallint] NULL,
	[AccountNumber6] [smallint] NULL,
	[AccountNumber7] [smallint] NULL,
	[AccountNumber8] [smallint] NULL,
	[AccountNumber9] [smallint] NULL,
	[AccountNumber10] [smallint] NULL,
	[AccountNumber11] [smallint] NULL,
	[AccountNumber12] [smallint] NULL,
	[GFSCode] [smallint] NULL,
	[ShortDesc0] [varchar](20) NULL,
	[ShortDesc1] [varchar](59) NULL,
	[ShortDesc2] [varchar](54) NULL,
	[ShortDesc3] [varchar](83) NULL,
	[ShortDesc4] [varchar](70) NULL,
	[ShortDesc5] [varchar](83) NULL,
	[ShortDesc6] [varchar](108) NULL,
	[ShortDesc7] [varchar](106) NULL,
	[ShortDesc8] [varchar](106) NULL,
	[ShortDesc9] [varchar](106) NULL,
	[ShortDesc10] [varchar](60) NULL,
	[ShortDesc11] [varchar](42) NULL,
	[ShortDesc12] [varchar](max) NULL,
	[showInSelection] [bit] NULL,
	[ParentID] [int] NULL,
	[SCOAAccGroup] [varchar](5000) NULL,
	[SortOrder] [int] NULL,
	[ShortCode] [varchar](10) NULL,
	[ID] [int] NOT NULL,
	[SCOAType] [varchar](15) NULL,
	IsVisible bit,
	IsSelected bit,
) 
END

Truncate table [SCOA].dbo.[ActiveSCOAVersion]

--Lets make sure that the table exists
IF (Select COUNT(*) from [SCOA].[dbo].[_as_SCOA_ScoaVersions] where ScoaTableName = @SwitchToVersion) = 1 BEGIN
	
	Print 'Setting the Active SCOA Version to ' +@SwitchToVersion
	DECLARE @SQLString as nvarchar(max)
	SELECT @SQLString = 'INSERT INTO [SCOA].dbo.[ActiveSCOAVersion] SELECT * FROM  [SCOA].dbo.['+ @SwitchToVersion +']'
	--Execute the dynamic query
	EXECUTE sp_executesql @SQLString

END

END";
            }
        }

        #endregion
    }
}
