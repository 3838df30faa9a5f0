/*
 * Holds one database update script whose SQL creates the _as_sp_SetSCOAActiveTable procedure; its
 * run order is 3 and it takes no parameters. When executed later, that procedure rebuilds
 * [SCOA].dbo.ActiveSCOAVersion if needed, empties it, and copies into it every row of the version
 * table whose name is passed in. Queries can then join on one fixed table name whichever version
 * is active.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._09.Scripts
{
    [ExcludeFromCodeCoverage]
    public class CreateSetScoaActiveTableStoredProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {
        /// <summary>
        /// Returns 3, which matches this script's third position in the list built by
        /// UpdateVersionV20009.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// A readable label for the script; the SQL itself lives in UpdateScriptQuery.
        /// </summary>
        public string UpdateScriptName
        {
            get
            {
                return "Create the _as_sp_SetSCOAActiveTable stored procedure";
            }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // CREATE PROCEDURE fails if a procedure with this name already exists. Inside the
                // procedure, an existing ActiveSCOAVersion without an IsVisible column is dropped
                // so that the next block recreates it with the full column list. The TRUNCATE runs
                // on every call, so a name that is not listed exactly once in
                // _as_SCOA_ScoaVersions leaves the table empty. For 'SCOA_V6_2' the dynamic string
                // becomes INSERT INTO [SCOA].dbo.[ActiveSCOAVersion] SELECT * FROM
                // [SCOA].dbo.[SCOA_V6_2]. Because it uses SELECT *, the source table must match
                // this table's columns by count and order.
                return @"-- =============================================
-- Author:		Alex Sample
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

        public Dictionary<string, object> Parameters
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }
    }
}
