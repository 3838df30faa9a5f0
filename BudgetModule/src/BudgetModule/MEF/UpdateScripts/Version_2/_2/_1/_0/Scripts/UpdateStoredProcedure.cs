/*
 * Supplies a single database update step whose SQL drops and recreates the stored procedure that
 * writes budget and virement amounts into the period budget tables. The class holds no state and
 * only returns fixed values through IUpdateScripts and IBatchScript: a label, run order 1, a batch
 * flag, the script text and an empty parameter set. Applying the script changes no budget data by
 * itself. The work described below happens only when the recreated procedure is later executed
 * with its own parameters.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._2._1._0.Scripts
{
    /// <summary>
    /// Kept out of coverage figures; the class holds only constant values and SQL text, with no
    /// branching C# logic to test.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateStoredProcedure : IUpdateScripts, IBatchScript
    {
		#region Exposed methods
		/// <summary>
		/// Returns true because the script has a GO separator between the DROP and the CREATE. GO
		/// is a client batch separator rather than T-SQL, and SQL Server requires CREATE PROCEDURE
		/// to be the first statement in its batch, so the text has to be split at GO and run batch
		/// by batch.
		/// </summary>
		public bool IsBatchScript
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Fixed position 1 for ordering scripts within a version; UpdateVersion2210 registers only
		/// this script, so no other step competes with it there.
		/// </summary>
		public int UpdateScriptRunOrder
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Readable label for the step; it is plain text and is not executed or parsed as SQL.
		/// </summary>
		public string UpdateScriptName
		{
			get
			{
				return "Update the stored procedure _as_sp_PushBudgetsToSage";
			}
		}

		public string UpdateScriptQuery
		{
			// Every later update is limited to the periods of the year whose start date falls in
			// @StartYear, and to project 0 rows. fBudget, and the extension's BudgetAmount and
			// SumTotalVirement for this budget type, are zeroed first. Neither MERGE has a NOT
			// MATCHED BY SOURCE clause, so without this step accounts absent from the new extract
			// would keep their old amounts. Virements are extracted only if a virement line lies
			// in that period range; otherwise #VirementExtractP stays empty. The first MERGE sums
			// non-'Year' budget lines of financial year @StartYear + 1 with virements per account
			// and month. Virements are added only when @IncludeVirements = 1: budget 100 and
			// virement 20 push 120, otherwise 100.
			get
			{
				// Matched budget rows get the new amount, modifier and date; other rows are
				// inserted with branch 0 and forecast 0. The second MERGE must follow the first,
				// because it looks up idBudgets by joining _etblBudgets. It stores budget and
				// virement separately, whatever @IncludeVirements is, keyed by idBudgets and
				// @BudgetType. Rows whose account extension has no SdbipId in the list fall out of
				// both sources. Budget years under the listed SDBIP goals for that year are set
				// active only when their year and budget type match; the others become inactive.
				// With @BudgetPushStyle = 0, each amount in range becomes its absolute value;
				// other values leave the signs as merged.
				return
				@"
IF OBJECT_ID ( '[dbo]._as_sp_PushBudgetsToSage', 'P' ) IS NOT NULL   
    DROP PROCEDURE [dbo]._as_sp_PushBudgetsToSage;  
GO 

-- =============================================
-- Author:		John Smith
-- Author:		Lordenix B.V.
-- Edited by:   Peter Jones
-- Description:	This stored procedure extracts the NT Data extract for the CSV 
-- updated on 26/02/2019
-- =============================================
CREATE PROCEDURE [dbo]._as_sp_PushBudgetsToSage 
	 @StartYear int
	,@DataType varchar(100)				---Select 'Draft' Union all Select 'Original' union all Select 'Adjusted' union all Select 'Actuals' union all Select 'Virements'
	,@ScoaVersion varchar(10)
	,@AuthUserId int
	,@IncludeVirements bit = 1
	,@SDBIPIDs varchar(max) =''
	,@BudgetPushStyle smallint = 1 -- Possible values: 0: All Positive; 1: According to budget extract; 2: Manual input
AS
BEGIN
set nocount on


DECLARE @ScoaTableName varchar(100)
SELECT @ScoaTableName =
(SELECT ScoaTableName from [SCOA].[dbo].[_as_SCOA_ScoaVersions] where Name  = @ScoaVersion)

DECLARE @ScoaID int
SELECT @ScoaID= (SELECT Top 1 InternalVersion from SCOA.[dbo].[_as_SCOA_ScoaVersions] where name = @ScoaVersion)

	create table #BudgetExtract
	(
		 budgetID int
		,MuniDemarcationCode varchar(max)
		,FinancialYear int
		,FinancialYearNT int
		,TxCategory varchar(max)
		,MonthCode int
		,TxDate date
		,Budget float					--Will house all amounts (budgets,actuals)
		,ID int							-- Account Ext ID
		,Project_ucGLSGUID			   varchar(max)
		,Project_ucGLSSCOAFile         varchar(max)
		,XProject_ucGLSSCOAAccount     varchar(max)
		,ProjectDebit					Bit
		,Item_ucGLSGUID                varchar(max)
		,Item_ucGLSSCOAFile            varchar(max)
		,XItem_ucGLSSCOAAccount        varchar(max)
		,ItemCredit						Bit
		,Fund_ucGLSGUID                varchar(max)
		,Fund_ucGLSSCOAFile            varchar(max)
		,XFund_ucGLSSCOAAccount        varchar(max)
		,Function_ucGLSGUID            varchar(max)
		,Function_ucGLSSCOAFile        varchar(max)
		,XFunction_ucGLSSCOAAccount    varchar(max)
		,Region_ucGLSGUID              varchar(max)
		,Region_ucGLSSCOAFile          varchar(max)
		,XRegion_ucGLSSCOAAccount      varchar(max)
		,Costing_ucGLSGUID             varchar(max)
		,XCosting_ucGLSSCOAAccount     varchar(max)
		,Costing_ucGLSSCOAFile         varchar(max)
		,MSC_ucGLSGUID                 varchar(max)
		,MSC_ucGLSSCOAFile             varchar(max)
		,XMSC_ucGLSSCOAAccount         varchar(max)
		,Account					   varchar(max)
		,SCOAVersion				   INT				--CHECK THIS with the parameter -_-
		,SDBIPCode					   varchar(max)
		,SDBIPName					   varchar(max)
		,StratDesc					   varchar(max)
		,StratCode					   varchar(max)
		,KPACode					   varchar(max)
		,KPAName					   varchar(max)
		,DepName					   varchar(max)
		,IDPCode					   varchar(max)
		,IDPName					   varchar(max)
		,LineType					   varchar(max)
	)

Declare @Year1 int
Declare @Year2 int

Select @Year1 = @StartYear +1
Select @Year2 = @StartYear +2

--Set the scoa

EXEC _as_sp_SetSCOAActiveTable  @ScoaTableName -- SCOA_V6_2'

--Get the accounts joined on to SCOA
--Will get the account
--EXEC _as_GLAccountsFullDORDERA  @SCOAVersion = @ScoaID ,@AllowLowerVersionSCOA = 0,@UpdateAFS=0

DECLARE @BudgetType as int; Select @BudgetType    = (SELECT ID FROM _as_DORDERA_BudgetType WHERE Code = (SELECT BudgetType FROM _as_DORDERA_SubmissionTypes where Module = 'Budgets' AND SubmissionType = @DataType))
DECLARE @TxMonth  as varchar(5); Select @TxMonth  = (SELECT MonthlyCode FROM _as_DORDERA_SubmissionTypes where Module = 'Budgets' AND SubmissionType = @DataType)
DECLARE @TxAnnual as varchar(5); Select @TxAnnual = (SELECT CurrentYearCode FROM _as_DORDERA_SubmissionTypes where Module = 'Budgets' AND SubmissionType = @DataType)
Print 'TxAnnual'
Print @TxAnnual
DECLARE @TxYear1  as varchar(5); Select @TxYear1  = (SELECT OuterYear1Code FROM _as_DORDERA_SubmissionTypes where Module = 'Budgets' AND SubmissionType = @DataType)
DECLARE @TxYear2  as varchar(5); Select @TxYear2  = (SELECT OuterYear2Code FROM _as_DORDERA_SubmissionTypes where Module = 'Budgets' AND SubmissionType = @DataType)

DECLARE @ApplyRounding bit
SELECT @ApplyRounding =  0

	Insert into #BudgetExtract
		Exec _AS_SP_DataExtractYear					  
			 @StartYear = @StartYear
			,@CurrentYear = @StartYear
			,@PrintStartYear = @StartYear
			,@BudgetType = @BudgetType
			,@TxCategory = @TxMonth
			,@TxAnnual = @TxAnnual
			,@ApplyRounding =@ApplyRounding
			,@Scoaversion = @ScoaID

	
--Get the virements:
--We will need the table for virement aswell.
create table #VirementExtractP
(
		AccountID int
	,MuniDemarcationCode varchar(max)
	,FinancialYear int
	,FinancialYearNT int
	,TxCategory varchar(max)
	,MonthCode int
	,TxDate date
	,Virement float	
	,DORDERAAppID Int				
	,Project_ucGLSGUID			   varchar(max)
	,Project_ucGLSSCOAFile         varchar(max)
	,XProject_ucGLSSCOAAccount     varchar(max)
	,ProjectDebit					Bit
	,Item_ucGLSGUID                varchar(max)
	,Item_ucGLSSCOAFile            varchar(max)
	,XItem_ucGLSSCOAAccount        varchar(max)
	,ItemCredit						Bit
	,Fund_ucGLSGUID                varchar(max)
	,Fund_ucGLSSCOAFile            varchar(max)
	,XFund_ucGLSSCOAAccount        varchar(max)
	,Function_ucGLSGUID            varchar(max)
	,Function_ucGLSSCOAFile        varchar(max)
	,XFunction_ucGLSSCOAAccount    varchar(max)
	,Region_ucGLSGUID              varchar(max)
	,Region_ucGLSSCOAFile          varchar(max)
	,XRegion_ucGLSSCOAAccount      varchar(max)
	,Costing_ucGLSGUID             varchar(max)
	,XCosting_ucGLSSCOAAccount     varchar(max)
	,Costing_ucGLSSCOAFile         varchar(max)
	,MSC_ucGLSGUID                 varchar(max)
	,MSC_ucGLSSCOAFile             varchar(max)
	,XMSC_ucGLSSCOAAccount         varchar(max)
	,Account					   varchar(max)
	,SCOAVersion				   INT				--CHECK THIS with the parameter -_-
	,SDBIPCode					   varchar(max)
	,SDBIPName					   varchar(max)
	,StratDesc					   varchar(max)
	,StratCode					   varchar(max)
	,KPACode					   varchar(max)
	,KPAName					   varchar(max)
	,DepName					   varchar(max)
	,IDPCode					   varchar(max)
	,IDPName					   varchar(max)
	,LineType					   varchar(max)
)




------------------------------------------------
--Add all the sales reps if we leave blank-----
------------------------------------------------

		IF Coalesce(@SDBIPIDs,'') = '' BEGIN
		SELECT @SDBIPIDs = (select  stuff(list,1,1,'')
		from    (
			select  ',' + cast(ID as varchar(10)) as [text()]
			from    _as_DORDERA_Sdbip
			for     xml path('')
			) as Sub(list))
		Select @SDBIPIDs = @SDBIPIDs +',0'
	END

	Declare @XMLList@SDBIPIDs xml
	SET @XMLList@SDBIPIDs=cast('<i>'+replace(@SDBIPIDs,',','</i><i>')+'</i>' as xml)

---------------------------------------
---------------------------------------
---------------------------------------			

DECLARE @FromPeriodBP Int
DECLARE @ToPeriodBP Int
SELECT @FromPeriodBP = (SELECT MIN(idperiod) from _etblPeriod where iyearid = (SELECT idYear from _etblPeriodYear where Year(dYearStartDate) = @StartYear))		--Get the start period based on the @StartYear
SELECT @ToPeriodBP = (SELECT MAX(idperiod) from _etblPeriod where iyearid = (SELECT idYear from _etblPeriodYear where Year(dYearStartDate) = @StartYear))		--Get the end of the period based on the startyearid
	
UPDATE b
		set fbudget = 0 
	FROM _etblbudgets b
	LEFT JOIN _as_DORDERA_AccountExtension A on A.AccountId = B.iBudgetAccountID
	where iBudgetPeriodID >=@FromPeriodBP 		
	AND   iBudgetPeriodID <=@ToPeriodBP 	
	AND   iBudgetProjectID =0
	--Where the SDBIP is given
	AND A.SdbipId in (SELECT x.i.value('.','varchar(10)') from @XMLList@SDBIPIDs.nodes('i') x(i))

UPDATE EBE
	set EBE.SumTotalVirement  = 0 , 
		EBE.BudgetAmount = 0
	FROM _as_DORDERA_EtblBudgetsExtention  EBE
	LEFT JOIN _etblbudgets B on B.idBudgets = EBE.IdBudgets 
	LEFT JOIN _as_DORDERA_AccountExtension A on A.AccountId = B.iBudgetAccountID
	where B.iBudgetPeriodID >=@FromPeriodBP 		
	AND   B.iBudgetPeriodID <=@ToPeriodBP 	
	AND   B.iBudgetProjectID =0
	AND   EBE.BudgetTypeId = @BudgetType
	--Where the SDBIP is given
	AND A.SdbipId in (SELECT x.i.value('.','varchar(10)') from @XMLList@SDBIPIDs.nodes('i') x(i))


--If there are no lines the SQL would die.	
IF EXISTS( SELECT TOP 1 * FROM _as_DORDERA_VirementLine WHERE FromPeriod >= @FromPeriodBP AND ToPeriod <= @ToPeriodBP)
	BEGIN
	Print 'Start getting Virements ' + CONVERT(varchar, SYSDATETIME(), 121)
		INSERT INTO #VirementExtractP
			EXEC _AS_SP_DataExtractYear_Virements
				 @StartYear = @StartYear
				,@PrintStartYear = @StartYear
				,@FinacialYear =@StartYear
				,@TxCategory =@TxMonth
				,@AddMonthNumber = 0
				,@BudgetType = @BudgetType
				,@SCOAVersion =@ScoaID
	END
			


--Merge the Budgets:
MERGE _etblbudgets As Target
USING 
(
		SELECT 
			Ae.AccountID,				-- Accountlink
			AE.Accounttype,				-- Accounttype
			B.MonthCode as MonthCode,	-- Period id
			0 as Projectlink,			-- Project
			b.Budget as Budget			-- Budget
			 from  (
			 SELECT
				AccountID,
				MonthCode,
				CASE WHEN @IncludeVirements = 1
					THEN SUM(Budget) + SUM(Virement) 
					ELSE SUM(Budget)
				END as budget
				FROM (
					SELECT 
						 ID as AccountID
						,MonthCode
						,Budget
						,Virement =0
						FROM #BudgetExtract
							WHERE LineType <> 'Year'
							AND FinancialYear = @StartYear  +1			--Plus 1 here

						UNION ALL
						
						SELECT 
						 AccountID as AccountID
						,MonthCode
						,Budget = 0
						,Virement
						from  #VirementExtractP
							WHERE LineType <> 'Year') B		
					GROUP BY 		
					AccountID,
					MonthCode) B
		LEFT JOIN _as_DORDERA_accountExtension AE on AE.ID = B.AccountID
		WHERE AE.SdbipId in (SELECT x.i.value('.','varchar(10)') from @XMLList@SDBIPIDs.nodes('i') x(i))
)
As SOURCE
	ON(		 Target.iBudgetAccountID  = Source.AccountID
		 AND Target.iBudgetPeriodID  = Source.MonthCode 
		 AND Target.iBudgetProjectID =  Source.projectlink
	  )
	
WHEN MATCHED
	THEN
		UPDATE SET Target.fBudget  = SOURCE.Budget, Target.[_etblBudgets_dModifiedDate] = getDate(), Target.[_etblBudgets_iModifiedAgentID] = @AuthUserId
WHEN NOT MATCHED BY Target
	THEN
		INSERT 
           (
			[iBudgetAccountID]
           ,[iBudgetProjectID]
           ,[iBudgetPeriodID]
           ,[iBudgetTxBranchID]
           ,[iBudgetAccountType]
           ,[fBudget]
           ,[dBudgetDTStamp]
           ,[_etblBudgets_dCreatedDate]
           ,[_etblBudgets_dModifiedDate]
           ,[_etblBudgets_iCreatedAgentID]
           ,[_etblBudgets_iModifiedAgentID]
           ,[fForecast])
     VALUES
           (Source.AccountID
           ,Source.projectlink
           ,Source.MonthCode
           ,0
           ,Source.Accounttype
           ,Source.budget
           ,getdate()
           ,getdate()
           ,getdate()
           ,@AuthUserId
           ,@AuthUserId
           ,0);		

--Merge the _as_DORDERA_EtblBudgetsExtention 

MERGE _as_DORDERA_EtblBudgetsExtention As Target
USING 
(
		SELECT 
			Ae.AccountID,				-- Accountlink
			AE.Accounttype,				-- Accounttype
			B.MonthCode as MonthCode,	-- Period id
			0 as Projectlink,			-- Project
			b.Budget as Budget,			-- Budget
			b.Virement as Virement,		-- Virement
			S.idbudgets
			 from  (
			 SELECT
				AccountID,
				MonthCode,
				SUM(Budget)as budget,
				SUM(Virement)  as Virement
				FROM (
					SELECT 
						 ID as AccountID
						,MonthCode
						,Budget
						,Virement =0
						FROM #BudgetExtract
							WHERE LineType <> 'Year'
							AND FinancialYear = @StartYear  +1			--Plus 1 here

						UNION ALL
						
						SELECT 
						 AccountID as AccountID
						,MonthCode
						,Budget = 0
						,Virement
						from  #VirementExtractP
							WHERE LineType <> 'Year') B		
					GROUP BY 		
					AccountID,
					MonthCode) B
		LEFT JOIN _as_DORDERA_accountExtension AE on AE.ID = B.AccountID
		LEFT JOIN (SELECT idBudgets,iBudgetAccountID,iBudgetPeriodID,iBudgetProjectID from  _etblBudgets 
						where iBudgetProjectID = 0
						AND  iBudgetPeriodID >= @FromPeriodBP
						AND  iBudgetPeriodID <= @ToPeriodBP
						) S on 
								 S.iBudgetAccountID = AE.AccountID
							AND  S.iBudgetPeriodID = B.MonthCode
		WHERE AE.SdbipId in (SELECT x.i.value('.','varchar(10)') from @XMLList@SDBIPIDs.nodes('i') x(i))
			
)
As SOURCE
	ON(		 Target.idBudgets  = Source.idBudgets
		 AND Target.BudgetTypeId   = @BudgetType
	  )
	
WHEN MATCHED
	THEN
		UPDATE SET Target.BudgetAmount  = SOURCE.Budget, Target.SumTotalVirement = SOURCE.Virement, Target.LastUpdateDate = getdate()
WHEN NOT MATCHED BY Target
	THEN
		INSERT 
           ( CreationDate, LastUpdateDate, BudgetTypeId, IdBudgets, BudgetAmount, SumTotalVirement )
     VALUES
          ( GETDATE(), GETDATE(), @BudgetType, Source.idBudgets, SOURCE.Budget, SOURCE.Virement );	

-- Finally set the relevant budget years to active / inactive
UPDATE BuY
SET IsActiveBudget = 
	CASE 
		WHEN YearId = ( SELECT idYear FROM _etblPeriodYear WHERE YEAR(dYearStartDate) = @StartYear )
			AND BudgetTypeId = @BudgetType
		THEN 1
		ELSE 0
	END
from _as_DORDERA_BudgetYear BuY
WHERE SdbipGoalsId IN (
	SELECT ID FROM _as_DORDERA_SdbipGoals 
	WHERE YearId = ( SELECT idYear FROM _etblPeriodYear WHERE YEAR(dYearStartDate) = @StartYear )
		AND SdbipId IN (SELECT x.i.value('.','varchar(10)') from @XMLList@SDBIPIDs.nodes('i') x(i))
)

--Set all the amounts as positive as Sage is retared:
IF (@BudgetPushStyle = 0)
BEGIN
	UPDATE b set fbudget = ABS(fBudget)
	FROM _etblbudgets b
	LEFT JOIN _as_DORDERA_AccountExtension A on A.AccountId = B.iBudgetAccountID
	where iBudgetPeriodID >= @FromPeriodBP AND iBudgetPeriodID <= @ToPeriodBP
	AND   iBudgetProjectID =0
	AND A.SdbipId in (SELECT x.i.value('.','varchar(10)') from @XMLList@SDBIPIDs.nodes('i') x(i))
END

END";
			}
		}

		#endregion

		/// <summary>
		/// The expression-bodied getter builds a new empty dictionary on every read, so nothing is
		/// bound into the script text. The procedure's own parameters are supplied only when it is
		/// executed, not when this script is applied.
		/// </summary>
		public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
