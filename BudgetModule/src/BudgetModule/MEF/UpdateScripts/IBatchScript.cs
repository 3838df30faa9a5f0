/*
 * Defines flags that update scripts can expose: whether they run as a batch, and a custom database
 * to run against.
 */
using Lordenix.Data.Databases;

namespace BudgetModule.MEF.UpdateScripts
{
  public interface IBatchScript
  {
    bool IsBatchScript { get; }
  }

  internal interface ICustomDatabaseScript
  {
    IDatabaseObject CustomDatabase { get; }
  }
}
