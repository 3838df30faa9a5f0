/*
 * Changes the SCOA database as a side effect of reading UpdateScriptQuery. It adds the FullVersion
 * column only when COL_LENGTH reports it missing, and sets its values by InternalVersion. It then
 * hands the update framework a no-op query. Every read of the property runs these statements
 * again, and both steps can safely be repeated.
 */
using System.Collections.Generic;
using Lordenix;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Helpers;

namespace DORDERA.MEF.UpdateScripts.Version_55.Scripts
{
  public class UpdateScoaTable : IUpdateScripts, BudgetModule.MEF.UpdateScripts.IBatchScript
  {
    public int UpdateScriptRunOrder => 1;
    public string UpdateScriptName => "Update SCOA table";

    public string UpdateScriptQuery
    {
      get
      {
        LordenixCore core = ModelCoreProviderHelper.CoreFetcher();
        SQLDatabaseObjectParallel scoaDatabase = new ScoaDatabaseHelper(core).GetScoaDb(core);

        scoaDatabase.Run(@"
IF(SELECT COL_LENGTH('_as_SCOA_ScoaVersions', 'FullVersion')) IS  NULL
BEGIN
	ALTER TABLE _as_SCOA_ScoaVersions
	ADD FullVersion VARCHAR(10)
END");
        scoaDatabase.Run(@"
UPDATE _as_SCOA_ScoaVersions
SET FullVersion = '61'
WHERE InternalVersion = 1

UPDATE _as_SCOA_ScoaVersions
SET FullVersion = '62'
WHERE InternalVersion = 2

UPDATE _as_SCOA_ScoaVersions
SET FullVersion = '63'
WHERE InternalVersion = 3

UPDATE _as_SCOA_ScoaVersions
SET FullVersion = '64'
WHERE InternalVersion = 4");

        // The real work is already done above, so the framework receives a query with no effect.
        return "SELECT 0";
      }
    }

    public Dictionary<string, object> Parameters => new Dictionary<string, object> { };
    public bool IsBatchScript => true;
  }
}
