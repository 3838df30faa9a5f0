/*
 * Loads a further SCOA chart into _etblGLmSCOAAccounts and then relinks GL segments to its
 * accounts. The query counts the table's rows once. If there are exactly 84372 rows, it copies
 * SCOA_V6_2 tagged as version 2. If there are exactly 197228 rows, it copies SCOA_V6_3 tagged as
 * version 3. Any other count inserts nothing. Whatever the count, it ends by setting
 * imSCOAAccountID on the segments that have a matching account row. It depends on the imSCOAVerID
 * column added by UpdateEtblGlmScoaAccountTable.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._9.Scripts
{
    /// <summary>
    /// Each inserted row keeps SCOAId, ParentSCOAId, GFSCode and the VAT, breakdown, principle,
    /// applicability and posting-level columns as they are, but replaces nulls elsewhere.
    /// Descriptive text columns get placeholder text such as 'No Definition', AccountNumber and
    /// AccountNumberPrefix get an empty string, and SCOALevel, ExcelRowNumber and AccountNumber1 to
    /// AccountNumber12 get 0. MSCOACheck and NextSubAccountNumber start at 0,
    /// _etblGLmSCOAAccounts_iModifiedAgentID is 2, and the other audit columns are NULL. For
    /// example, a source row with a null SCOALevel and a null AccountNumber5 arrives with 0 in
    /// both.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateEtblGlmScoaAccountsVersion3 : IUpdateScripts
    {
        /// <summary>
        /// Run order 2 comes after the 1 of UpdateEtblGlmScoaAccountTable, which adds the
        /// imSCOAVerID column that this query inserts into and filters on. Against a table without
        /// that column the insert would fail.
        /// </summary>
        public int UpdateScriptRunOrder => 2;

        public string UpdateScriptName => $"Update the _etblGLmSCOAAccounts table to SCOA version 3";

        public string UpdateScriptQuery => @"
DECLARE @Count INT = (SELECT COUNT(*) FROM _etblGLmSCOAAccounts)

--IF COL_LENGTH('_etblGLmSCOAAccounts', 'imSCOAVerID') IS NULL
--BEGIN
--    Alter table _etblGLmSCOAAccounts add imSCOAVerID int

--          EXEC ('update _etblGLmSCOAAccounts set imSCOAVerID = 1 where NextSubAccountNumber =1;
--          update _etblGLmSCOAAccounts set imSCOAVerID = 2 where NextSubAccountNumber =2;
--          update _etblGLmSCOAAccounts set imSCOAVerID = 3 where NextSubAccountNumber =3;')
--END




IF (@Count = 84372)
BEGIN
    SET ANSI_WARNINGS OFF
    insert into _etblGLmSCOAAccounts
    (  [SCOAId]                                        
      ,[ParentSCOAId]                                
      ,[DefinitionDescription]                        
      ,[SCOAFile]                                    
      ,[SCOAAccount]                                
      ,[SCOALevel]                                    
      ,[ExcelRowNumber]                                
      ,[ShortDescription]                            
      ,[VATStatus]                                    
      ,[BreakDownAllowed]                            
      ,[Principle]                                    
      ,[ApplicableTo]                                
      ,[bPostingLevel]                                
      ,[PostingLevelDescription]                    
      ,[AccountNumber]                                
      ,[AccountNumberPrefix]                        
      ,[AccountNumber1]                                
      ,[AccountNumber2]                                
      ,[AccountNumber3]                                
      ,[AccountNumber4]                                
      ,[AccountNumber5]                                
      ,[AccountNumber6]                                
      ,[AccountNumber7]                                
      ,[AccountNumber8]                                
      ,[AccountNumber9]                                
      ,[AccountNumber10]                            
      ,[AccountNumber11]                            
      ,[AccountNumber12]                            
      ,[GFSCode]                                    
      ,[MSCOACheck]                                    
      ,[NextSubAccountNumber]                        
      ,[_etblGLmSCOAAccounts_iBranchID]                
      ,[_etblGLmSCOAAccounts_dCreatedDate]            
      ,[_etblGLmSCOAAccounts_dModifiedDate]            
      ,[_etblGLmSCOAAccounts_iCreatedBranchID]        
      ,[_etblGLmSCOAAccounts_iModifiedBranchID]        
      ,[_etblGLmSCOAAccounts_iCreatedAgentID]        
      ,[_etblGLmSCOAAccounts_iModifiedAgentID]        
      ,[_etblGLmSCOAAccounts_iChangeSetID]            
      ,[_etblGLmSCOAAccounts_Checksum]                
      ,[imSCOAVerID])

    SELECT [SCOAId]
          ,[ParentSCOAId]
          ,Case when [SCOA].[dbo].[SCOA_V6_2].[DefinitionDescription] is null then 'No Definition' else [DefinitionDescription] end
          ,Case when [SCOA].[dbo].[SCOA_V6_2].[SCOAFile] is null then 'No SCOA File' else [SCOAFile] end
          ,Case when [SCOA].[dbo].[SCOA_V6_2].[SCOAAccount] is null then 'No SCOA Account' else [SCOAAccount] end
          ,Case when [SCOA].[dbo].[SCOA_V6_2].[SCOALevel] is null then 0 else [SCOALevel] end
          ,Case when [SCOA].[dbo].[SCOA_V6_2].[ExcelRowNumber] is null then 0 else [ExcelRowNumber] end
          ,Case when [SCOA].[dbo].[SCOA_V6_2].[ShortDescription] is null then 'No Short Description' else [ShortDescription] end
          ,[VATStatus]
          ,[BreakDownAllowed]
          ,[Principle]
          ,[ApplicableTo]
          ,[bPostingLevel]
          ,[PostingLevelDescription]
          ,case when [AccountNumber] is null then '' else [AccountNumber]  end
          ,case when [AccountNumberPrefix] is null then '' else [AccountNumberPrefix] end
          ,case when [AccountNumber1] is null then 0 else [AccountNumber1] end
          ,case when [AccountNumber2] is null then 0 else [AccountNumber2] end
          ,case when [AccountNumber3] is null then 0 else [AccountNumber3] end
          ,case when [AccountNumber4] is null then 0 else [AccountNumber4] end
          ,case when [AccountNumber5] is null then 0 else [AccountNumber5] end
          ,case when [AccountNumber6] is null then 0 else [AccountNumber6] end
          ,case when [AccountNumber7] is null then 0 else [AccountNumber7] end
          ,case when [AccountNumber8] is null then 0 else [AccountNumber8] end
          ,case when [AccountNumber9] is null then 0 else [AccountNumber9] end
          ,case when [AccountNumber10] is null then 0 else [AccountNumber10] end
          ,case when [AccountNumber11] is null then 0 else [AccountNumber11] end
          ,case when [AccountNumber12] is null then 0 else [AccountNumber12] end
          ,[GFSCode]
          ,0 as [MSCOACheck]
          ,0 as [NextSubAccountNumber]
          ,NULL as [_etblGLmSCOAAccounts_iBranchID]
          ,NULL as [_etblGLmSCOAAccounts_dCreatedDate]
          ,NULL as [_etblGLmSCOAAccounts_dModifiedDate]
          ,NULL as [_etblGLmSCOAAccounts_iCreatedBranchID]
          ,NULL as [_etblGLmSCOAAccounts_iModifiedBranchID]
          ,NULL as [_etblGLmSCOAAccounts_iCreatedAgentID]
          ,2 as [_etblGLmSCOAAccounts_iModifiedAgentID]
          ,NULL as [_etblGLmSCOAAccounts_iChangeSetID]
          ,NULL as [_etblGLmSCOAAccounts_Checksum]
          ,2 as imSCOAVerID
      FROM [SCOA].[dbo].[SCOA_V6_2]
      update _etblGLmSCOAAccounts set NextSubAccountNumber = 2 where imSCOAVerID =2
    
END


IF (@Count = 197228)
BEGIN
    SET ANSI_WARNINGS OFF
    insert into _etblGLmSCOAAccounts
    (  [SCOAId]                                        
      ,[ParentSCOAId]                                
      ,[DefinitionDescription]                        
      ,[SCOAFile]                                    
      ,[SCOAAccount]                                
      ,[SCOALevel]                                    
      ,[ExcelRowNumber]                                
      ,[ShortDescription]                            
      ,[VATStatus]                                    
      ,[BreakDownAllowed]                            
      ,[Principle]                                    
      ,[ApplicableTo]                                
      ,[bPostingLevel]                                
      ,[PostingLevelDescription]                    
      ,[AccountNumber]                                
      ,[AccountNumberPrefix]                        
      ,[AccountNumber1]                                
      ,[AccountNumber2]                                
      ,[AccountNumber3]                                
      ,[AccountNumber4]                                
      ,[AccountNumber5]                                
      ,[AccountNumber6]                                
      ,[AccountNumber7]                                
      ,[AccountNumber8]                                
      ,[AccountNumber9]                                
      ,[AccountNumber10]                            
      ,[AccountNumber11]                            
      ,[AccountNumber12]                            
      ,[GFSCode]                                    
      ,[MSCOACheck]                                    
      ,[NextSubAccountNumber]                        
      ,[_etblGLmSCOAAccounts_iBranchID]                
      ,[_etblGLmSCOAAccounts_dCreatedDate]            
      ,[_etblGLmSCOAAccounts_dModifiedDate]            
      ,[_etblGLmSCOAAccounts_iCreatedBranchID]        
      ,[_etblGLmSCOAAccounts_iModifiedBranchID]        
      ,[_etblGLmSCOAAccounts_iCreatedAgentID]        
      ,[_etblGLmSCOAAccounts_iModifiedAgentID]        
      ,[_etblGLmSCOAAccounts_iChangeSetID]            
      ,[_etblGLmSCOAAccounts_Checksum]                
      ,[imSCOAVerID])

    SELECT [SCOAId]
          ,[ParentSCOAId]
          ,Case when [SCOA].[dbo].[SCOA_V6_3].[DefinitionDescription] is null then 'No Definition' else [DefinitionDescription] end
          ,Case when [SCOA].[dbo].[SCOA_V6_3].[SCOAFile] is null then 'No SCOA File' else [SCOAFile] end
          ,Case when [SCOA].[dbo].[SCOA_V6_3].[SCOAAccount] is null then 'No SCOA Account' else [SCOAAccount] end
          ,Case when [SCOA].[dbo].[SCOA_V6_3].[SCOALevel] is null then 0 else [SCOALevel] end
          ,Case when [SCOA].[dbo].[SCOA_V6_3].[ExcelRowNumber] is null then 0 else [ExcelRowNumber] end
          ,Case when [SCOA].[dbo].[SCOA_V6_3].[ShortDescription] is null then 'No Short Description' else [ShortDescription] end
          ,[VATStatus]
          ,[BreakDownAllowed]
          ,[Principle]
          ,[ApplicableTo]
          ,[bPostingLevel]
          ,[PostingLevelDescription]
          ,case when [AccountNumber] is null then '' else [AccountNumber]  end
          ,case when [AccountNumberPrefix] is null then '' else [AccountNumberPrefix] end
          ,case when [AccountNumber1] is null then 0 else [AccountNumber1] end
          ,case when [AccountNumber2] is null then 0 else [AccountNumber2] end
          ,case when [AccountNumber3] is null then 0 else [AccountNumber3] end
          ,case when [AccountNumber4] is null then 0 else [AccountNumber4] end
          ,case when [AccountNumber5] is null then 0 else [AccountNumber5] end
          ,case when [AccountNumber6] is null then 0 else [AccountNumber6] end
          ,case when [AccountNumber7] is null then 0 else [AccountNumber7] end
          ,case when [AccountNumber8] is null then 0 else [AccountNumber8] end
          ,case when [AccountNumber9] is null then 0 else [AccountNumber9] end
          ,case when [AccountNumber10] is null then 0 else [AccountNumber10] end
          ,case when [AccountNumber11] is null then 0 else [AccountNumber11] end
          ,case when [AccountNumber12] is null then 0 else [AccountNumber12] end
          ,[GFSCode]
          ,0 as [MSCOACheck]
          ,0 as [NextSubAccountNumber]
          ,NULL as [_etblGLmSCOAAccounts_iBranchID]
          ,NULL as [_etblGLmSCOAAccounts_dCreatedDate]
          ,NULL as [_etblGLmSCOAAccounts_dModifiedDate]
          ,NULL as [_etblGLmSCOAAccounts_iCreatedBranchID]
          ,NULL as [_etblGLmSCOAAccounts_iModifiedBranchID]
          ,NULL as [_etblGLmSCOAAccounts_iCreatedAgentID]
          ,2 as [_etblGLmSCOAAccounts_iModifiedAgentID]
          ,NULL as [_etblGLmSCOAAccounts_iChangeSetID]
          ,NULL as [_etblGLmSCOAAccounts_Checksum]
          ,3 as imSCOAVerID
      FROM [SCOA].[dbo].[SCOA_V6_3]

      update _etblGLmSCOAAccounts set NextSubAccountNumber = 3 where imSCOAVerID =3

    
END


UPDATE S SET S.imSCOAAccountID = A.idGLmSCOAAccount from  _etblGLSegment S
    LEFT JOIN _as_DORDERA_SegmentModel SM on s.idSegment = SM.SegmentId AND S.uiSCOAVersion =SM.SCOAVersion
    LEFT JOIN    _etblGLmSCOAAccounts A on A.SCOAId = SM.NodeGuid AND    A.NextSubAccountNumber = SM.SCOAVersion
    WHERE S.iSegmentNo <> 6 AND A.idGLmSCOAAccount IS NOT NULL
";

        /// <summary>
        /// The query's closing UPDATE runs on every execution. It joins each segment to
        /// _as_DORDERA_SegmentModel on segment id and SCOA version, then to the account whose
        /// SCOAId equals the model's NodeGuid and whose NextSubAccountNumber equals that version.
        /// It sets imSCOAAccountID only where such an account exists and iSegmentNo is not 6, and
        /// leaves every other segment as it was. For example, a segment on SCOA version 3 whose
        /// model NodeGuid is X gets the id of the account row with SCOAId X and
        /// NextSubAccountNumber 3. Parameters is empty because the query declares its only variable
        /// itself.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object> { };
    }
}
