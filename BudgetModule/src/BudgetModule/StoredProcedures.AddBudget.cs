/*
 * Holds, as a constant string, the T-SQL script that creates the _as_sp_AddBudget procedure, which
 * records a budget amount for one account. The procedure resolves the account and its SDBIP id,
 * then finds or creates the budget header, the SDBIP goal for the year, the budget year for the
 * budget type, and the budget line for the account. Finally it writes the amount onto that line,
 * either spread over twelve months or into one month. The C# side only returns the text and does
 * not run it.
 */
namespace BudgetModule
{
    public partial class StoredProcedures
    {
        /// <summary>
        /// Read-only property with no backing field, so each read returns the same verbatim script;
        /// running it against a database where the procedure already exists makes CREATE PROCEDURE
        /// fail.
        /// </summary>
        private string CreateAddBudgetStoredProcedure
        {
            // Account lookup in the script: a non-null @MasterSybAccount is matched by name and
            // @Accountlinkold is ignored; a null name takes @Accountlinkold as the id and reads
            // the name back from that row. A null or zero account id or SDBIP id prints a message
            // and returns before any insert. Each find-or-create step inserts and then selects the
            // row again by the same keys to get its id. The budget year is @Year minus one from
            // dYearStartDate, so @Year 2018 picks the period year starting in 2017.
            get
            {
                // Category codes pick the budget type code: ITY1/ITY2/TABB give DR, IBY1/IBY2/ORGB
                // give OB, ADJ1/ADJ2/ADJ give AB, FNB1/FNB2/FNB give FB, and anything else uses
                // type id 1. For these twelve codes the amount is split evenly, and December takes
                // the rounding remainder: 1000 gives 83.33 for eleven months and 1000 - 916.63 =
                // 83.37 for December. Any other code sets one month from its last two characters,
                // with 01 as July through 12 as June, and FullYearAmount is then summed from the
                // twelve month columns.
                return @"-- =============================================
-- Author:		Pat Example
-- Author:		Lordenix B.V.
-- Description:	This Stored procedure will Add the budgets for Galdelor
-- Call: Exec _as_sp_AddBudgetsGaldelor @MasterSybAccount ='' ,@TxCategory ='',@Amount=''
-- =============================================

CREATE PROCEDURE [dbo]._as_sp_AddBudget 
@MasterSybAccount as Varchar(max),
@Accountlinkold as int,
@TxCategory as Varchar(20),
@Year as Int,
@Amount as float
AS
SET NOCOUNT ON
BEGIN

DECLARE @AccountLink as int
DECLARE @SDBIPID as Int
DECLARE @BudgetHeader as Int
DECLARE @BudgetYear as int
DECLARE @BudgetLine as int
DECLARE @SDBIPGoal as int
DECLARE @YearID as int


--Checks:
IF @MasterSybAccount is not null begin
	Select @AccountLink = ID from _as_DORDERA_AccountExtension where name = @MasterSybAccount
END
else
	BEGIN
		Select @AccountLink =  @Accountlinkold
		Select @MasterSybAccount = (select name from _as_DORDERA_AccountExtension where ID = @AccountLink)
	END

Select @SDBIPID = SDBIPID from _as_DORDERA_AccountExtension where name = @MasterSybAccount 

IF  COALESCE(@AccountLink,0) = 0  BEGIN
	Print 'Account not found ' +@MasterSybAccount
	Return
END

IF  COALESCE(@SDBIPID,0) = 0  BEGIN
	Print 'SDBIP not found ' +CONVERT(varchar(20),@SDBIPID)
	Return
END
--Step 1 : Do we have a BudgetHeader
SELECT @BudgetHeader = ID from _as_DORDERA_BudgetHeader where  sdbipID  = @SDBIPID

IF  COALESCE(@BudgetHeader,0) = 0  BEGIN
	Print 'Creating BudgetHeader'		
	INSERT INTO _as_DORDERA_BudgetHeader (CreationDate,LastUpdateDate,SdbipId,TotalBudget) Values (GetDate(),Getdate(),@SDBIPID,0)
	SELECT @BudgetHeader = ID from _as_DORDERA_BudgetHeader where  sdbipID  = @SDBIPID
END
		

	
--Step 2 : Do we have the BudgetYears with SDBIP Goals
--We will look at the TxCat to check  whichh year it is.
--IBY1-IBY2-PM
--Select @YearID = Idyear from _etblPeriodYear where Year(dYearStartDate) = 2017

--Select @YearID  = (select
--						 Case WHEN @TxCategory = 'IBY2' THEN @YearID +2
--							  WHEN @TxCategory = 'IBY1' THEN @YearID +1
--							  ELSE @YearID END)

DECLARE @BudgetType as Int 
Select @BudgetType =
			(Select Case when @TxCategory in ('ITY1','ITY2','TABB' ) THEN (Select id from _as_DORDERA_BudgetType where Code = 'DR')
				 when @TxCategory in	     ('IBY1','IBY2','ORGB' ) THEN (Select id from _as_DORDERA_BudgetType where Code = 'OB')
				 When @TxCategory in         ('ADJ1','ADJ2','ADJ' ) THEN (Select id from _as_DORDERA_BudgetType where Code = 'AB')
				 When @TxCategory in         ('FNB1','FNB2','FNB' ) THEN (Select id from _as_DORDERA_BudgetType where Code = 'FB')
				 Else 1
				 END)

Select @YearID  = (Select idYear from _etblPeriodYear where (year(dYearStartDate) +1) = @Year)


SELECT @SDBIPGoal = ID FROM _as_DORDERA_SdbipGoals where YearId = @YearID AND SdbipId = @SDBIPID

IF  COALESCE(@SDBIPGoal,0) = 0  BEGIN
	Print 'Creating SDBIPGoal'		
	INSERT INTO _as_DORDERA_SdbipGoals (CreationDate,LastUpdateDate,SdbipId,YearID,YearStartDate,Actual,Target,EstimatedCost,ActualCost,Demand,Backlog,Baseline) 
									Values (GetDate(),Getdate(),@SDBIPID,@YearID,(Select dYearStartDate from _etblPeriodYear where Idyear =@YearID),0,0,0,0,0,0,0  )
	SELECT @SDBIPGoal = ID from  _as_DORDERA_SdbipGoals where YearId = @YearID AND SdbipId = @SDBIPID
END

SELECT @BudgetYear = ID FROM _as_DORDERA_BudgetYear where BudgetHeaderId = @BudgetHeader and  SdbipGoalsId = @SDBIPGoal and BudgetTypeId = @BudgetType

IF  COALESCE(@BudgetYear,0) = 0  BEGIN
	Print 'Creating BudgetYear'		
	INSERT INTO _as_DORDERA_BudgetYear (CreationDate,LastUpdateDate,BudgetHeaderId,SdbipGoalsId,BudgetTypeId,Status,YearId,IsActiveBudget) 
									Values (GetDate(),Getdate(),@BudgetHeader,@SDBIPGoal,@BudgetType,1,@YearID,0)
	SELECT @BudgetYear = ID FROM _as_DORDERA_BudgetYear where BudgetHeaderId = @BudgetHeader and  SdbipGoalsId = @SDBIPGoal and BudgetTypeId = @BudgetType
END
--Step 3 : Do we have a BudgetLines for this account

SELECT @BudgetLine = ID FROM _as_DORDERA_BudgetLine where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink

IF  COALESCE(@BudgetLine,0) = 0  BEGIN
	Print 'Creating Budgetline'	
		
		INSERT INTO _as_DORDERA_BudgetLine (CreationDate,LastUpdateDate,BudgetYearId,AccountExtensionId,NoBudget,AmountMatch,AccountName)
										Values(GETDATE(),GetDate(),@BudgetYear,@AccountLink,1,3,@MasterSybAccount)

		SELECT @BudgetLine = ID FROM _as_DORDERA_BudgetLine where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink
	END

	
	IF @TxCategory in ( 'ITY2','ITY1','TABB','IBY2','IBY1','ORGB','ADJ2','ADJ1','ADJ','FNB2','FNB1' ,'FNB')  BEGIN

		UPDATE  B
			SET 
		JanAmount = Round(@Amount /12,2),
		FebAmount = Round(@Amount /12,2),
		MarAmount = Round(@Amount /12,2),
		AprAmount = Round(@Amount /12,2),
		MayAmount = Round(@Amount /12,2),
		JunAmount = Round(@Amount /12,2),
		JulAmount = Round(@Amount /12,2),
		AugAmount = Round(@Amount /12,2),
		SepAmount = Round(@Amount /12,2),
		NovAmount = Round(@Amount /12,2),
		OctAmount = Round(@Amount /12,2),
		DecAmount = Round(@Amount - (Round(@Amount /12,2)*11),2),
		FullYearAmount = @Amount
			FROM _as_DORDERA_BudgetLine B where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 


	END
	ELSE
	BEGIN
		IF RIGHT(@TxCategory,2) = '01'
			UPDATE _as_DORDERA_BudgetLine set JulAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '02'
			UPDATE _as_DORDERA_BudgetLine set AugAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '03'
			UPDATE _as_DORDERA_BudgetLine set SepAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '04'
			UPDATE _as_DORDERA_BudgetLine set OctAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '05'
			UPDATE _as_DORDERA_BudgetLine set NovAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '06'
			UPDATE _as_DORDERA_BudgetLine set decAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '07'
			UPDATE _as_DORDERA_BudgetLine set JanAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '08'
			UPDATE _as_DORDERA_BudgetLine set FebAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '09'
			UPDATE _as_DORDERA_BudgetLine set MarAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '10'
			UPDATE _as_DORDERA_BudgetLine set AprAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '11'
			UPDATE _as_DORDERA_BudgetLine set MayAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
		IF RIGHT(@TxCategory,2) = '12'
			UPDATE _as_DORDERA_BudgetLine set JunAmount = @Amount where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 

			
		UPDATE _as_DORDERA_BudgetLine set FullYearAmount =(	JanAmount+FebAmount+MarAmount+AprAmount+MayAmount+JunAmount+JulAmount+AugAmount+SepAmount+NovAmount+OctAmount+DecAmount)
									where BudgetYearId = @BudgetYear and  AccountExtensionId = @AccountLink 
	END
				END"
;
            }
        }
    }
}
