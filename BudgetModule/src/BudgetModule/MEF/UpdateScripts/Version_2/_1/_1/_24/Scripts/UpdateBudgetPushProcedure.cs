/*
 * Supplies an update script that creates the SQL Server stored procedure _as_sp_PushBudgetsToSage,
 * which writes one financial year of monthly budget figures into _etblBudgets and its extension
 * table _as_DORDERA_EtblBudgetsExtention. The class hands fixed values to the update-script
 * interface: a run order, a description, the script text and an empty parameter set. Inside the
 * procedure, settings looked up by @DataType drive an extract into #BudgetExtract. When virement
 * lines fall in the year, a second extract fills #VirementExtractP. Both are summed per account
 * and month and merged into the two tables. The procedure's own updates and merges only touch rows
 * linked to the chosen SDBIP IDs.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._24.Scripts {
	/// <summary>
	/// Every member returns a constant, so the attribute keeps the class out of code coverage
	/// measurement.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class UpdateBudgetPushProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts {

		/// <summary>
		/// Read-only with no setter, so changing this script's position means editing the literal
		/// below.
		/// </summary>
		public int UpdateScriptRunOrder {
			get {
				// Always 2 for this script, whatever the state of the database.
				return 2;
			}
		}

		/// <summary>
		/// A short human-readable label only; the SQL that runs comes solely from
		/// UpdateScriptQuery.
		/// </summary>
		public string UpdateScriptName {
			// Inside the procedure, the budget type ID, the monthly code and the annual code all
			// come from the _as_DORDERA_SubmissionTypes row with Module 'Budgets' and the given
			// @DataType. The type ID is mapped through _as_DORDERA_BudgetType. Near the end, every
			// _as_DORDERA_BudgetYear row tied to the SdbipGoals of @StartYear and the listed
			// SDBIPs is rewritten. IsActiveBudget ends at 1 only where YearId is that year and
			// BudgetTypeId equals the resolved type, and rows of other budget types for those
			// goals end at 0.
			get {
				// Virements are extracted only when a _as_DORDERA_VirementLine falls inside the
				// period range. Otherwise #VirementExtractP stays empty and each month gets the
				// budget alone. When the named year has no _etblPeriodYear row, the From and To
				// periods are null, so none of the range filters match any row.
				return "Updates the stored procedure for budget push";
			}
		}

		public string UpdateScriptQuery {
			// In both merges, budget rows are kept only where FinancialYear = @StartYear + 1. Both
			// sources drop LineType 'Year' rows, and amounts are then summed per account and
			// MonthCode. For example, budget rows of 500 and -200 plus a virement of 50 for one
			// account and month give an fBudget of 350 when @IncludeVirements is 1, or 300 when it
			// is 0. The extension row gets BudgetAmount 300 and SumTotalVirement 50 either way. An
			// unmatched _etblBudgets row is inserted with branch 0, project 0 and forecast 0. The
			// final ABS pass would turn a stored -350 into 350.
			get {
				// An empty or null @SDBIPIDs is replaced by every _as_DORDERA_Sdbip ID with ",0"
				// appended. The list becomes XML so it can be matched with IN. For example, IDs 3
				// and 5 become "3,5,0", then <i>3</i><i>5</i><i>0</i>. Only accounts whose SdbipId
				// is in that list are reset, merged or have their budget year flagged.
				return @"
-- =============================================
-- Author:		John Sample
-- Author:		Lordenix B.V.
-- Edited by:   Peter Example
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
			select  ',' + cast(ID as varchar(5)) as [text()]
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
UPDATE b set fbudget = ABS(b.fBudget)
FROM _etblbudgets b
LEFT JOIN _as_DORDERA_AccountExtension A on A.AccountId = b.iBudgetAccountID
where b.iBudgetPeriodID >= @FromPeriodBP AND b.iBudgetPeriodID <= @ToPeriodBP AND b.iBudgetProjectID = 0
AND A.SdbipId in (SELECT x.i.value('.','varchar(10)') from @XMLList@SDBIPIDs.nodes('i') x(i))

END";
			}
		}

		public Dictionary<string, object> Parameters {
			get {
				return new Dictionary<string, object>() { };
			}
		}
	}
}
