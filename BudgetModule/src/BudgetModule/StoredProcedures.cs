/*
 * Builds the SQL text of the module's database functions and procedures, keyed by routine name,
 * and passes it to the core's database layer to be checked and created. GetStoredProcedures is the
 * one list of routines. CreateStoredProcedures hands that list to CheckandCreateDatabaseFunctions,
 * and MasterQuery turns the same entries into a drop-then-create script split by GO. Several
 * bodies splice in table names taken from model objects built on the shared core, and one body is
 * picked by the current minor version. The account-copy procedure calls the segment-copy procedure
 * by name, so both must be in the database before it runs.
 */
using BudgetModule.BLL.Helpers;
using Lordenix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
namespace BudgetModule
{
    [ExcludeFromCodeCoverage]
    public partial class StoredProcedures
    {
        /// <summary>
        /// Shared core object. The version helper, the model objects that supply table names and
        /// the database call all take it. Most SQL properties are expression-bodied, so each read
        /// builds new model objects from this field. BudgetTransposeFunction is different: it is a
        /// get-only auto-property filled once at construction and never reads Core. The field must
        /// therefore be set before any expression-bodied property is read, which the constructor
        /// does.
        /// </summary>
        readonly LordenixCore Core;

        /// <summary>
        /// Stores the core exactly as passed. A null core is accepted here and only fails later,
        /// when CreateStoredProcedures or an expression-bodied property dereferences Core.
        /// </summary>
        public StoredProcedures(LordenixCore core) { Core = core; }

        /// <summary>
        /// Nothing is cached between calls. Each call repeats the version lookup and regenerates
        /// every body, so the chosen segment routine and the spliced table names reflect the
        /// database and models at that moment, not at construction. How routines that already exist
        /// are compared or replaced is decided by the database layer, not here.
        /// </summary>
        public void CreateStoredProcedures()
        {
            // All routines go over in one call as a name-to-CREATE-text map. Building that map
            // here also runs the version lookup and constructs every model and update-script
            // object that the bodies need, so a failure in any of them stops the whole call before
            // anything is sent.
            Core.Database.CheckandCreateDatabaseFunctions(GetStoredProcedures());
        }

        /// <summary>
        /// Returns a new map on each call, keyed by routine name with CREATE statements as values.
        /// MasterQuery reads the key prefix: names starting with _asf_ are dropped as FUNCTION and
        /// all others as PROCEDURE, so any new function must be keyed with _asf_. A repeated key
        /// makes the collection initializer's Add throw ArgumentException while the map is being
        /// built. Both _as_CopySegmentToDORDERA bodies first return the ID of an existing segment
        /// model for the segment, so calling it again for a known segment inserts nothing.
        /// </summary>
        Dictionary<string, string> GetStoredProcedures()
        {
            // The version decides which body _as_CopySegmentToDORDERA gets. At 20 or above, the
            // routine first looks up the mSCOA account link on the segment. Below 20, it only
            // reads the user-defined columns on _etblGLSegment. Both bodies take the same
            // parameter and return a segment model ID, so _as_CopyAccountToDORDERA works with either
            // one.
            var version = new BLL.Helpers.CoreHelper(Core).GetCurrentVersion(BLL.Helpers.CoreHelper.EvolutionVersion.Minor);

            // After the existing-model check, the segment bodies branch on the segment number. A
            // segment numbered 0 to 5 takes its account number and GUID from the user-defined
            // columns. One above 5 gets a blank account number, breakdown number 0 and the empty
            // GUID. An unknown or NULL segment ID becomes -1 and the procedure returns 0. The
            // version 20 mSCOA path runs only if the imSCOAAccountID column exists and is above 0
            // for that segment. Breakdown example: account number 1234000, breakdown allowed,
            // highest InternalBreakDownNumber 2 for that parent GUID. The last three characters
            // become 003, giving 1234003 and number 3.
            var storedProceduresList = new Dictionary<string, string>
            {
                { "_as_CopyAccountToDORDERA", GetCopyAccountToDORDERA },
                { "_asf_TransposeMonths", BudgetTransposeFunction },
                { "_as_CopySegmentToDORDERA",
                    version >= 20 ? GetCopySegmentToDORDERAEvo20EndHigher
                                  : GetCopySegmentToDORDERAEvoLower20 },
                { "_as_DORDERA_ValidateDatabase6_1", CreateDatabaseValidation61StoredProcedure  },
                { "_as_DORDERA_ValidateDatabase6_2", CreateDatabaseValidation62StoredProcedure  },

                { "_as_sp_SyncMSCOAData", CreateCopyAllVersionToNewScoaStoredProcedure },
                { "_as_sp_SetSCOAActiveTable", CreateSetSCOAActiveTableStoredProcedure },
                { "_as_sp_SwitchSCOAType", CreateSwitchSCOAStoredProcedure },
                { "_as_sp_AddBudget", CreateAddBudgetStoredProcedure },
                { "_as_sp_YearEndBudgetType", CreateYearEndBudgetType },
                { "_as_DORDERA_UpdateAccountTypes", CreateUpdateAccountTypes },
                { "_as_sp_SwitchSageVersionSCOA", CreateSwitchSageSCOAStoredProcedure },
                { "_as_sp_SwitchDORDERAVersionSCOA", CreateSwitchDorderaScoaStoredProcedure },
                { "_as_sp_AutoCertainMapper", CreateAutoCertainMapper },
                { "_as_sp_PushBudgetsToSage", CreatePushBudgetsToSageStorecProcedure },
                { "_as_sp_ValidationSwitchScript", CreateValidationSwitchScript },
            };

            // Callers get their own map, so adding or removing entries after the return does not
            // change what the next call builds.
            return storedProceduresList;
        }


