/*
 * Supplies one database update script through the IUpdateScripts properties: a fixed run order, a
 * display name, the SQL text and an empty parameter set. The SQL text creates the stored procedure
 * _as_sp_SwitchSageVersionSCOA, which moves Sage account master data to the SCOA version given in
 * @NewSCOAversionID. Inside it, the current version is read from _as_DORDERA_MunicipalSettings,
 * accounts are rewritten from their stored row for the new version, flags and settings are brought
 * in line, and account types are refreshed through another procedure. Each getter builds its value
 * afresh on every read, and the class keeps no state.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;




namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    /// <summary>
    /// ExcludeFromCodeCoverage keeps this class out of code coverage results, since it only returns
    /// constant SQL text and values.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public  class UpdateScoaVersionSage : IUpdateScripts
    {
        /// <summary>
        /// Run order of this script among the update scripts that share its version namespace.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get
            {
                // A constant 5, so the position never changes between reads or runs.
                return 5;
            }
        }

        /// <summary>
        /// Readable name for this script, separate from the SQL it carries.
        /// </summary>
        public string UpdateScriptName
        {
            get
            {
               
                // This is only a label string and is never run as SQL.
                return "Updates the SCOA version switch for Sage script";
            }
        }

        /// <summary>
        /// The procedure truncates the copied values to fit the Accounts columns: codes to 91
        /// characters, descriptions to 255 and the SCOA account texts to 250. Each of the six SCOA
        /// lookups is reached in two hops, from the segment code stored for the new version to
        /// _etblGLSegment and then from that segment's GUID to ActiveSCOAVersion. Because all of
        /// these are LEFT JOINs, a missing segment or SCOA row leaves the matching code and
        /// description columns NULL instead of skipping the account.
        /// </summary>
        public string UpdateScriptQuery
        {
            // ActiveAccount is set to 1 only for accounts whose uiSCOAVersion differs from the
            // stored current version; all others keep their flag. For example, if the stored
            // version is 2 and the switch goes to 3, an account still on version 1 is made active
            // again, while an account on version 2 keeps its flag. @SwitchToVersionTable is read
            // from SCOA.dbo._as_SCOA_ScoaVersions by the new ID and is passed to
            // _as_DORDERA_UpdateAccountTypes with @SwitchSystem set to 'Sage'. The last step sets
            // imSCOAAccountID on every segment except number 6; where no SCOA account matches the
            // node GUID and version, it is set to NULL.
            get
            {
                // Installs the procedure but does not run it, so no accounts change during the
                // upgrade. Because this is a plain CREATE PROCEDURE, it fails if the procedure
                // already exists. Inside the procedure, the order of steps matters. Accounts are
                // moved first, and only those with a row for the new version in
                // _as_DORDERA_AccountsAllVersions change, because the WHERE clause drops the
                // unmatched left-join rows. The active flags in the all-versions table are set
                // next, from each account's uiSCOAVersion. That step only gives the right flags
                // after the move, since it marks a version row active only when an account
                // currently sits on that version. The stored current version is updated before
                // account types are refreshed. Accounts left on any other version are then set
                // inactive, and segments are linked to their SCOA accounts last.
                return
                  @"-- =============================================
-- Author:		Pat Sample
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
	Print 'Update Account Types'
		EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion =  @SwitchToVersionTable,@SwitchSystem = 'Sage'
	Print 'Update Account Types - Done'
	--Now set all the accounts inactive, that are not mapped to the version:
	UPDATE A SET A.ActiveAccount = 0 from  Accounts A
		WHERE uiSCOAVersion <> @NewSCOAversionID

	--Need to show the Sage edit scree,
	UPDATE S SET S.imSCOAAccountID = A.idGLmSCOAAccount from  _etblGLSegment S
		LEFT JOIN _as_DORDERA_SegmentModel SM on s.idSegment = SM.SegmentId AND S.uiSCOAVersion =SM.SCOAVersion
		LEFT JOIN	_etblGLmSCOAAccounts A on A.SCOAId = SM.NodeGuid AND	A.NextSubAccountNumber = SM.SCOAVersion
		WHERE S.iSegmentNo <> 6

END";
            }
        }

        /// <summary>
        /// This script binds no parameters to its SQL.
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            get
            {
               
                // A new empty dictionary is built on each read, so a caller that adds entries to
                // it changes no later result.
                return new Dictionary<string, object>
                {
                    
                };
            }
        }
    }
}
