/*
 * Returns T-SQL that drops and recreates _as_sp_NTBudgetImporter, which pushes one batch of mapped
 * NT submission rows into the budget tables. The procedure works out a base financial year and
 * three budget types from the batch, deletes the existing budget lines for those years and types,
 * and then walks the batch's rows with a cursor, calling _as_sp_CreateNTBudget for each one to
 * rebuild the lines. It reads the mapped table made by CreateTables and needs
 * _as_sp_CreateNTBudget to exist when it runs.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Lordenix.Helpers.Update.Interfaces;
using Lordenix.Helpers.Update;
using BudgetModule.BLL;

namespace DORDERA.MEF.UpdateScripts.Version_63.Scripts
{
    public class AddPushStoredProc : IUpdateScripts, BudgetModule.MEF.UpdateScripts.IBatchScript
    {
        /// <summary>
        /// Runs first, before the tables and the procedure it calls are created; SQL Server
        /// resolves those names when the importer executes, not when it is created.
        /// </summary>
        public int UpdateScriptRunOrder { get { return 1; } }
        public string UpdateScriptName { get { return "Add NT submission push stored proc"; } }
        public string UpdateScriptQuery
        {

            // @FY starts as the first FinancialYear found for the batch, a calendar year, and
            // becomes the idYear of the period year that starts in it, minus one: if that period
            // year has idYear 8, @FY is 7. Rows whose LineType ends in 1 or 2 then go to @FY+1 and
            // @FY+2.
            get
            {
                // The base line type is the distinct LineType whose last character is neither 1
                // nor 2; as a scalar subquery it must resolve to one value. TABB, ORGB, ADJB and
                // FNB map to the codes DR, OB, AB and FB, with 1 or 2 appended for the outer
                // years, and any other value leaves the types NULL. When the CurrentBudgetYear
                // setting equals @FY, both outer years take the base type as well.
                string Query = @"

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'[_as_sp_NTBudgetImporter]') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_NTBudgetImporter


GO


-- EXEC [_as_sp_NTBudgetImporter]  @BatchID = 0
--SELECT BT.Code,sg.Yearid,Count(*) FROM _as_DORDERA_BudgetLine Bl
--        LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.ID = BL.BudgetYearId
--        LEFT JOIN _as_DORDERA_SdbipGoals  SG on SG.ID = Budy.SdbipGoalsId
--        LEFT JOIN _as_DORDERA_BudgetType BT on BT.ID = Budy.BudgetTypeId
--            where sg.Yearid in (7,8,9)
--        GROUP BY BT.Code,sg.Yearid
--        Order by sg.Yearid,BT.Code
----SELECT * from _etblPeriodYear
----SELECT * from _as_DORDERA_NTSubmissionImportMapped
--SElect * from _as_dordera_BudgetType 
CREATE PROCEDURE [dbo].[_as_sp_NTBudgetImporter] 
 @BatchID integer
AS
BEGIN
SET NOCOUNT ON
Declare @FY as Integer
-- Get the Year
SELECT @FY = (SELECT Top 1 FinancialYear from _as_DORDERA_NTSubmissionImportMapped where BatchId = @BatchID)
SELECT @FY =  (SELECT idYear-1 from  _etblPeriodYear where year(dYearStartDate) = @FY)
--Get Current BudgetYear
Declare @CurrentBY as integer
SELECT @CurrentBY = (SELECT Top 1 value from _as_DORDERA_MunicipalSettings where Name ='CurrentBudgetYear')
DECLARE @BudgetTypeFile varchar(10) 
SELECT @BudgetTypeFile    = 
                            (Select  Distinct LineType from _as_DORDERA_NTSubmissionImportMapped 
                                    where BatchId =  @BatchID
                                    AND 
                                        (
                                            CAST(Right(LineType,1) as varchar(1)) <> '1' 
                                                and 
                                            Cast(Right(LineType,1) as varchar(1) ) <> '2' 
                                        ) 
                            )
Declare @BudgetType  Integer
Select 
        @BudgetType =  (SELECT  
                                CASE WHEN @BudgetTypeFile = 'TABB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'DR')
                                     WHEN @BudgetTypeFile = 'ORGB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'OB')
                                     WHEN @BudgetTypeFile = 'ADJB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'AB')
									WHEN @BudgetTypeFile = 'FNB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'FB')
									 
                                END
                        )
Declare @BudgetTypeYear1  Integer
Select 
        @BudgetTypeYear1 =  (SELECT  
                                CASE WHEN @BudgetTypeFile = 'TABB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'DR1')
                                     WHEN @BudgetTypeFile = 'ORGB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'OB1')
                                     WHEN @BudgetTypeFile = 'ADJB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'AB1')
									 WHEN @BudgetTypeFile = 'FNB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'FB1')
                                END
                        )
Declare @BudgetTypeYear2  Integer
Select 
        @BudgetTypeYear2 =  (SELECT  
                                CASE WHEN @BudgetTypeFile = 'TABB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'DR2')
                                     WHEN @BudgetTypeFile = 'ORGB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'OB2')
                                     WHEN @BudgetTypeFile = 'ADJB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'AB2')
									 WHEN @BudgetTypeFile = 'FNB' Then (SELECT ID from _as_DORDERA_BudgetType where Code = 'FB2')
                                END
                        )
--Check if the year is closed already:
--Override the outer types if the current year  =  File budget year
SELECT @BudgetTypeYear1 = (SELECT  CASE WHEn @CurrentBY = @FY THEN @BudgetType  ELSE  @BudgetTypeYear1 END)
SELECT @BudgetTypeYear2 = (SELECT  CASE WHEn @CurrentBY = @FY THEN @BudgetType  ELSE  @BudgetTypeYear2 END)
-- Clear FY + Outer year 1 + Outer Year 2
--CurrentYear
Delete from _as_DORDERA_BudgetLine where ID IN(
        SELECT BL.ID FROM _as_DORDERA_BudgetLine Bl
        LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.ID = BL.BudgetYearId
        LEFT JOIN _as_DORDERA_SdbipGoals  SG on SG.ID = Budy.SdbipGoalsId
            Where SG.Yearid = @FY
            AND Budy.BudgetTypeID = @BudgetType)
--Outeryear 1
Delete from _as_DORDERA_BudgetLine where ID IN(
        SELECT BL.ID FROM _as_DORDERA_BudgetLine Bl
        LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.ID = BL.BudgetYearId
        LEFT JOIN _as_DORDERA_SdbipGoals  SG on SG.ID = Budy.SdbipGoalsId
            Where SG.Yearid = @FY+1
            AND Budy.BudgetTypeID = @BudgetTypeYear1)
--Outeryear 2
Delete from _as_DORDERA_BudgetLine where ID IN(
        SELECT BL.ID FROM _as_DORDERA_BudgetLine Bl
        LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.ID = BL.BudgetYearId
        LEFT JOIN _as_DORDERA_SdbipGoals  SG on SG.ID = Budy.SdbipGoalsId
            Where SG.Yearid = @FY+2
            AND Budy.BudgetTypeID = @BudgetTypeYear2)
-- Loop through budgets and add on right type
        DECLARE @AccountExtensionID integer
        DECLARE @FinYearID integer
        DECLARE @BTTypeID integer
        DECLARE @BudgetAmount Float
        declare BudgetPushCursor cursor 
         forward_only
         for
            Select 
                AccountExtensionID,
                Case 
                    when CAST(Right(LineType,1) as varchar(1)) = '1'  Then @FY +1
                    when CAST(Right(LineType,1) as varchar(1)) = '2'  Then @FY +2
                    ELSE @FY End,
                Case 
                    when CAST(Right(LineType,1) as varchar(1)) = '1'  Then @BudgetTypeYear1
                    when CAST(Right(LineType,1) as varchar(1)) = '2'  Then @BudgetTypeYear2
                    ELSE @BudgetType End,
                Amount    
            
             from  _as_DORDERA_NTSubmissionImportMapped 
                Where BatchId = @BatchID
            
        open BudgetPushCursor
 
         fetch next from BudgetPushCursor into @AccountExtensionID,@FinYearID,@BTTypeID,@BudgetAmount
                 
         while @@fetch_status = 0 
         begin    
            
            Print '----------'
            Print @AccountExtensionID
            PRINT @FinYearID
            Print @BTTypeID
            Print @BudgetAmount
            EXEC _as_sp_CreateNTBudget 
                     @AccountExtensionID = @AccountExtensionID ,
                     @FinYearID = @FinYearID  ,
                     @BTTypeID = @BTTypeID ,
                     @BudgetAmount = @BudgetAmount
    
        
         fetch next from BudgetPushCursor into @AccountExtensionID,@FinYearID,@BTTypeID,@BudgetAmount
         end 
         close BudgetPushCursor
        DEALLOCATE BudgetPushCursor
END";
                // Only budget lines are deleted, for @FY with the base type and for each outer
                // year with its own type; headers, budget years and goals stay and are reused by
                // _as_sp_CreateNTBudget. The cursor then passes every row of the batch on, so
                // LineType ORGB1, for instance, gives year @FY+1 and type OB1, or OB when the
                // current-year override applies. Rows whose account has no SDBIP are skipped
                // inside the called procedure, and two rows for one account, year and type leave
                // just one amount, because the line is overwritten.
                return Query;
            }
        }

        public Dictionary<string, object> Parameters
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }
        /// <summary>
        /// True, since the text is divided by GO separators.
        /// </summary>
        public bool IsBatchScript { get { return true; } }
    }
}
