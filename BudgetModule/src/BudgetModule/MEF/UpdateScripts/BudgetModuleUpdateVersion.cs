using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts
{
  /// <summary>
  /// Base of the budget module's update versions. Runs the scripts like UpdateVersion does, and
  /// also honours IBatchScript (the query is split on its GO lines and each batch runs on its own),
  /// ICustomDatabaseScript (the script runs against CustomDatabase) and IReturnable (the result
  /// table is handed to ReturnHandler).
  /// </summary>
  public abstract class BudgetModuleUpdateVersion : UpdateVersion
  {
    private static readonly Regex GoSeparator = new Regex(@"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);

    public override void RunUpdateScripts()
    {
      if (UpdateScripts == null || !CanRunUpdateScripts())
      {
        return;
      }

      foreach (var updateScript in UpdateScripts.OrderBy(s => s.UpdateScriptRunOrder))
      {
        try
        {
          var database = (updateScript as ICustomDatabaseScript)?.CustomDatabase ?? ModelCoreProviderHelper.CoreFetcher().Database;
          var parameters = updateScript.Parameters ?? new Dictionary<string, object>();
          var batches = (updateScript as IBatchScript)?.IsBatchScript == true
            ? GoSeparator.Split(updateScript.UpdateScriptQuery).Where(b => !string.IsNullOrWhiteSpace(b))
            : new[] { updateScript.UpdateScriptQuery };

          foreach (var batch in batches)
          {
            if (updateScript is IReturnable returnable && returnable.ExpectDataTable)
            {
              returnable.ReturnHandler(database.FillTable(batch, parameters));
            }
            else
            {
              database.Run(batch, parameters);
            }
          }
        }
        catch (Exception e)
        {
          ModelCoreProviderHelper.CoreFetcher().LogManager.Write($"Error occured while executing the following script: {updateScript.UpdateScriptName}.", "Upgrade error");
          ModelCoreProviderHelper.CoreFetcher().LogManager.Write(e, "Upgrade error");
          throw;
        }
      }
    }
  }
}
