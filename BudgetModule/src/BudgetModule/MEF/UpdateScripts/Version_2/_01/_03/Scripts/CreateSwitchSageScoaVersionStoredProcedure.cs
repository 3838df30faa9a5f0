using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._03.Scripts
{
    /// <summary>
    /// Holds only SQL text, so there is no C# logic to cover.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CreateSwitchSageScoaVersionStoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// Runs fourth among this version's scripts. The procedure it creates calls
        /// _as_DORDERA_UpdateAccountTypes, which is resolved when the procedure runs, not when it is
        /// created.
        /// </summary>
        public int UpdateScriptRunOrder => 4;
        public string UpdateScriptName => "Create the _as_sp_SwitchSageVersionSCOA stored procedure";

        /// <summary>
        /// Steps run in a fixed order. Accounts are rewritten first, then the active flags in
        /// _as_DORDERA_AccountsAllVersions are set by matching on uiSCOAVersion, so the flags only
        /// reflect the switch if they come after the rewrite. The rewrite only touches accounts
        /// that have a row for the new version. Any other account keeps its old uiSCOAVersion,
        /// which the last update then uses to set ActiveAccount to 0. A segment code with no match
        /// in _etblGLSegment leaves its segment ID and long code empty, but the account row is
        /// still updated. Text is cut to 91, 255 or 250 characters before it is stored. In the flag
        /// update, the full outer join gives 1 to an all-versions row that matches an account on
        /// the same version, and 0 to every other all-versions row. The settings row is updated
        /// only if a row named CurrentSageSCOAVersionId already exists.
        /// </summary>
        public string UpdateScriptQuery => @"-- =============================================
-- Author:		Jane Roe
-- Author:		Lordenix B.V.
-- Description:	This Stored procedure will switch the masterdata to a different SCOA version SAGE ONLY!!!:
-- Call: Exec _as_sp_SwitchSageVersionSCOA  @SwitchToVersion = 2
-- Call: Exec _as_sp_SwitchSageVersionSCOA  @SwitchToVersion =1
-- =============================================

CREATE PROCEDURE [dbo]._as_sp_SwitchSageVersionSCOA
@NewSCOAversionID int		-- 1,2,3,4,5
AS
SET NOCOUNT ON
BEGIN

--Variables
DECLARE @SageSCOAVersionID as INT		-- Get from _as_DORDERA_MunicipalSettings --CurrentSageSCOAVersionId
DECLARE @SwitchToVersionTable as Varchar(15) -- Scoa table name needed for AT's

--Setting Variables
SELECT @SageSCOAVersionID = (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentSageSCOAVersionId')	-- Global DORDERA settings table
SELECT @SwitchToVersionTable = (SELECT ScoaTableName from SCOA.dbo._as_SCOA_ScoaVersions where ID  = @NewSCOAversionID)

		--Update the Sage Accounts.
	--We can just use the _as_DORDERA_accountExtension to update all the values.
	UPDATE A
		SET
			A.Master_Sub_account = LEFT(AV.Master_Sub_Account,91),
			A.Account = Left(AV.Master_Sub_Account,91),
			A.Description = left(AV.Description,255),
			A.iGLSegment0ID = SM0.idSegment,
			A.iGLSegment1ID = SM1.idSegment,
			A.iGLSegment2ID = SM2.idSegment,
			A.iGLSegment3ID = SM3.idSegment,
			A.iGLSegment4ID = SM4.idSegment,
			A.iGLSegment5ID = SM5.idSegment,
			A.iGLSegment6ID = SM6.idSegment,
			A.cExtDescription = LEFT(AV.Description,255),
			A.ucGLProjectGuidCode = CAST(COALESCE(SCOA0.ScoaID,'00000000-0000-0000-0000-000000000000') as VARCHAR(36)),			--A.ucGLProjectGuidCode =
			A.ucGLLongProjectCode =SCOA0.accountnumber,	--A.ucGLLongProjectCode
			A.ucGLLongProjectCodeDescription = LEFT(SCOA0.SCOAAccount,250),		--A.ucGLLongProjectCodeDescription

			A.ucGLitemGuidCode=  CAST(COALESCE(SCOA1.ScoaID,'00000000-0000-0000-0000-000000000000') as VARCHAR(36)),	--A.ucGLProjectGuidCode =
			A.ucGLLongItemCode = SCOA1.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongItemCodeDescription = LEFT(SCOA1.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription

			A.ucGLFunctionGuidCode =  CAST(COALESCE(SCOA3.ScoaID,'00000000-0000-0000-0000-000000000000') as VARCHAR(36)),	--A.ucGLProjectGuidCode =
			A.ucGLLongFunctionCode = SCOA3.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongFunctionCodeDescription = LEFT(SCOA3.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription


			A.ucGLFundGuidCode = CAST(COALESCE(SCOA2.ScoaID,'00000000-0000-0000-0000-000000000000') as VARCHAR(36)),	--A.ucGLProjectGuidCode =
			A.ucGLLongFundCode = SCOA2.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongFundCodeDescription =  LEFT(SCOA2.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription

			A.ucGLRegionGuidCode = CAST(COALESCE(SCOA4.ScoaID,'00000000-0000-0000-0000-000000000000') as VARCHAR(36)),	--A.ucGLProjectGuidCode =
			A.ucGLLongRegionalCode = SCOA4.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongRegionalCodeDescription = LEFT(SCOA4.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription

			A.ucGLCOstGuidCode = CAST(COALESCE(SCOA5.ScoaID,'00000000-0000-0000-0000-000000000000') as VARCHAR(36)),	--A.ucGLProjectGuidCode =
			A.ucGLLongCostingCode = SCOA5.accountnumber, --A.ucGLLongProjectCode
			A.ucGLLongcostingCodeDescription =  LEFT(SCOA5.SCOAAccount,250),	--A.ucGLLongProjectCodeDescription
			A.ActiveAccount = CASE WHEN A.uiSCOAVersion <> @SageSCOAVersionID THEN 1 ELSE A.ActiveAccount END,	--Left inactive by an earlier switch
			a.uiSCOAVersion = @NewSCOAversionID
	FROM Accounts A
	LEFT JOIN _as_DORDERA_AccountsAllVersions AV on AV.Accountlink = A.Accountlink AND AV.SCOAVersion = @NewSCOAversionID
	LEFT JOIN _etblGLSegment SM0 on SM0.cCode = AV.cGLSegment0Code and SM0.uiSCOAVersion = @NewSCOAversionID
	LEFT JOIN _etblGLSegment SM1 on SM1.cCode = AV.cGLSegment1Code and SM1.uiSCOAVersion = @NewSCOAversionID
	LEFT JOIN _etblGLSegment SM2 on SM2.cCode = AV.cGLSegment2Code and SM2.uiSCOAVersion = @NewSCOAversionID
	LEFT JOIN _etblGLSegment SM3 on SM3.cCode = AV.cGLSegment3Code and SM3.uiSCOAVersion = @NewSCOAversionID
	LEFT JOIN _etblGLSegment SM4 on SM4.cCode = AV.cGLSegment4Code and SM4.uiSCOAVersion = @NewSCOAversionID
	LEFT JOIN _etblGLSegment SM5 on SM5.cCode = AV.cGLSegment5Code and SM5.uiSCOAVersion = @NewSCOAversionID
	LEFT JOIN _etblGLSegment SM6 on SM6.cCode = AV.cGLSegment6Code
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA0 on  Scoa0.SCOAId = COALESCE(SM0.ucGLSGUID,'00000000-0000-0000-0000-000000000000')
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA1 on  Scoa1.SCOAId = COALESCE(SM1.ucGLSGUID,'00000000-0000-0000-0000-000000000000')
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA2 on  Scoa2.SCOAId = COALESCE(SM2.ucGLSGUID,'00000000-0000-0000-0000-000000000000')
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA3 on  Scoa3.SCOAId = COALESCE(SM3.ucGLSGUID,'00000000-0000-0000-0000-000000000000')
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA4 on  Scoa4.SCOAId = COALESCE(SM4.ucGLSGUID,'00000000-0000-0000-0000-000000000000')
	LEFT JOIN [SCOA].dbo.[ActiveSCOAVersion] SCOA5 on  Scoa5.SCOAId = COALESCE(SM5.ucGLSGUID,'00000000-0000-0000-0000-000000000000')
	--Only update those that we canL:
		WHERE AV.scoaversion = @NewSCOAversionID
		--SET the active flag in the Allversion table:
		--Accounts:
		UPDATE AAll
			SET AAll.active = CASE WHEN A.accountlink IS NULL THEN 0 ELSE 1 END
	
		FROM Accounts A
		FULL OUTER JOIN  _as_DORDERA_AccountsAllVersions AAll on A.accountlink = AAll.accountlink AND A.uiSCOAVersion = AAll.SCOAVersion
		
		UPDATE  _as_DORDERA_MunicipalSettings  SET Value =  @NewSCOAversionID where Name = 'CurrentSageSCOAVersionId'

	--TODO add sage
	EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion =  @SwitchToVersionTable,@SwitchSystem = 'Sage'

	--Now set all the accounts inactive, that are not mapped to the version:
	UPDATE A SET A.ActiveAccount = 0 from  Accounts A
		WHERE uiSCOAVersion <> @NewSCOAversionID
END";
        /// <summary>
        /// Empty, because the script text takes no parameters. A new dictionary is built on each
        /// read.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