        /// <summary>
        /// _as_DORDERA_ValidateDatabase6_2: the validation that _as_sp_ValidationSwitchScript was made
        /// from (its header reads "Call: exec _as_DORDERA_ValidateDatabase6_2"), under its own name.
        /// </summary>
        internal string CreateDatabaseValidation62StoredProcedure => CreateValidationSwitchScript.Replace("CREATE PROCEDURE [dbo]._as_sp_ValidationSwitchScript", "CREATE PROCEDURE [dbo]._as_DORDERA_ValidateDatabase6_2");

        /// <summary>
        /// The CREATE PROCEDURE batch (the last one) of the latest _as_sp_PushBudgetsToSage update script.
        /// </summary>
        string CreatePushBudgetsToSageStorecProcedure => Regex.Split(new DORDERA.MEF.UpdateScripts.Version_62.Scripts.UpdatePushBudgetsToSage().UpdateScriptQuery, @"^\s*GO\s*$", RegexOptions.Multiline).Last();

        /// <summary>
        /// Drops and creates again every routine above, one batch each (split on GO), for the update
        /// scripts that restore the module's routines.
        /// </summary>
        internal string MasterQuery => string.Join(Environment.NewLine + "GO" + Environment.NewLine, GetStoredProcedures().SelectMany(p => new[]
        {
            $"IF OBJECT_ID(N'[dbo].[{p.Key}]') IS NOT NULL DROP {(p.Key.StartsWith("_asf_") ? "FUNCTION" : "PROCEDURE")} [dbo].[{p.Key}]",
            p.Value
        }));

        /// <summary>
        /// Spreads one budget line's twelve month columns over period IDs. The year start date
        /// comes through budget year and SDBIP goals and is moved to month end. The period dated on
        /// that day is the base P. Unpivoted row n is treated as calendar month n, January being 1.
        /// If n is below the start month it maps to P + 12 - (start month - n), otherwise to P + n
        /// - start month. For a year starting in July, July is P, December P + 5, January P + 6 and
        /// June P + 11. An unknown budget line gives no source row, so no rows.
        /// </summary>
        string BudgetTransposeFunction { get; } = @"
CREATE function [dbo].[_asf_TransposeMonths](@BudgetlineID Integer)
returns @BalancePerMonth table
([BudgetLineID] Integer,
[PeriodId] Integer,
[Amount] Decimal(18,2))
as
Begin
		--GetStartDate 	
		Declare @StartDate as Date
		Select @StartDate = (select
		SDBIPG.YearStartDate
		from dbo._as_DORDERA_BudgetLine BudL
		LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
		LEFT JOIN _as_DORDERA_SdbipGoals  SDBIPG on SDBIPG.ID = BudY.sdbipGoalsId
		where BudL.ID =@BudgetlineID)
		Select @StartDate =  EOMONTH(@StartDate)

