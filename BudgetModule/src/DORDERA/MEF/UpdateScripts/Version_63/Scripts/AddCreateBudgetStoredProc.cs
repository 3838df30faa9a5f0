/*
 * Returns T-SQL that drops and recreates the stored procedure _as_sp_CreateNTBudget, which writes
 * one account's yearly budget amount into the budget tables. The procedure finds or creates, in
 * order, the budget header for the account's SDBIP, the SDBIP goal for the year, the budget year
 * for the budget type and the budget line for the account, re-reading each new ID with the same
 * lookup it used first. It then spreads the amount over the twelve month columns of that line. The
 * importer procedure from AddPushStoredProc calls it once per mapped row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Lordenix.Helpers.Update.Interfaces;
using Lordenix.Helpers.Update;
using BudgetModule.BLL;

namespace DORDERA.MEF.UpdateScripts.Version_63.Scripts
{
    public class AddCreateBudgetStoredProc : IUpdateScripts, BudgetModule.MEF.UpdateScripts.IBatchScript
    {
        /// <summary>
        /// The text holds GO separators, and CREATE PROCEDURE must open its own batch in SQL
        /// Server.
        /// </summary>
        public bool IsBatchScript { get { return true; } }
        /// <summary>
        /// Runs third, after the importer procedure and the import tables are created.
        /// </summary>
        public int UpdateScriptRunOrder { get { return 3; } }
        public string UpdateScriptName { get { return "Add create budget stored proc"; } }
        public string UpdateScriptQuery
        {

            get
            {
                // A missing or zero SDBIPID on the account extension makes the procedure print and
                // return before any insert, so that account gets no budget. New rows start with
                // zero totals and goal figures, Status 1, IsActiveBudget 0, NoBudget 1,
                // AmountMatch 3 and an empty AccountName, and the goal's start date is copied from
                // the period year with the given ID.
                string Query = @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'[_as_sp_CreateNTBudget]') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_CreateNTBudget


GO


/****** Object:  StoredProcedure [dbo].[_as_sp_AddBudget]    Script Date: 17/03/2020 10:57:58 ******/
SET ANSI_NULLS ON


GO


SET QUOTED_IDENTIFIER ON


GO


Create PROCEDURE [dbo]._as_sp_CreateNTBudget 
 @AccountExtensionID integer,
 @FinYearID integer,
 @BTTypeID integer,
 @BudgetAmount Float
AS
SET NOCOUNT ON
BEGIN
DECLARE @SDBIPID as Int
DECLARE @BudgetHeader as Int
DECLARE @BudgetYear as int
DECLARE @BudgetLine as int
DECLARE @SDBIPGoal as int
DECLARE @YearID as int
SELECT @Yearid = @FinYearID
DECLARE @BudgetTypeID as int
SELECT @BudgetTypeID = @BTTypeID
Select @SDBIPID =  (SELECT  SDBIPID from _as_DORDERA_AccountExtension where ID = @AccountExtensionID )
IF  COALESCE(@SDBIPID,0) = 0  BEGIN
 Print 'SDBIP not found ' + CONVERT(varchar(12), @SDBIPID)
 Return
END
--Step 1 : Do we have a BudgetHeader
SELECT @BudgetHeader = (SELECT  ID from _as_DORDERA_BudgetHeader where sdbipID  = @SDBIPID)
IF  COALESCE(@BudgetHeader,0) = 0  BEGIN
 Print 'Creating BudgetHeader'  
 INSERT INTO _as_DORDERA_BudgetHeader (CreationDate,LastUpdateDate,SdbipId,TotalBudget) Values (GetDate(),Getdate(),@SDBIPID,0)
 SELECT @BudgetHeader =  (SELECT ID from _as_DORDERA_BudgetHeader where  sdbipID  = @SDBIPID)
END
  
