/*
 * Has no scripts for database version 7. CanRunUpdateScripts turns ValidateAccounts on by saving a
 * new Settings object, and always returns true.
 */
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.BLL.Models;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._06._04
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10604 : UpdateVersion
    {
        public UpdateVersionV10604()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>();
        }

        public override string ApplicationVersion => "1.06.04";

        public override int DatabaseVersion => 7;

        public override bool CanRunUpdateScripts()
        {
            Settings settings = new() { ValidateAccounts = true };
            // The save runs whenever the check is evaluated, so ValidateAccounts is set back to
            // true on every call.
            settings.Save();

            return true;//run all
        }
    }
}