	Begin
		insert into @BalancePerMonth 
		SELECT
		  @BudgetlineID,
		  Case 
			WHEN (row_number() over (order by (select NULL))) < Month(@StartDate) THEN
			
				((Select idPeriod from _etblPeriod where dperioddate =@StartDate) + 12 - (Month(@StartDate)- row_number() over (order by (select NULL))))
			 Else 
				((Select idPeriod from _etblPeriod where dperioddate =@StartDate) + row_number() over (order by (select NULL)) - Month(@StartDate))
		 END ,
		 tblPivot.Value
		FROM 
			(select 
			JanAmount,FebAmount,MarAmount,AprAmount,MayAmount,JunAmount,JulAmount,AugAmount,SepAmount,OctAmount,NovAmount,DecAmount from  _as_DORDERA_BudgetLine
			where id = @BudgetlineID) budgetline 
		UNPIVOT (Value For Property In (JanAmount, FebAmount, MarAmount,AprAmount,MayAmount,JunAmount,JulAmount,AugAmount,SepAmount,OctAmount,NovAmount,DecAmount)) as tblPivot
    end
return
end
";


        /// <summary>
        /// Copies one account into the account extension table for the given SDBIP ID, with Status
        /// fixed at 4. Each of the ten segment IDs goes through _as_CopySegmentToDORDERA first, so
        /// segment models exist before the account row points at them. Nothing checks for an
        /// existing account row, so calling this twice for the same account and SDBIP inserts two
        /// rows. An unknown AccountLink inserts nothing, but the segment routine still runs with
        /// NULL IDs.
        /// </summary>
        string GetCopyAccountToDORDERA => @"
--EXEC _as_CopyAccountToDORDERA 89, 5 --librarian wages
--EXEC _as_CopyAccountToDORDERA 111, 5 --librarian Medical
--EXEC _as_CopyAccountToDORDERA 140, 5 --librarian Pension
--EXEC _as_CopyAccountToDORDERA @AccountLink, @SdbipID


--IF OBJECT_ID('_as_CopyAccountToDORDERA', 'P') IS NOT NULL
--    DROP PROCEDURE _as_CopyAccountToDORDERA;

-- =============================================
-- Author:		Lordenix - Sample Developer
-- Create date: 22-05-2016
-- Description:	This procedure copies the relevant info into the DORDERA tables from the account/segment tables.
-- =============================================
CREATE PROCEDURE _as_CopyAccountToDORDERA 
	-- Add the parameters for the stored procedure here
	@AccountLink bigint
	,@SdbipID int
AS
BEGIN
	-- SET NOCOUNT ON added to prevent extra result sets from
	-- interfering with SELECT statements.
	SET NOCOUNT ON;

	--DECLARES:
		--Evo Segment IDs
	DECLARE @Segment0ID int
	DECLARE @Segment1ID int
	DECLARE @Segment2ID int
	DECLARE @Segment3ID int
	DECLARE @Segment4ID int
	DECLARE @Segment5ID int
	DECLARE @Segment6ID int
	DECLARE @Segment7ID int
	DECLARE @Segment8ID int
	DECLARE @Segment9ID int
		--DORDERA Segment Model IDs
	DECLARE @mSegment0ID int
	DECLARE @mSegment1ID int
	DECLARE @mSegment2ID int
	DECLARE @mSegment3ID int
	DECLARE @mSegment4ID int
	DECLARE @mSegment5ID int
	DECLARE @mSegment6ID int
	DECLARE @mSegment7ID int
	DECLARE @mSegment8ID int
	DECLARE @mSegment9ID int

