/*
 * Provides generic base controller operations for virement lines; the batch service saves and
 * deletes lines through it.
 */
using Lordenix;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class VirementLineService : BaseController<VirementLine>
    {
        public VirementLineService(LordenixCore core) : base(core)
        {
        }
    }
}
