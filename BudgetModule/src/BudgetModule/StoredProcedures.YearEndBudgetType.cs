/*
 * Holds, as a C# string, the T-SQL that creates _as_sp_YearEndBudgetType, a procedure that rolls
 * the budget from year @YearStart into the following years; the property only returns the text and
 * runs nothing itself. The procedure validates through _as_DORDERA_ValidateDatabase6_2 and the
 * CurrentBudgetYear setting, deletes zero-amount lines and existing outer-year lines, widens the
 * budget type table, and retags budget years of @YearStart+1 and +2 with outer-year types. It then
 * copies AB1 and AB2 lines forward via _as_sp_addbudget and fills segment descriptions. Every
 * SDBIP is extended to idYear+3, with missing goals, headers and draft budget years created,
 * before statuses and active flags are reset, the database is revalidated and CurrentBudgetYear
 * advances.
 */
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule {
    public partial class StoredProcedures {

        /// <summary>
        /// The property returns the SQL text that creates the year-end rollover procedure. Changing
        /// this text changes the procedure only when the script is run against the database again.
        /// Procedures it calls, such as _as_sp_addbudget and _as_DORDERA_ValidateDatabase6_2, have to
        /// exist by the time this procedure runs.
        /// </summary>
        private string CreateYearEndBudgetType {
            // Every read returns the same verbatim literal, and the SQL in it uses only single
            // quotes; any double quote added to it must be written twice. The procedure returns
            // early, selecting only the failed rows of #ValidationResultsSync, in four cases: the
            // first validation fails; CurrentBudgetYear is not the idYear whose start year is
            // @YearStart; ID 1 is not 'DR2' and IDs 1 to 4 read neither 'DR,OB,AB,FB' nor
            // 'OB,AB,FB,'; or, with @Testing = 0, no AB lines exist for that idYear. The last
            // check runs after the cleanup deletes have already been made.
            get {

                // Take @YearStart = Y. A type table starting at 'OB' is first renamed to DR, OB
                // and AB, and a new FB is added. Its first code is then 'DR', so the second block
                // also runs in the same call: it turns those IDs into DR2 to FB2, inserts DR1 to
                // FB1 and fresh DR to FB, and repoints the budget years. Years with lines in Y+1
                // get the 1 codes, and Y+2 the 2 codes. The cursor sends AB1 lines of Y+1 as ITY1
                // for Y+2, and AB2 lines of Y+2 as ITY2 for Y+3. The post check then expects the Y
                // to Y+2 line count to rise by the AB counts taken beforehand.
                return @"CREATE PROCEDURE [dbo]._as_sp_YearEndBudgetType
@YearStart as int,
@Testing as bit = 0
AS
SET NOCOUNT ON
BEGIN


--Start with Validation:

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
INSERT INTO #ValidationResultsSync EXEC _as_DORDERA_ValidateDatabase6_2

IF (SELECT Count(*) from #ValidationResultsSync where Status = 'Failed') <>0
	begin
		--We end here
		SELECT
			'PRE RUN - '+Category,
			Status,
			Errors,
			Message		
		 from #ValidationResultsSync where Status in ('Failed')
		RETURN
	END


DECLARE @OldBudgetYearId int
Select @OldBudgetYearId = (select Value from  _as_DORDERA_MunicipalSettings where Name = 'CurrentBudgetYear' )

IF NOT EXISTS (Select idYear from  _etblPeriodYear where Year(dYearStartDate) = @YearStart AND idYear = @OldBudgetYearId) BEGIN
	INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values
											('Year selection','Failed',1,'The wrong new budgetyear is selected. Please only select the next year!')
	SELECT * from #ValidationResultsSync where Status in ('Failed')
	Return
END




--Check if we are going to have issues with renamed Budgettype codes:
IF (SELECT Code from _as_DORDERA_BudgetType where id =1) <>'DR2'
	BEGIN
		--This means it is the first time we run this SP.
		DECLARE @CurrentBTs as varchar(50)
		SELECT @CurrentBTs = 
		(SELECT Code from _as_DORDERA_BudgetType Where ID =1) +','+
		(SELECT Code from _as_DORDERA_BudgetType Where ID =2)+','+
		(SELECT Code from _as_DORDERA_BudgetType Where ID =3)+','+
		COALESCE((SELECT Code from _as_DORDERA_BudgetType Where ID =4),'')

		IF @CurrentBTs <> 'DR,OB,AB,FB'
			BEGIN
				IF @CurrentBTs <> 'OB,AB,FB,' BEGIN
					--Something is wrong with the types......
					INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values
												('Budgetypes','Failed',1,'There is an issue with the budgets types. The update is stopped. Please contact admin.')

					SELECT * from #ValidationResultsSync where Status in ('Failed')
					Return
				END				
			END
	END

--PREPARATIONS
	--Delete the budget where the fullyearamount = 0 
	DELETE FROM  _as_DORDERA_BudgetLine 
	where (JanAmount+FebAmount+MarAmount+AprAmount+MayAmount+JunAmount+JulAmount+AugAmount+SepAmount+NovAmount+OctAmount+DecAmount) = 0

	--Delete the underlying budgets which are not linked to a budget
	DELETE FROM _as_DORDERA_BudgetLineUnderlyingDetailLine where BudgetLineId not in (select ID from _as_DORDERA_BudgetLine)

	--We need to ensure that we dont have budgets on the outer types already as that would cause constraint issues:
	--First the budgelines:
	DELETE FROM _as_DORDERA_budgetline where ID IN (
		SELECT Bl.ID from _as_DORDERA_budgetline BL
		LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id= Bl.budgetyearid
		Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
		LEFT JOIN _as_DORDERA_SdbipGoals	 SG on SG.ID =Budy.SdbipGoalsId 
		LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
			WHERE YEAR(PY.dYearStartDate) = @YearStart+1 
			AND BT.Code in ('DR1','OB1','AB1','FB1'))

	DELETE FROM _as_DORDERA_budgetline where ID IN (
	SELECT Bl.ID from _as_DORDERA_budgetline BL
	LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id= Bl.budgetyearid
	Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
	LEFT JOIN _as_DORDERA_SdbipGoals	 SG on SG.ID =Budy.SdbipGoalsId 
	LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
		WHERE YEAR(PY.dYearStartDate) = @YearStart+2 
		AND BT.Code in ('DR2','OB2','AB2','FB2'))
	--Now the budgetYears:
	DELETE FROM _as_DORDERA_BudgetYear where ID IN (
		SELECT Budy.ID from  _as_DORDERA_BudgetYear Budy
		Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
		LEFT JOIN _as_DORDERA_SdbipGoals	 SG on SG.ID =Budy.SdbipGoalsId 
		LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
			WHERE YEAR(PY.dYearStartDate) = @YearStart+1 
			AND BT.Code in ('DR1','OB1','AB1','FB1'))

	DELETE FROM _as_DORDERA_BudgetYear where ID IN (
		SELECT Budy.ID from  _as_DORDERA_BudgetYear Budy
		Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
		LEFT JOIN _as_DORDERA_SdbipGoals	 SG on SG.ID =Budy.SdbipGoalsId 
		LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
			WHERE YEAR(PY.dYearStartDate) = @YearStart+2 
			AND BT.Code in ('DR2','OB2','AB2','FB2'))
	--Done cleaning the outeryears
	
-- CHECK if we are ready for Year end
-- There should be budgets on FB if this is not the case, we are not yet ready for action
IF @Testing = 0 BEGIN
	IF (SELECT Count(*) from _as_DORDERA_budgetline BL
	LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id= Bl.budgetyearid
	Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
	LEFT JOIN _as_DORDERA_SdbipGoals	 SG on SG.ID =Budy.SdbipGoalsId 
		WHERE BT.code = 'AB'
		AND SG.YearId = @OldBudgetYearId
		) =0 
		BEGIN
			--We are not yet ready for booking
			INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values
											('Budgetlines','Failed',1,'There are no budgetlines on final to move. Please finalise on the ')

			SELECT * from #ValidationResultsSync where Status in ('Failed')
			Return
		END
END -- Testing

--Lets store some information that we can check later when we are done...
DECLARE @TotalNmrBudgetlines as int
SELECT @TotalNmrBudgetlines = 
	(SELECT COUNT(*)
		FROM  _as_DORDERA_budgetline BL
		LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id= Bl.budgetyearid
		Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
		LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID =Budy.SdbipGoalsId 
		LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
		WHERE YEAR(PY.dYearStartDate)  = @YearStart or YEAR(PY.dYearStartDate)  = @YearStart+1 or YEAR(PY.dYearStartDate)  = @YearStart +2)

DECLARE @TotalOY1Fin as int
SELECT @TotalOY1Fin =
	(SELECT COUNT(*)
			FROM  _as_DORDERA_budgetline BL
			LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id= Bl.budgetyearid
			Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
			LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID =Budy.SdbipGoalsId 
			LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
			WHERE  YEAR(PY.dYearStartDate)  = @YearStart+1
			AND BT.code = 'AB')

DECLARE @TotalOY2Fin as int
SELECT @TotalOY2Fin = 
	(SELECT COUNT(*)
			FROM  _as_DORDERA_budgetline BL
			LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id= Bl.budgetyearid
			Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
			LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID =Budy.SdbipGoalsId 
			LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
			WHERE  YEAR(PY.dYearStartDate)  = @YearStart+2
			AND BT.code = 'AB')

--Since we are adding the FIN outers to draft:
--New total = Total budget + @TotalOY1Fin  + TotalOY2Fin

Declare @OldDRID Int
Declare @OldORGNid Int
Declare @OldOADJid Int
Declare @OldFBid Int
--Check if we dont have the default types
IF (Select Top 1 Code from _as_DORDERA_BudgetType Order by ID) = 'OB'
	Begin
		--This means we are missing the Draft budget:
		--Lets add it:
			--Get the old type id:
			
			Select @OldORGNid = (Select ID from _as_DORDERA_BudgetType where Code = 'OB')
			Select @OldOADJid = (Select ID from _as_DORDERA_BudgetType where Code = 'AB')
			Select @OldFBid = (Select ID from _as_DORDERA_BudgetType where Code = 'FB')

			--Insert the Draft budget type:
			Update _as_DORDERA_BudgetType set Code = 'DR',Name = 'Draft Budget',Description ='The draft budget'  where  ID =@OldORGNid
			Update _as_DORDERA_BudgetType set Code = 'OB',Name = 'Original Budget',Description ='The original budget' where  ID =@OldOADJid
			Update _as_DORDERA_BudgetType set Code = 'AB',Name = 'Adjusted Budget',Description ='The adjusted budget'  where  ID =@OldFBid
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'FB','Final budget','The final budget',4)
			
			--Update 
			Update _as_DORDERA_BudgetYear set BudgetTypeId  = (Select ID FROM _as_DORDERA_BudgetType where code = 'FB') where BudgetTypeId = @OldFBid
			Update _as_DORDERA_BudgetYear set BudgetTypeId  = (Select ID FROM _as_DORDERA_BudgetType where code = 'AB') where BudgetTypeId = @OldOADJid
			Update _as_DORDERA_BudgetYear set BudgetTypeId  = (Select ID FROM _as_DORDERA_BudgetType where code = 'OB') where BudgetTypeId = @OldORGNid

	END

--So we are missing the Outer years:
IF (Select Top 1 Code from _as_DORDERA_BudgetType Order by ID) = 'DR'
	Begin
		--This means we are missing the Outer budgets:
		--Lets add it:
			--Get the old type id:

			Select @OldDRID = (Select ID from _as_DORDERA_BudgetType where Code = 'DR')
			Select @OldORGNid = (Select ID from _as_DORDERA_BudgetType where Code = 'OB')
			Select @OldOADJid = (Select ID from _as_DORDERA_BudgetType where Code = 'AB')
			Select @OldFBid = (Select ID from _as_DORDERA_BudgetType where Code = 'FB')

			--Insert the Draft budget type:
			Update _as_DORDERA_BudgetType set Code = 'DR2',Name = 'Outer year 2 Draft',	Description ='The outer year 2 Draft',		SequenseNumber=-8  where  ID =@OldDRID
			Update _as_DORDERA_BudgetType set Code = 'OB2',Name = 'Outer year 2 Original',	Description ='The outer year 2 Original',	SequenseNumber=-7  where  ID =@OldORGNid
			Update _as_DORDERA_BudgetType set Code = 'AB2',Name = 'Outer year 2 Adjusted',	Description ='The outer year 2 Adjusted',	SequenseNumber=-6 where  ID =@OldOADJid
			Update _as_DORDERA_BudgetType set Code = 'FB2',Name = 'Outer year 2 Final',	Description ='The outer year 2 Final',		SequenseNumber=-5 where  ID =@OldFBid
			
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'DR1','Outer year 1 Draft',		'The outer year 1 Draft',		-4)
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'OB1','Outer year 1 Original',	'The outer year 1 Original',	-3)
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'AB1','Outer year 1 Adjusted',	'The outer year 1 Adjusted',	-2)
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'FB1','Outer year 1 Final',		'The outer year 1 Final',		-1)

			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'DR','Draft Budget',				'The draft budget',		1)
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'OB','Original Budget',			'The original budget',	2)
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'AB','Adjusted Budget',			'The adjusted budget',	3)
			Insert into _as_DORDERA_BudgetType (CreationDate,LastUpdateDate,code,name,Description,SequenseNumber) Values (GETDATE(),GETDATE(),'FB','Final budget',				'The final budget',		4)

			
			--Update 
			Update _as_DORDERA_BudgetYear set BudgetTypeId  = (Select ID FROM _as_DORDERA_BudgetType where code = 'FB') where BudgetTypeId = @OldFBid
			Update _as_DORDERA_BudgetYear set BudgetTypeId  = (Select ID FROM _as_DORDERA_BudgetType where code = 'AB') where BudgetTypeId = @OldOADJid
			Update _as_DORDERA_BudgetYear set BudgetTypeId  = (Select ID FROM _as_DORDERA_BudgetType where code = 'OB') where BudgetTypeId = @OldORGNid
			Update _as_DORDERA_BudgetYear set BudgetTypeId  = (Select ID FROM _as_DORDERA_BudgetType where code = 'DR') where BudgetTypeId = @OldDRID
	END

	-- Set the Outer years to OY1 and OY2

	-- Delete the budgetlines for the outeryears where the budget types not equal to OY1 and OY2 and Year is > than the current year

	-- Set the current year fully approved and Closed:  (No need to move!!)
	UPDATE _as_DORDERA_BudgetYear set status = 4 where ID in (
		Select Distinct Budy.id from _as_DORDERA_Budgetline BL
			LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
			LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
			where YEAR(PY.dYearStartDate) =  @YearStart)
	
	-- Now select the outer year 1
		--DRAFT
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'DR1') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+1
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'DR'))
		--Original
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'OB1') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+1
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'OB'))
		--Adjusted
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'AB1') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+1
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'AB'))
		--FINAL
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'FB1') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+1
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'FB'))


	
	-- Now select the outer year 2
	--DRAFT
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'DR2') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+2
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'DR'))
		--Original
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'OB2') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+2
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'OB'))
		--Adjusted
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'AB2') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+2
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'AB'))
		--FINAL
		UPDATE _as_DORDERA_BudgetYear set status =4 ,BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'FB2') where ID in (
			Select Distinct Budy.id from _as_DORDERA_Budgetline BL
				LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
				LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
				LEFT JOIN _etblPeriodYear PY on Py.idYear = SG.yearid
				where YEAR(PY.dYearStartDate) =  @YearStart+2
				AND Budy.BudgetTypeId = (SELECT ID from _as_DORDERA_BudgetType where code = 'FB'))
	
	----Now delete all the budget in the outeryears where the Budget type <> OY1 and OY2
	--DELETE FROM _as_DORDERA_Budgetline where ID IN (
	--Select BL.ID from _as_DORDERA_Budgetline BL
	--		LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id = Bl.BudgetYearId
	--		LEFT JOIN _etblPeriodYear PY on Py.idYear = Budy.YearId
	--		where (YEAR(PY.dYearStartDate) >=  @YearStart+1 )
	--		AND Budy.BudgetTypeId not in (SELECT ID from _as_DORDERA_BudgetType where code = 'OY2' Or code = 'OY1'))


	--Set the draft budget for the outeryears based on the final/Outeryears
	declare @mastersybaccountpara varchar(300)
	declare @txcategorypara varchar(10)
	declare @yearpara int
	declare @amountpara float

			declare accountwizardgandalf cursor 
 				forward_only
 				for
	
					select 
						
						 ae.name,
						 'ITY1' as txcat,
						 year(py.dyearstartdate)+1 as yearid,
						 bl.fullyearamount
						 from _as_dordera_budgetline bl
					left join  _as_dordera_budgetyear budy on bl.budgetyearid = budy.id					
					LEFT JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
					left join _as_dordera_budgettype bt on bt.id =  budy.budgettypeid
					left join _as_dordera_accountextension ae on ae.id = bl.accountextensionid
					left join _etblperiodyear py on py.idyear = SG.yearid
					where bt.Code = 'AB1'
					--Only want the new years:
					AND YEAR(PY.dYearStartDate) =  @YearStart+1
					and bl.fullyearamount <> 0

						union all

					select 
						 ae.name,
						 'ITY2' as txcat,
						 year(py.dyearstartdate)+1 as yearid,
						 bl.fullyearamount
						 from _as_dordera_budgetline bl
					left join  _as_dordera_budgetyear budy on bl.budgetyearid = budy.id										
					left JOIN _as_DORDERA_SDBIPGoals SG on Budy.sdbipGoalsID =SG.ID 
					left join _as_dordera_budgettype bt on bt.id =  budy.budgettypeid
					left join _as_dordera_accountextension ae on ae.id = bl.accountextensionid
					left join _etblperiodyear py on py.idyear = SG.yearid
					where bt.Code = 'AB2'
					AND YEAR(PY.dYearStartDate) =  @YearStart+2
					and bl.fullyearamount <> 0

		

 				open accountwizardgandalf
 
 				fetch next from accountwizardgandalf into @mastersybaccountpara,@txcategorypara,@yearpara,@amountpara
 				
 				while @@fetch_status = 0 
 				begin		
		
					exec _as_sp_addbudget 
					@mastersybaccount  = @mastersybaccountpara,
					@accountlinkold =0,
					@txcategory = @txcategorypara,
					@year = @yearpara,
					@amount = @amountpara
		

 				fetch next from accountwizardgandalf into @mastersybaccountpara,@txcategorypara,@yearpara,@amountpara
 				end 
 				close accountwizardgandalf
				DEALLOCATE AccountWizardGandalf


		--Set the descriptions of the budgets
		update BL
			Set 
				Bl.Descriptionsegment0 = S0.Description,
				Bl.Descriptionsegment1 = S1.Description,
				Bl.Descriptionsegment2 = S2.Description,
				Bl.Descriptionsegment3 = S3.Description,
				Bl.Descriptionsegment4 = S4.Description,
				Bl.Descriptionsegment5 = S5.Description,
				Bl.Descriptionsegment6 = S6.Description
		FROM _as_DORDERA_budgetline BL
		LEFT JOIN _as_DORDERA_accountExtension AE on AE.ID = BL.AccountExtensionid
		LEFT JOIN _as_DORDERA_Segmentmodel S0 on AE.SegmentModel0ID = S0.ID
		LEFT JOIN _as_DORDERA_Segmentmodel S1 on AE.SegmentModel1ID = S1.ID
		LEFT JOIN _as_DORDERA_Segmentmodel S2 on AE.SegmentModel2ID = S2.ID
		LEFT JOIN _as_DORDERA_Segmentmodel S3 on AE.SegmentModel3ID = S3.ID
		LEFT JOIN _as_DORDERA_Segmentmodel S4 on AE.SegmentModel4ID = S4.ID
		LEFT JOIN _as_DORDERA_Segmentmodel S5 on AE.SegmentModel5ID = S5.ID
		LEFT JOIN _as_DORDERA_Segmentmodel S6 on AE.SegmentModel6ID = S6.ID
		