    -- SELECT Segment IDs from Accounts table
	SELECT @Segment0ID = iGLSegment0ID,
			@Segment1ID = iGLSegment1ID,
			@Segment2ID = iGLSegment2ID,
			@Segment3ID = iGLSegment3ID,
			@Segment4ID = iGLSegment4ID,
			@Segment5ID = iGLSegment5ID,
			@Segment6ID = iGLSegment6ID,
			@Segment7ID = iGLSegment7ID,
			@Segment8ID = iGLSegment8ID,
			@Segment9ID = iGLSegment9ID
		FROM Accounts WHERE AccountLink = @AccountLink
		
		--Get SDBIP Segment Model IDs
	EXEC @mSegment0ID  = _as_CopySegmentToDORDERA @Segment0ID
	EXEC @mSegment1ID  = _as_CopySegmentToDORDERA @Segment1ID
	EXEC @mSegment2ID  = _as_CopySegmentToDORDERA @Segment2ID
	EXEC @mSegment3ID  = _as_CopySegmentToDORDERA @Segment3ID
	EXEC @mSegment4ID  = _as_CopySegmentToDORDERA @Segment4ID
	EXEC @mSegment5ID  = _as_CopySegmentToDORDERA @Segment5ID
	EXEC @mSegment6ID  = _as_CopySegmentToDORDERA @Segment6ID
	EXEC @mSegment7ID  = _as_CopySegmentToDORDERA @Segment7ID
	EXEC @mSegment8ID  = _as_CopySegmentToDORDERA @Segment8ID
	EXEC @mSegment9ID  = _as_CopySegmentToDORDERA @Segment9ID

	---NOW INSERT:
	INSERT INTO " + new BLL.Models.Budgeting.AccountExtension(Core).TableName + @"
           ([CreationDate],[LastUpdateDate],[SdbipId],[Status],[AccountId],[Name],[AccountType],[ReportCategory],[Description],[SegmentModel0Id],[SegmentModel1Id]
,[SegmentModel2Id],[SegmentModel3Id],[SegmentModel4Id],[SegmentModel5Id],[SegmentModel6Id],[SegmentModel7Id],[SegmentModel8Id],[SegmentModel9Id])   
	
           (SELECT
				GETDATE()
           ,GETDATE()
           ,@SdbipID
           ,4 --<Status, int,>
           ,A.AccountLink --<AccountId, int,>
           ,A.Master_Sub_Account
           ,A.iAccountType
           ,A.iReportCategoryID
           ,A.Description
           ,@mSegment0ID
           ,@mSegment1ID
           ,@mSegment2ID
           ,@mSegment3ID
           ,@mSegment4ID
           ,@mSegment5ID
           ,@mSegment6ID
           ,@mSegment7ID
           ,@mSegment8ID
           ,@mSegment9ID
		   FROM Accounts A WHERE AccountLink = @AccountLink
		   )

END
";

        //Use this stored procedure if evolution is v6.1-19.0
        string GetCopySegmentToDORDERAEvoLower20  => @"





--IF OBJECT_ID('_as_CopySegmentToDORDERA', 'P') IS NOT NULL
--    DROP PROCEDURE _as_CopySegmentToDORDERA;

-- =============================================
-- Author:		Lordenix - Sample Developer
-- Create date: 22-05-2016
-- Description:	This procedure copies the relevant info into the DORDERA tables from the account/segment tables.
-- Usage: EXEC _as_CopySegmentToDORDERA 21386
-- =============================================
CREATE PROCEDURE _as_CopySegmentToDORDERA 
	-- Add the parameters for the stored procedure here
	@SegmentID bigint
	--,@SdbipID int

AS
BEGIN
	-- SET NOCOUNT ON added to prevent extra result sets from
	-- interfering with SELECT statements.
	SET NOCOUNT ON;