--Step 2 : Do we have the BudgetYears with SDBIP Goals
--We will look at the TxCat to check  whichh year it is.
--IBY1-IBY2-PM
--Select @YearID = Idyear from _etblPeriodYear where Year(dYearStartDate) = 2017
--Select @YearID  = (select
--       Case WHEN @TxCategory = 'IBY2' THEN @YearID +2
--         WHEN @TxCategory = 'IBY1' THEN @YearID +1
--         ELSE @YearID END)
SELECT @SDBIPGoal = (SELECT ID FROM _as_DORDERA_SdbipGoals where YearId = @YearID AND SdbipId = @SDBIPID)
IF  COALESCE(@SDBIPGoal,0) = 0  BEGIN
 Print 'Creating SDBIPGoal'  
 INSERT INTO _as_DORDERA_SdbipGoals (CreationDate,LastUpdateDate,SdbipId,YearID,YearStartDate,Actual,Target,EstimatedCost,ActualCost,Demand,Backlog,Baseline) 
         Values (GetDate(),Getdate(),@SDBIPID,@YearID,(Select dYearStartDate from _etblPeriodYear where Idyear =@YearID),0,0,0,0,0,0,0  )
 SELECT @SDBIPGoal = (SELECT ID from  _as_DORDERA_SdbipGoals where YearId = @YearID AND SdbipId = @SDBIPID)
END
SELECT @BudgetYear = (SELECT ID FROM _as_DORDERA_BudgetYear where BudgetHeaderId = @BudgetHeader and  SdbipGoalsId = @SDBIPGoal AND BudgetTypeId = @BudgetTypeID)
IF  COALESCE(@BudgetYear,0) = 0  BEGIN
 Print 'Creating BudgetYear'  
 INSERT INTO _as_DORDERA_BudgetYear (CreationDate,LastUpdateDate,BudgetHeaderId,SdbipGoalsId,BudgetTypeId,Status,YearId,IsActiveBudget) 
         Values (GetDate(),Getdate(),@BudgetHeader,@SDBIPGoal,@BudgetTypeID,1,@YearID,0)
 SELECT @BudgetYear =(SELECT  ID FROM _as_DORDERA_BudgetYear where BudgetHeaderId = @BudgetHeader and  SdbipGoalsId = @SDBIPGoal AND BudgetTypeId = @BudgetTypeID)
END
--Step 3 : Do we have a BudgetLines for this account
SELECT @BudgetLine = (SELECT ID FROM _as_DORDERA_BudgetLine where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountExtensionID)
IF  COALESCE(@BudgetLine,0) = 0  BEGIN
 Print 'Creating Budgetline' 
  
  INSERT INTO _as_DORDERA_BudgetLine (CreationDate,LastUpdateDate,BudgetYearId,AccountExtensionId,NoBudget,AmountMatch,AccountName)
          Values(GETDATE(),GetDate(),@BudgetYear,@AccountExtensionID,1,3,'')
  SELECT @BudgetLine = (SELECT ID FROM _as_DORDERA_BudgetLine where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountExtensionID)
 END
  UPDATE  B
   SET 
  JanAmount = Round(@BudgetAmount /12,2),
  FebAmount = Round(@BudgetAmount /12,2),
  MarAmount = Round(@BudgetAmount /12,2),
  AprAmount = Round(@BudgetAmount /12,2),
  MayAmount = Round(@BudgetAmount /12,2),
  JunAmount = Round(@BudgetAmount /12,2),
  JulAmount = Round(@BudgetAmount /12,2),
  AugAmount = Round(@BudgetAmount /12,2),
  SepAmount = Round(@BudgetAmount /12,2),
  NovAmount = Round(@BudgetAmount /12,2),
  OctAmount = Round(@BudgetAmount /12,2),
  DecAmount = Round(@BudgetAmount - (Round(@BudgetAmount /12,2)*11),2),
  FullYearAmount = @BudgetAmount
   FROM _as_DORDERA_BudgetLine B where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountExtensionID 
        
END";
                // The final UPDATE replaces the line's amounts rather than adding to them, so
                // calling again for the same account, year and type keeps only the last amount.
                // Eleven months get the amount divided by 12 and rounded to two places, and
                // December takes the remainder: 1000 gives 83.33 for eleven months and 83.37 in
                // December, which sum to 1000.
                return Query;
            }
        }

        /// <summary>
        /// The procedure takes its values when it is executed, so creating it needs no parameters;
        /// each read returns a new empty dictionary.
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }
    }
}