--Post check
DELETE FROM #ValidationResultsSync



--New total = Total budget + @TotalOY1Fin  + TotalOY2Fin

DECLARE @TotalNmrBudgetlinesAFTER as int
SELECT @TotalNmrBudgetlinesAFTER = 
	(SELECT COUNT(*)
		FROM  _as_DORDERA_budgetline BL
		LEFT JOIN _as_DORDERA_BudgetYear Budy on Budy.id= Bl.budgetyearid
		Left Join _as_DORDERA_BudgetType BT on Bt.ID = budy. Budgettypeid
		LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID =Budy.SdbipGoalsId 
		LEFT JOIN _etblPeriodYear PY on PY.idYear = SG.YearId
		WHERE YEAR(PY.dYearStartDate)  = @YearStart or YEAR(PY.dYearStartDate)  = @YearStart+1 or YEAR(PY.dYearStartDate)  = @YearStart +2)
IF @TotalNmrBudgetlinesAFTER <> (@TotalNmrBudgetlines +@TotalOY1Fin  + @TotalOY2Fin) 
	BEGIN
		--The expected total budgets are not the same
		INSERT INTO #ValidationResultsSync (Category,Status,Errors,Message) Values
						('POST RUN - Budgetlines','Failed',1,'The expected number of budgets is not correct. Please restore database and contact the admin.')

		SELECT * from #ValidationResultsSync where Status in ('Failed')
		--Return
	END