	--DECLARES:
		DECLARE @SMID int --Segment Model ID

    --First, Check if the segment model exists. If that's the case. return the ID of the segment model.
	IF EXISTS(SELECT * FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE SegmentID = @SegmentID)
		BEGIN
			SELECT @SMID = (SELECT ID FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE SegmentID = @SegmentID)
			RETURN @SMID
		END
	--If not, create the segment model

	DECLARE @TT TABLE (ID bigint)
		--IF the mSCOAID link is not 0, then lookup data from scoa account table.
	
	
		--ELSE (mSCOAID link is 0), take the info from the UDFs in the Segment Table
	DECLARE @SegNo int
	SELECT @SegNo = COALESCE((SELECT iSegmentNo FROM _etblGLSegment WHERE idSegment = @SegmentID),-1)

	IF (@SegNo < 6 AND @SegNo >= 0)
		BEGIN
			INSERT INTO " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @"
			   ([CreationDate],[LastUpdateDate],[SegmentNumber],[Code],[Description],[AccountNumber],[NodeId],[NodeGuid],[BreakDownAllowed]
				,[InternalBreakDownNumber],[BreakDownSegmentParentId],[BreakDownSegmentParentGuid],[SegmentId])
				OUTPUT inserted.ID INTO @TT (ID)

				   SELECT 
				   GETDATE()
				   ,GETDATE()
				   ,iSegmentNo
				   ,cCode
				   ,cDescription
				   ,--ucGLSAccountNumber --UDF!
				   CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN 
					LEFT(ucGLSAccountNumber,LEN(ucGLSAccountNumber)-3) + RIGHT('000' + CAST(COALESCE((SELECT MAX(InternalBreakDownNumber) FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE BreakDownSegmentParentGuid = ucGLSGUID),0)+1 as varchar(3)),3)
					ELSE ucGLSAccountNumber END
				   ,0 --NO IDEA?
				   ,ucGLSGUID
				   ,0 --CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN 1 ELSE 0 END
				   ,--<InternalBreakDownNumber, int,>
				   CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN
					COALESCE((SELECT MAX(InternalBreakDownNumber) FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE BreakDownSegmentParentGuid = ucGLSGUID),0)+1
					ELSE 0 END
				   ,0 --<BreakDownSegmentParentId, bigint,>
				   ,--<BreakDownSegmentParentGuid, uniqueidentifier,>
				   CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN ucGLSGUID ELSE '00000000-0000-0000-0000-000000000000' END
				   ,idSegment
				   FROM _etblGLSegment WHERE idSegment = @SegmentID
			
				--RETURNING:
				SELECT TOP 1 @SMID = ID FROM @TT
				RETURN @SMID--ID!!!!
		END --@Seg<6
		ELSE IF @SegNo > 5--@Seg>5
			BEGIN
				INSERT INTO " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @"
			   ([CreationDate],[LastUpdateDate],[SegmentNumber],[Code],[Description],[AccountNumber],[NodeId],[NodeGuid],[BreakDownAllowed]
				,[InternalBreakDownNumber],[BreakDownSegmentParentId],[BreakDownSegmentParentGuid],[SegmentId])
				OUTPUT inserted.ID INTO @TT (ID)

				   SELECT 
				   GETDATE()
				   ,GETDATE()
				   ,iSegmentNo
				   ,cCode
				   ,cDescription
				   ,''--ucGLSAccountNumber --UDF!
				   ,0 --NO IDEA?
				   ,'00000000-0000-0000-0000-000000000000'
				   ,0 --CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN 1 ELSE 0 END
				   ,0 --<InternalBreakDownNumber, int,>
				   ,0 --<BreakDownSegmentParentId, bigint,>
				   ,'00000000-0000-0000-0000-000000000000'--<BreakDownSegmentParentGuid, uniqueidentifier,>
				   ,idSegment
				   FROM _etblGLSegment WHERE idSegment = @SegmentID
			
