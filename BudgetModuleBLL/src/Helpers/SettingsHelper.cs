/*
 * Builds a Settings object from the core and loads it in the constructor, so GetBudgetPushStyle
 * returns the BudgetPushStyle of that loaded instance.
 */
using Lordenix;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Helpers
{
    public class SettingsHelper
    {
        private readonly Settings settings;
        public SettingsHelper(LordenixCore core)
        {
            settings = new Settings(core);
            settings.Load();
        }
        public Enums.Enums.BudgetPushStyle GetBudgetPushStyle()
        {
            return settings.BudgetPushStyle;
        }
    }
}
