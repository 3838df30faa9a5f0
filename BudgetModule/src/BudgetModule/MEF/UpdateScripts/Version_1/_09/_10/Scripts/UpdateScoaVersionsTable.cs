/*
 * Resets SCOA version settings as the first step of the 1.09.10 update. It deletes every row with
 * ID above 2 from the SCOA database's _as_SCOA_ScoaVersions and renames rows 1 and 2 to mSCOA_V6.1
 * and mSCOA_V6.2, with internal versions 1 and 2 and their table names. It also stamps SCOAVersion
 * 1 on every row of five budget tables. It then upserts two municipal settings:
 * CurrentSCOAVersionId as '1', and CurrentBudgetYear.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateScoaVersionsTable : IUpdateScripts
    {
        /// <summary>
        /// Run order 1 places this ahead of the procedure drop at 2.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get { return 1; }
        }

        public string UpdateScriptName
        {
            get { return "Update the SCOA versions table and set some defaults"; }
        }

        public string UpdateScriptQuery
        {
            get { return @"DELETE FROM [SCOA].[dbo].[_as_SCOA_ScoaVersions] where ID > 2
UPDATE[SCOA].[dbo].[_as_SCOA_ScoaVersions] set Name = 'mSCOA_V6.1', InternalVersion = 1, ScoaTableName = 'SCOA_V6_1' where id = 1
UPDATE[SCOA].[dbo].[_as_SCOA_ScoaVersions] set Name = 'mSCOA_V6.2', InternalVersion = 2, ScoaTableName = 'SCOA_V6_2' where id = 2
UPDATE _as_DORDERA_CategoryDefault set SCOAVersion = 1
UPDATE _as_DORDERA_OpeningBalance set SCOAVersion = 1
UPDATE _as_DORDERA_Sdbip set SCOAVersion = 1
UPDATE _as_DORDERA_SegmentDefault set SCOAVersion = 1
UPDATE _as_DORDERA_VirementBatch set SCOAVersion = 1
-- Set current SCOA version
IF (SELECT COUNT(*) FROM dbo._as_DORDERA_MunicipalSettings WHERE Name = 'CurrentSCOAVersionId') <> 0
BEGIN
	UPDATE dbo._as_DORDERA_MunicipalSettings
	SET
		[Value] = '1'-- varchar
   WHERE Name = 'CurrentSCOAVersionId'
END
ELSE BEGIN
	INSERT INTO dbo._as_DORDERA_MunicipalSettings
	(
		Name,
		[Value]
	)

	VALUES
	(
		'CurrentSCOAVersionId', -- Name - varchar
		'1' -- Value - varchar
	)
END

-- Get the current budget year that starts in 2017
DECLARE @YearId VARCHAR(10) = (SELECT CAST(idYear as VARCHAR(10)) FROM dbo._etblPeriodYear WHERE YEAR(dYearStartDate) = 2017)

-- Set current budget year
IF (SELECT COUNT(*) FROM dbo._as_DORDERA_MunicipalSettings WHERE Name = 'CurrentBudgetYear') <> 0
BEGIN
	UPDATE dbo._as_DORDERA_MunicipalSettings
	SET
		[Value] = @YearId
   WHERE Name = 'CurrentBudgetYear'
END
ELSE BEGIN
	INSERT INTO dbo._as_DORDERA_MunicipalSettings
	(
		Name,
		[Value]
	)

	VALUES
	(
		'CurrentBudgetYear', -- Name - varchar
		@YearId
	)
END"; }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