--Set the SDBIP Years to be Year+1	

Declare @CurrentYearID int
SELECT  @CurrentYearID = (Select idYear  from _etblPeriodYear where Year(dYearStartDate) = @YearStart)

DECLARE @MaxYearsAfter int	
Select @MaxYearsAfter = (@CurrentYearID + 3)

Update S
		SET PeriodYearToId = @MaxYearsAfter		
	from _as_DORDERA_sdbip S
	WHERE PeriodYearToId < @MaxYearsAfter
	
Update	S	
		Set PeriodTo = DATEADD(Day,-1, DATEADD(Year,1, p.dYearStartDate))		
	from _as_DORDERA_sdbip S
	LEFT JOIN _etblPeriodYear P on P.idyear = PeriodYearToId


--Create these SDBIPGoals  And budgetYears (DR only)

	--Declares:
	DECLARE @NewSDBIPGoal int
	DECLARE @NewBudgetYear int
	DECLARE @NewSDBIPID int
	DECLARE @NewYearID int
	DECLARE @NewBudgetHeaderID int
	DECLARE @NewBudgetDraftType  int
	SELECT @NewBudgetDraftType =  (Select ID from _as_DORDERA_BudgetType where Code = 'DR' )

		declare SDBIPYearCursor cursor 
 		forward_only
 		for
			SELECT SDBIPYears.ID,idYear from (	
			SELECT 
				S.ID,
				P.IdYear
			from  _as_DORDERA_sdbip S
			LEFT JOIN _etblPeriodYear P on 1=1

			WHERE P.idyear >= S.PeriodYearFromID
			AND   P.idyear <= S.PeriodYearToID) SDBIPYears
			LEFT JOIN _as_DORDERA_SDBIPGoals SG on SG.SDBIPID = SDBIPYears.ID and SG.Yearid =SDBIPYears.IdYear
			--WHERE SG.ID is null
		open SDBIPYearCursor
 
 		fetch next from SDBIPYearCursor into @NewSDBIPID,@NewYearID
 				
 		while @@fetch_status = 0 
 		begin	

				SELECT @NewSDBIPGoal = (SELECT ID FROM _as_DORDERA_SdbipGoals where YearId = @NewYearID AND SdbipId = @NewSDBIPID)

				IF  COALESCE(@NewSDBIPGoal,0) = 0  BEGIN
					Print 'Creating SDBIPGoal'		
					INSERT INTO _as_DORDERA_SdbipGoals (CreationDate,LastUpdateDate,SdbipId,YearID,YearStartDate,Actual,Target,EstimatedCost,ActualCost,Demand,Backlog,Baseline) 
												Values (GetDate(),Getdate(),@NewSDBIPID,@NewYearID,(Select dYearStartDate from _etblPeriodYear where Idyear =@NewYearID),0,0,0,0,0,0,0  )
					SELECT @NewSDBIPGoal = ID from  _as_DORDERA_SdbipGoals where YearId = @NewYearID AND SdbipId = @NewSDBIPID
				END

				--Should only yield one, or there are data errors....
				SELECT @NewBudgetHeaderID = (Select ID from _as_DORDERA_BudgetHeader where SdbipId = @NewSDBIPID)

				IF  COALESCE(@NewBudgetHeaderID,0) = 0  BEGIN
					Print 'Creating BudgetHeader'		
					INSERT INTO _as_DORDERA_BudgetHeader (CreationDate,LastUpdateDate,SdbipId,TotalBudget) Values (GetDate(),Getdate(),@NewSDBIPID,0)
					SELECT @NewBudgetHeaderID = ID from _as_DORDERA_BudgetHeader where  sdbipID  = @NewSDBIPID
				END

				SELECT @NewBudgetYear = (SELECT ID FROM _as_DORDERA_BudgetYear where BudgetHeaderId = @NewBudgetHeaderID and  SdbipGoalsId = @NewSDBIPGoal and BudgetTypeId = @NewBudgetDraftType)

				IF  COALESCE(@NewBudgetYear,0) = 0  BEGIN
					Print 'Creating BudgetYear'		
					INSERT INTO _as_DORDERA_BudgetYear (CreationDate,LastUpdateDate,BudgetHeaderId,SdbipGoalsId,BudgetTypeId,Status,YearId,IsActiveBudget) 
												Values (GetDate(),Getdate(),@NewBudgetHeaderID,@NewSDBIPGoal,@NewBudgetDraftType,1,@NewYearID,0)
					SELECT @NewBudgetYear = ID FROM _as_DORDERA_BudgetYear where BudgetHeaderId = @NewBudgetHeaderID and  SdbipGoalsId = @NewSDBIPGoal and BudgetTypeId = @NewBudgetDraftType
				END
	
		

 	fetch next from SDBIPYearCursor into @NewSDBIPID,@NewYearID
 	end 
 	close SDBIPYearCursor
	DEALLOCATE SDBIPYearCursor

	--Set the budgettypes inactive
	UPDATE 
	_as_DORDERA_BudgetYear
	SET IsActiveBudget = 0  where ID in(
	SELECT Budy.ID from  _as_DORDERA_BudgetYear Budy
	LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID = Budy.SdbipGoalsId
	WHERE SG.YearId > @CurrentYearID AND SG.YearId  <= (@CurrentYearID+3))

	--Set all the stuff before draft on approved
	UPDATE 
	_as_DORDERA_BudgetYear
	SET Status = 4  where ID in(
	SELECT Budy.ID from  _as_DORDERA_BudgetYear Budy
	LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID = Budy.SdbipGoalsId

	WHERE SG.YearId > @CurrentYearID AND SG.YearId  <= (@CurrentYearID+3)
	AND Budy.BudgetTypeId < @NewBudgetDraftType)


	--Set All draft on active budget
	UPDATE 
	_as_DORDERA_BudgetYear
	SET IsActiveBudget = 1,Status=1  where ID in(
	SELECT Budy.ID from  _as_DORDERA_BudgetYear Budy
	LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID = Budy.SdbipGoalsId

	WHERE SG.YearId > @CurrentYearID AND SG.YearId  <= (@CurrentYearID+3)
	AND Budy.BudgetTypeId = @NewBudgetDraftType)

	--Update the yearnames:
	Update S 
		Set S.YearDescription = p.cYearDescription
	FROM  _as_DORDERA_SdbipGoals S
	LEFT JOIN _etblPeriodYear P  on P.idyear = S.yearID


	--Now lets also close the current year entirely
		UPDATE 
	_as_DORDERA_BudgetYear
	SET IsActiveBudget = 0, Status  = 4 where ID in(
	SELECT Budy.ID from  _as_DORDERA_BudgetYear Budy
	LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID = Budy.SdbipGoalsId
	WHERE SG.YearId = @CurrentYearID)

		UPDATE 
	_as_DORDERA_BudgetYear
	SET IsActiveBudget = 1 where ID in(
	SELECT Budy.ID from  _as_DORDERA_BudgetYear Budy
	LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID = Budy.SdbipGoalsId
	WHERE SG.YearId = @CurrentYearID
	AND budy.BudgetTypeId = (Select ID from _as_DORDERA_BudgetType where code = 'FB'))

--Important here is that we have no segment issues and no account issues:
INSERT INTO #ValidationResultsSync EXEC _as_DORDERA_ValidateDatabase6_2

IF (SELECT Count(*) from #ValidationResultsSync where Status = 'Failed') <>0
	begin
		--We end here
		SELECT
			'POST RUN - '+Category,
			Status,
			Errors,
			Message		
		 from #ValidationResultsSync where Status in ('Failed')
		--RETURN
	END	
	DROP table #ValidationResultsSync

	--Update the Budgetyear number in datbase.
	Update _as_DORDERA_MunicipalSettings 
		set Value = (Select IdYear +1  from _etblPeriodYear where Year(dYearStartDate) = @YearStart)
    where Name = 'CurrentBudgetYear'
END";
            }
        }

    }
}
