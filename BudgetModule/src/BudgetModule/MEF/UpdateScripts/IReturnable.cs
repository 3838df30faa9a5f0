/*
 * Lets an update script say whether it expects a result table and receive that table.
 */
using System.Data;

namespace BudgetModule.MEF.UpdateScripts
{
  public interface IReturnable
  {
    bool ExpectDataTable { get; }
    void ReturnHandler(DataTable table);
  }
}
