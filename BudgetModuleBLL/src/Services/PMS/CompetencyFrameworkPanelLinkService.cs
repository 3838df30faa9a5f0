/*
 * Exposes the generic controller operations for competency framework panel links, adding no
 * behaviour beyond passing the core to the base.
 */
using System.ComponentModel.Composition;

using Lordenix.Data;
using Lordenix.DataAwareObject;

using TorviVan.Controllers;

using Lordenix.Helpers.Extentions;
using ElriDex.Enums;
using ElriDex.Models;

using BudgetModule.BLL.Models.PMS;

namespace BudgetModule.BLL.Services.PMS
{
    public class CompetencyFrameworkPanelLinkService : BaseController<CompetencyFrameworkPanelLink>
    {
        public CompetencyFrameworkPanelLinkService(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
