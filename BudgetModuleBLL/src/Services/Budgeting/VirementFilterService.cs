/*
 * Provides generic base controller operations for virement segment filters; the batch service
 * saves filters through it.
 */
using Lordenix;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class VirementFilterService : BaseController<VirementSegmentFilter>
    {
        public VirementFilterService(LordenixCore core) : base(core)
        {
        }
    }
}
