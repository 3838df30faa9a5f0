/*
 * Holds, as a C# string, the T-SQL that creates a stored procedure copying chart-of-accounts rows
 * from one version number to another. The procedure picks account extension rows present at
 * @FromVersion but absent at @ToVersion, and keeps only those whose six segment GUIDs all have a
 * 'Certain mapping' type of mapping. It copies their segment codes, accounts and extension rows to
 * @ToVersion with Active set to 0. It then fills segment detail from ActiveSCOAVersion and derives
 * an account type and two combination text fields for rows where those are still null.
 */
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule
{
    public partial class StoredProcedures
    {
        /// <summary>
        /// Returns only the script text; nothing here runs it. Both versions arrive as internal int
        /// numbers and are resolved to ScoaTableName values, because SCOAMapping.FromVersion is
        /// compared with the table name, not the number. Each segment GUID column is cut to its
        /// first 36 characters before the cast to UNIQUEIDENTIFIER, which is the length of a GUID
        /// in its hyphenated text form.
        /// </summary>
        private string CreateAutoCertainMapper
        {
            // The first three inserts share the same "to be mapped" subquery: an extension row at
            // @FromVersion whose AccountExtensionId has no row at @ToVersion. The third insert
            // adds @ToVersion rows for those same AccountExtensionId values, so the order matters.
            // If it ran first, the subquery would return nothing, and no segments or accounts
            // would be copied. The mapping joins are LEFT JOINs, but the WHERE tests on S0 to S5
            // MappingType drop any row where a segment found no mapping, since a NULL MappingType
            // matches neither text.
            get
            {
                // Copied rows keep their source codes, descriptions and links. The NOT IN checks
                // on segment Code, Master_Sub_Account and Name skip values already present at
                // @ToVersion. _as_sp_SetSCOAActiveTable runs with the target table name before the
                // segment update, which reads SCOA.dbo.ActiveSCOAVersion matched on ScoaID =
                // NodeGuid. The three later updates touch every version, but only rows whose
                // target column is null. A segment with ShortDesc0 'A', ShortDesc1 'B', ShortDesc2
                // 'C' and an empty ShortDesc3 gives 'C [A:B:C]' and 'B:C'. At version 2 with
                // prefix 'IL' it gives the type name 'C [A - B]'. Versions other than 1 to 3 give
                // a NULL name.
                return
                    @"-- =============================================
-- Author:		Pat Example
-- Author:		Lordenix B.V.
--EXEC _as_sp_AutoCertainMapper @FromVersion = 1 ,@ToVersion =2 
CREATE PROCEDURE [dbo]._as_sp_AutoCertainMapper
@FromVersion int,
@ToVersion int
AS
SET NOCOUNT ON
BEGIN

DECLARE @FromVersionT Varchar(10)
DECLARE @ToVersionT Varchar(10)

--SELECT  @FromVersion =2
--SELECT  @ToVersion =3

SELECT @FromVersionT = ScoaTableName from SCOA.dbo._as_SCOA_ScoaVersions where InternalVersion = @FromVersion
SELECT @ToVersionT = ScoaTableName from SCOA.dbo._as_SCOA_ScoaVersions where InternalVersion = @ToVersion



--Accounts that need to be mapped:
--SELECT * from _as_DORDERA_AccountExtensionAllVersions AEA1
--LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEA2 on AEA1.AccountExtensionId = AEA2.AccountExtensionId  AND AEA2.SCOAVersion = @ToVersion
--WHERE AEA1.SCOAVersion = @FromVersion 
--AND AEA2.ID IS NULL
--Accounts that need to be mapped:
--Start with the all version segments:
INSERT INTO _as_DORDERA_SegmentmodelAllVersions
(      [CreationDate]
      ,[LastUpdateDate]
      ,[Code]
      ,[Description]
      ,[NodeGuid]
      ,[InternalBreakDownNumber]
      ,[BreakDownSegmentParentId]
      ,[BreakDownSegmentParentGuid]
      ,[SCOAVersion]
      ,[Active]  	  
	  )
SELECT
	   GetDate()
      ,GetDate()
      ,[Code]
      ,[Description]
      ,[NodeGuid]
      ,[InternalBreakDownNumber]
      ,[BreakDownSegmentParentId]
      ,[BreakDownSegmentParentGuid]
      ,@ToVersion
      ,0
	FROM(
		SELECT Distinct SegmentToInsert,Sm1.* FROM (
			SELECT 	
				AEV.SegmentModel0Code,
				AEV.SegmentModel1Code,
				AEV.SegmentModel2Code,
				AEV.SegmentModel3Code,
				AEV.SegmentModel4Code,
				AEV.SegmentModel5Code
			from _as_DORDERA_AccountExtensionAllVersions AEV
			LEFT JOIN SCOA.dbo.SCOAMapping S0 on S0.FromVersion = @FromVersionT AND S0.SCOAID_From =CAST(LEFT(AEV.SegmentModel0Guid,36)AS UNIQUEIDENTIFIER)
			LEFT JOIN SCOA.dbo.SCOAMapping S1 on S1.FromVersion = @FromVersionT AND S1.SCOAID_From =CAST(LEFT(AEV.SegmentModel1Guid,36)AS UNIQUEIDENTIFIER)
			LEFT JOIN SCOA.dbo.SCOAMapping S2 on S2.FromVersion = @FromVersionT AND S2.SCOAID_From =CAST(LEFT(AEV.SegmentModel2Guid,36)AS UNIQUEIDENTIFIER)
			LEFT JOIN SCOA.dbo.SCOAMapping S3 on S3.FromVersion = @FromVersionT AND S3.SCOAID_From =CAST(LEFT(AEV.SegmentModel3Guid,36)AS UNIQUEIDENTIFIER)
			LEFT JOIN SCOA.dbo.SCOAMapping S4 on S4.FromVersion = @FromVersionT AND S4.SCOAID_From =CAST(LEFT(AEV.SegmentModel4Guid,36)AS UNIQUEIDENTIFIER)
			LEFT JOIN SCOA.dbo.SCOAMapping S5 on S5.FromVersion = @FromVersionT AND S5.SCOAID_From =CAST(LEFT(AEV.SegmentModel5Guid,36)AS UNIQUEIDENTIFIER)

			--To be mapped:
			WHERE ID in (
				SELECT AEA1.ID from _as_DORDERA_AccountExtensionAllVersions AEA1
				LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEA2 on AEA1.AccountExtensionId = AEA2.AccountExtensionId  AND AEA2.SCOAVersion = @ToVersion
				WHERE AEA1.SCOAVersion = @FromVersion 
				AND AEA2.ID IS NULL)
			AND (S0.MappingType = 'Certain mapping' or S0.MappingType = 'Certain mapping (breakdown).' )
			AND (S1.MappingType = 'Certain mapping' or S1.MappingType = 'Certain mapping (breakdown).' )
			AND (S2.MappingType = 'Certain mapping' or S2.MappingType = 'Certain mapping (breakdown).' )
			AND (S3.MappingType = 'Certain mapping' or S3.MappingType = 'Certain mapping (breakdown).' )
			AND (S4.MappingType = 'Certain mapping' or S4.MappingType = 'Certain mapping (breakdown).' )
			AND (S5.MappingType = 'Certain mapping' or S5.MappingType = 'Certain mapping (breakdown).' ) ) Segments
 
		 UNPIVOT
				   (SegmentToInsert FOR Segmentcodes IN 
					  (SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code,SegmentModel5Code)
				)AS unpvt 
				LEFT JOIN _as_DORDERA_SegmentmodelAllVersions Sm1 on Sm1.Code = SegmentToInsert AND scoaversion = @FromVersion
				Where SegmentToInsert NOT IN (SELECT Code from  _as_DORDERA_SegmentmodelAllVersions where scoaversion = @ToVersion)) S

--Accounts all versions:

INSERT INTO _as_DORDERA_AccountsAllVersions 
(      [CreationDate]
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
	   GetDate()
      ,GetDate()
      ,A.[AccountLink]
      ,A.[Master_Sub_Account]
      ,A.[Description]
      ,A.[cGLSegment0Code]
      ,A.[cGLSegment1Code]
      ,A.[cGLSegment2Code]
      ,A.[cGLSegment3Code]
      ,A.[cGLSegment4Code]
      ,A.[cGLSegment5Code]
      ,A.[cGLSegment6Code]
      ,A.[cGLSegment7Code]
      ,A.[cGLSegment8Code]
      ,A.[cGLSegment9Code]
      ,@ToVersion
      ,0	  
from _as_DORDERA_AccountExtensionAllVersions AEV
LEFT JOIN SCOA.dbo.SCOAMapping S0 on S0.FromVersion = @FromVersionT AND S0.SCOAID_From =CAST(LEFT(AEV.SegmentModel0Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S1 on S1.FromVersion = @FromVersionT AND S1.SCOAID_From =CAST(LEFT(AEV.SegmentModel1Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S2 on S2.FromVersion = @FromVersionT AND S2.SCOAID_From =CAST(LEFT(AEV.SegmentModel2Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S3 on S3.FromVersion = @FromVersionT AND S3.SCOAID_From =CAST(LEFT(AEV.SegmentModel3Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S4 on S4.FromVersion = @FromVersionT AND S4.SCOAID_From =CAST(LEFT(AEV.SegmentModel4Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S5 on S5.FromVersion = @FromVersionT AND S5.SCOAID_From =CAST(LEFT(AEV.SegmentModel5Guid,36)AS UNIQUEIDENTIFIER)
--Get the AllversionAccounts:
LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = Aev.AccountExtensionId
LEFT JOIN _as_DORDERA_AccountsAllVersions A on A.AccountLink = AE.AccountId AND A.SCOAVersion = @FromVersion

--To be mapped:
WHERE AEV.ID in (
	SELECT AEA1.ID from _as_DORDERA_AccountExtensionAllVersions AEA1
	LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEA2 on AEA1.AccountExtensionId = AEA2.AccountExtensionId  AND AEA2.SCOAVersion = @ToVersion
	WHERE AEA1.SCOAVersion = @FromVersion 
	AND AEA2.ID IS NULL)
			AND (S0.MappingType = 'Certain mapping' or S0.MappingType = 'Certain mapping (breakdown).' )
			AND (S1.MappingType = 'Certain mapping' or S1.MappingType = 'Certain mapping (breakdown).' )
			AND (S2.MappingType = 'Certain mapping' or S2.MappingType = 'Certain mapping (breakdown).' )
			AND (S3.MappingType = 'Certain mapping' or S3.MappingType = 'Certain mapping (breakdown).' )
			AND (S4.MappingType = 'Certain mapping' or S4.MappingType = 'Certain mapping (breakdown).' )
			AND (S5.MappingType = 'Certain mapping' or S5.MappingType = 'Certain mapping (breakdown).' )
--Safety:
AND A.Master_sub_account Not in (SELECT Master_sub_account FROM _as_DORDERA_AccountsAllVersions where SCOAVersion = @ToVersion)



--Insert into ExtensionAllVersion:

INSERT INTO _as_DORDERA_AccountExtensionAllVersions 
(      [CreationDate]
      ,[LastUpdateDate]
      ,[AccountExtensionId]
      ,[Name]
      ,[Description]
      ,[SegmentModel0Code]
      ,[SegmentModel0Guid]
      ,[SegmentModel1Code]
      ,[SegmentModel1Guid]
      ,[SegmentModel2Code]
      ,[SegmentModel2Guid]
      ,[SegmentModel3Code]
      ,[SegmentModel3Guid]
      ,[SegmentModel4Code]
      ,[SegmentModel4Guid]
      ,[SegmentModel5Code]
      ,[SegmentModel5Guid]
      ,[SegmentModel6Code]
      ,[SegmentModel7Code]
      ,[SegmentModel8Code]
      ,[SegmentModel9Code]
      ,[SCOAVersion]
      ,[Active])
SELECT 	
	   GetDate()
      ,GetDate()
      ,[AccountExtensionId]
      ,[Name]
      ,[Description]
      ,[SegmentModel0Code]
      ,[SegmentModel0Guid]
      ,[SegmentModel1Code]
      ,[SegmentModel1Guid]
      ,[SegmentModel2Code]
      ,[SegmentModel2Guid]
      ,[SegmentModel3Code]
      ,[SegmentModel3Guid]
      ,[SegmentModel4Code]
      ,[SegmentModel4Guid]
      ,[SegmentModel5Code]
      ,[SegmentModel5Guid]
      ,[SegmentModel6Code]
      ,[SegmentModel7Code]
      ,[SegmentModel8Code]
      ,[SegmentModel9Code]
      ,@ToVersion
      ,0
from _as_DORDERA_AccountExtensionAllVersions AEV
LEFT JOIN SCOA.dbo.SCOAMapping S0 on S0.FromVersion = @FromVersionT AND S0.SCOAID_From =CAST(LEFT(AEV.SegmentModel0Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S1 on S1.FromVersion = @FromVersionT AND S1.SCOAID_From =CAST(LEFT(AEV.SegmentModel1Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S2 on S2.FromVersion = @FromVersionT AND S2.SCOAID_From =CAST(LEFT(AEV.SegmentModel2Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S3 on S3.FromVersion = @FromVersionT AND S3.SCOAID_From =CAST(LEFT(AEV.SegmentModel3Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S4 on S4.FromVersion = @FromVersionT AND S4.SCOAID_From =CAST(LEFT(AEV.SegmentModel4Guid,36)AS UNIQUEIDENTIFIER)
LEFT JOIN SCOA.dbo.SCOAMapping S5 on S5.FromVersion = @FromVersionT AND S5.SCOAID_From =CAST(LEFT(AEV.SegmentModel5Guid,36)AS UNIQUEIDENTIFIER)
--Get the AllversionAccounts:
--LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = Aev.AccountExtensionId
--LEFT JOIN _as_DORDERA_AccountsAllVersions A on A.AccountLink = AE.AccountId AND A.SCOAVersion = @FromVersion

--To be mapped:
WHERE AEV.ID in (
	SELECT AEA1.ID from _as_DORDERA_AccountExtensionAllVersions AEA1
	LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEA2 on AEA1.AccountExtensionId = AEA2.AccountExtensionId  AND AEA2.SCOAVersion = @ToVersion
	WHERE AEA1.SCOAVersion = @FromVersion 
	AND AEA2.ID IS NULL)
			AND (S0.MappingType = 'Certain mapping' or S0.MappingType = 'Certain mapping (breakdown).' )
			AND (S1.MappingType = 'Certain mapping' or S1.MappingType = 'Certain mapping (breakdown).' )
			AND (S2.MappingType = 'Certain mapping' or S2.MappingType = 'Certain mapping (breakdown).' )
			AND (S3.MappingType = 'Certain mapping' or S3.MappingType = 'Certain mapping (breakdown).' )
			AND (S4.MappingType = 'Certain mapping' or S4.MappingType = 'Certain mapping (breakdown).' )
			AND (S5.MappingType = 'Certain mapping' or S5.MappingType = 'Certain mapping (breakdown).' )
--Safety:
AND AEV.name Not in (SELECT Name FROM _as_DORDERA_AccountExtensionAllVersions where SCOAVersion = @ToVersion)

EXEC _as_sp_SetSCOAActiveTable  @ToVersionT -- SCOA_V6_2'

--Update some segment fields: 
UPDATE S
	SET
	   S.[BreakDownSegmentParentId]     = A.ParentID
	  , S.[BreakDownSegmentParentGuid]   = A.ParentSCOAId
	  , S.Scoafile                       = A.Scoafile
	  , S.AccountNumber                  = A.AccountNumber
	  , S.AccountNumberPrefix            = A.AccountNumberPrefix
	  , S.ShortCode                      = A.ShortCode
	  , S.SCOAAccount                    = A.SCOAAccount
	  , S.ShortDesc0                     = A.ShortDesc0
	  , S.ShortDesc1                     = A.ShortDesc1
	  , S.ShortDesc2                     = A.ShortDesc2
	  , S.ShortDesc3                     = A.ShortDesc3
	  , S.ShortDesc4                     = A.ShortDesc4
	  , S.ShortDescription               = A.ShortDescription
	  FROM _as_DORDERA_SegmentmodelAllVersions S
	  INNER JOIN SCOA.[dbo].[ActiveSCOAVersion] A on A.ScoaID = S.NodeGuid
		where scoaversion = @ToVersion




UPDATE AE
		SET AE.AccountType = ATGL.idGLAccountType
FROM _as_DORDERA_AccountExtensionAllVersions AE
LEFT JOIN _as_DORDERA_SegmentModelAllVersions ITSMAV on ITSMAV.Code = AE.SegmentModel1Code AND ITSMAV.SCOAVersion = AE.SCOAVersion
LEFT JOIN _as_DORDERA_FullAccountType AT  ON AT.FullATName =
								CASE WHEN AE.SCOAVersion = 1 THEN
									CASE WHEN ITSMAV.SCOAFile = 'ITEM AL' THEN
										CASE WHEN ITSMAV.ShortDesc2<> '' THEN
												ITSMAV.ShortDesc2 +' ['+ITSMAV.ShortDesc0+' - '+ITSMAV.ShortDesc1+ ']'
											 ELSE
												''
											END
										WHEN  (ITSMAV.ShortDesc1 = 'Non-exchange Revenue' or ITSMAV.ShortDesc1 = 'Exchange Revenue') THEN
											CASE WHEN ITSMAV.ShortDesc2<> '' THEN
												ITSMAV.ShortDesc2 +' ['+ITSMAV.ShortDesc0+' - '+ITSMAV.ShortDesc1+ ']'
											 ELSE
												''
											END
										ELSE
										ITSMAV.ShortDesc1 +' ['+ITSMAV.ShortDesc0+']'
									END
								WHEN AE.SCOAVersion = 2 THEN --SISCOA VERSION 2
											CASE WHEN ITSMAV.AccountNumberPrefix in ('IL','IA') THEN
												CASE WHEN ITSMAV.ShortDesc2<> '' THEN
														ITSMAV.ShortDesc2 +' ['+ITSMAV.ShortDesc0+' - '+ITSMAV.ShortDesc1+ ']'
													 ELSE
														''
													END
												WHEN  (ITSMAV.ShortDesc1 = 'Non-exchange Revenue' or ITSMAV.ShortDesc1 = 'Exchange Revenue') THEN
													CASE WHEN ITSMAV.ShortDesc2<> '' THEN
														ITSMAV.ShortDesc2 +' ['+ITSMAV.ShortDesc0+' - '+ITSMAV.ShortDesc1+ ']'
													 ELSE
														''
													END
												ELSE
													ITSMAV.ShortDesc1 +' ['+ITSMAV.ShortDesc0+']'
												END
								WHEN AE.SCOAVersion = 3 THEN --SISCOA VERSION 2
											CASE WHEN ITSMAV.AccountNumberPrefix in ('IL','IA') THEN
												CASE WHEN ITSMAV.ShortDesc2<> '' THEN
														ITSMAV.ShortDesc2 +' ['+ITSMAV.ShortDesc0+' - '+ITSMAV.ShortDesc1+ ']'
													 ELSE
														''
													END
												WHEN  (ITSMAV.ShortDesc1 = 'Non-exchange Revenue' or ITSMAV.ShortDesc1 = 'Exchange Revenue') THEN
													CASE WHEN ITSMAV.ShortDesc2<> '' THEN
														ITSMAV.ShortDesc2 +' ['+ITSMAV.ShortDesc0+' - '+ITSMAV.ShortDesc1+ ']'
													 ELSE
														''
													END
												ELSE
													ITSMAV.ShortDesc1 +' ['+ITSMAV.ShortDesc0+']'
												END
										END
			LEFT JOIN _etblGLAccountTypes ATGL on ATGl.idGLAccountType = AT.ID
			WHERE AE.AccountType is null	-- only the accounts that are just mapped



UPDATE AE
				SET AE.ucBSACOSAItemCombi = CASE WHEN ShortDesc3 = '' or ShortDesc3 is null
						  THEN
							   CASE WHEN ShortDesc2 = '' or ShortDesc2 is null THEN
									ShortDesc1 +' ['+ShortDesc0+']'
										ELSE
									ShortDesc2+' ['+ShortDesc0+':'+ShortDesc1+':'+ShortDesc2+']' 
							   END
						  ELSE
								ShortDesc3+' ['+ShortDesc0+':'+ShortDesc1+':'+ShortDesc2+':'+ShortDesc3+']'
						  END
			FROM _as_DORDERA_accountExtensionAllversions AE
			LEFT JOIN _as_DORDERA_SegmentModelAllVersions ITSMAV on ITSMAV.Code = AE.SegmentModel1Code AND ITSMAV.SCOAVersion = AE.SCOAVersion
			WHERE ucBSACOSAItemCombi is null

UPDATE AE
				SET AE.ucOSAFunctionCombi = CASE WHEN ShortDesc3 = '' or ShortDesc3 IS NULL THEN
									ShortDesc1+':'+ShortDesc2
							ELSE
								ShortDesc1+':'+ShortDesc2+':'+ShortDesc3
						END
			FROM _as_DORDERA_accountExtensionAllversions AE
			LEFT JOIN _as_DORDERA_SegmentModelAllVersions ITSMAV on ITSMAV.Code = AE.SegmentModel3Code AND ITSMAV.SCOAVersion = AE.SCOAVersion
				WHERE ucOSAFunctionCombi is null


END";
            }
        }
    }
}
