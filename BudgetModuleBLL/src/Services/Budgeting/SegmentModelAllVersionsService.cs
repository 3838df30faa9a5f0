/*
 * Exposes the generic base controller operations for SegmentModelAllVersions records with no added
 * behaviour.
 */
using Lordenix;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class SegmentModelAllVersionsService : BaseController<SegmentModelAllVersions>
    {
        public SegmentModelAllVersionsService(LordenixCore core) : base(core)
        {
        }
    }
}
