/*
 * Describes one update script with run order 7 and a fixed display name, taking its SQL text from
 * a property of StoredProcedures.
 */
namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts
{
  using System.Diagnostics.CodeAnalysis;

  [ExcludeFromCodeCoverage]
  public partial class CreateValidateDatabase62StoredProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
  {
    public int UpdateScriptRunOrder
    {
      get { return 7; }
    }

    public string UpdateScriptName
    {
      get { return "Create the _as_DORDERA_ValidateDatabase6_2 stored procedure"; }
    }

    /// <summary>
    /// Each read builds a new StoredProcedures instance and nothing is cached here.
    /// </summary>
    public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
  }
}