				--RETURNING:
				SELECT TOP 1 @SMID = ID FROM @TT
				RETURN @SMID--ID!!!!
			END

	--SHOULD NOT GET HERE:
	RETURN 0 --if here, something is wrong.
END
";


        //Use this stored procedure if evolution is v20.0 or higher
        string GetCopySegmentToDORDERAEvo20EndHigher => @"





--IF OBJECT_ID('_as_CopySegmentToDORDERA', 'P') IS NOT NULL
--    DROP PROCEDURE _as_CopySegmentToDORDERA;

-- =============================================
-- Author:		Lordenix - Sample Developer
-- Create date: 22-05-2016
-- Description:	This procedure copies the relevant info into the DORDERA tables from the account/segment tables.
-- Usage: EXEC _as_CopySegmentToDORDERA 21386
-- =============================================
CREATE PROCEDURE _as_CopySegmentToDORDERA 
	-- Add the parameters for the stored procedure here
	@SegmentID bigint
	--,@SdbipID int

AS
BEGIN
	-- SET NOCOUNT ON added to prevent extra result sets from
	-- interfering with SELECT statements.
	SET NOCOUNT ON;

	--DECLARES:
		DECLARE @SMID int --Segment Model ID

    --First, Check if the segment model exists. If that's the case. return the ID of the segment model.
	IF EXISTS(SELECT * FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE SegmentID = @SegmentID)
		BEGIN
			SELECT @SMID = (SELECT ID FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE SegmentID = @SegmentID)
			RETURN @SMID
		END
	--If not, create the segment model

	DECLARE @TT TABLE (ID bigint)
		--IF the mSCOAID link is not 0, then lookup data from scoa account table.
	IF EXISTS(SELECT * FROM sys.columns WHERE Name = N'imSCOAAccountID' AND Object_ID = Object_ID(N'_etblGLSegment'))
			BEGIN
				-- Column Exists
				IF (SELECT imSCOAAccountID FROM _etblGLSegment WHERE idSegment = @SegmentID) > 0
					BEGIN
						--Get info from SCOA Accounts table
						INSERT INTO " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @"
						   ([CreationDate],[LastUpdateDate],[SegmentNumber],[Code],[Description],[AccountNumber],[NodeId],[NodeGuid],[BreakDownAllowed]
							,[InternalBreakDownNumber],[BreakDownSegmentParentId],[BreakDownSegmentParentGuid],[SegmentId])
							OUTPUT inserted.ID INTO @TT (ID)

							   SELECT 
							   GETDATE()
							   ,GETDATE()
							   ,S.iSegmentNo
							   ,S.cCode
							   ,S.cDescription
							   ,--ucGLSAccountNumber --UDF!
							   CASE WHEN MM.BreakDownAllowed = 'Yes' THEN 
								LEFT(MM.AccountNumber,LEN(MM.AccountNumber)-3) + RIGHT('000' + CAST(COALESCE((SELECT MAX(InternalBreakDownNumber) FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE BreakDownSegmentParentGuid = MM.SCOAId),0)+1 as varchar(3)),3)
								ELSE MM.AccountNumber END
							   ,0 --NO IDEA?
							   ,MM.SCOAId
							   ,0 --CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN 1 ELSE 0 END
							   ,--<InternalBreakDownNumber, int,>
							   CASE WHEN MM.BreakDownAllowed = 'Yes' THEN
								COALESCE((SELECT MAX(InternalBreakDownNumber) FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE BreakDownSegmentParentGuid = MM.SCOAId),0)+1
								ELSE 0 END
							   ,0 --<BreakDownSegmentParentId, bigint,>
							   ,--<BreakDownSegmentParentGuid, uniqueidentifier,>
							   CASE WHEN MM.BreakDownAllowed = 'Yes' THEN MM.SCOAId ELSE '00000000-0000-0000-0000-000000000000' END
							   ,idSegment
							   FROM _etblGLSegment S
								LEFT JOIN _etblGLmSCOAAccounts MM ON S.imSCOAAccountID = MM.idGLmSCOAAccount
								WHERE idSegment = @SegmentID
						
