/*
 * Provides the generic controller operations for competency groups, with only a constructor that
 * hands the core to the base.
 */
using System.ComponentModel.Composition;

using Lordenix.Data;
using Lordenix.DataAwareObject;

using TorviVan.Controllers;

using ElriDex.Enums;
using ElriDex.Models;

using BudgetModule.BLL.Models.PMS;

namespace BudgetModule.BLL.Services.PMS
{
    public class CompetencyGroupService : BaseController<CompetencyGroup>
    {
        public CompetencyGroupService(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