						--RETURNING:
						SELECT TOP 1 @SMID = ID FROM @TT
						RETURN @SMID--ID!!!!
					END
			END
	
	
		--ELSE (mSCOAID link is 0), take the info from the UDFs in the Segment Table
	DECLARE @SegNo int
	SELECT @SegNo = COALESCE((SELECT iSegmentNo FROM _etblGLSegment WHERE idSegment = @SegmentID),-1)

	IF (@SegNo < 6 AND @SegNo >= 0)
		BEGIN
			INSERT INTO " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @"
			   ([CreationDate],[LastUpdateDate],[SegmentNumber],[Code],[Description],[AccountNumber],[NodeId],[NodeGuid],[BreakDownAllowed]
				,[InternalBreakDownNumber],[BreakDownSegmentParentId],[BreakDownSegmentParentGuid],[SegmentId])
				OUTPUT inserted.ID INTO @TT (ID)

				   SELECT 
				   GETDATE()
				   ,GETDATE()
				   ,iSegmentNo
				   ,cCode
				   ,cDescription
				   ,--ucGLSAccountNumber --UDF!
				   CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN 
					LEFT(ucGLSAccountNumber,LEN(ucGLSAccountNumber)-3) + RIGHT('000' + CAST(COALESCE((SELECT MAX(InternalBreakDownNumber) FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE BreakDownSegmentParentGuid = ucGLSGUID),0)+1 as varchar(3)),3)
					ELSE ucGLSAccountNumber END
				   ,0 --NO IDEA?
				   ,ucGLSGUID
				   ,0 --CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN 1 ELSE 0 END
				   ,--<InternalBreakDownNumber, int,>
				   CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN
					COALESCE((SELECT MAX(InternalBreakDownNumber) FROM " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @" WHERE BreakDownSegmentParentGuid = ucGLSGUID),0)+1
					ELSE 0 END
				   ,0 --<BreakDownSegmentParentId, bigint,>
				   ,--<BreakDownSegmentParentGuid, uniqueidentifier,>
				   CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN ucGLSGUID ELSE '00000000-0000-0000-0000-000000000000' END
				   ,idSegment
				   FROM _etblGLSegment WHERE idSegment = @SegmentID
			
				--RETURNING:
				SELECT TOP 1 @SMID = ID FROM @TT
				RETURN @SMID--ID!!!!
		END --@Seg<6
		ELSE IF @SegNo > 5--@Seg>5
			BEGIN
				INSERT INTO " + new BLL.Models.Budgeting.SegmentModel(Core).TableName + @"
			   ([CreationDate],[LastUpdateDate],[SegmentNumber],[Code],[Description],[AccountNumber],[NodeId],[NodeGuid],[BreakDownAllowed]
				,[InternalBreakDownNumber],[BreakDownSegmentParentId],[BreakDownSegmentParentGuid],[SegmentId])
				OUTPUT inserted.ID INTO @TT (ID)

				   SELECT 
				   GETDATE()
				   ,GETDATE()
				   ,iSegmentNo
				   ,cCode
				   ,cDescription
				   ,''--ucGLSAccountNumber --UDF!
				   ,0 --NO IDEA?
				   ,'00000000-0000-0000-0000-000000000000'
				   ,0 --CASE WHEN ucGLSBreakDownAllowed = 'Yes' THEN 1 ELSE 0 END
				   ,0 --<InternalBreakDownNumber, int,>
				   ,0 --<BreakDownSegmentParentId, bigint,>
				   ,'00000000-0000-0000-0000-000000000000'--<BreakDownSegmentParentGuid, uniqueidentifier,>
				   ,idSegment
				   FROM _etblGLSegment WHERE idSegment = @SegmentID
			
				--RETURNING:
				SELECT TOP 1 @SMID = ID FROM @TT
				RETURN @SMID--ID!!!!
			END

	--SHOULD NOT GET HERE:
	RETURN 0 --if here, something is wrong.
END
";
    }
}
