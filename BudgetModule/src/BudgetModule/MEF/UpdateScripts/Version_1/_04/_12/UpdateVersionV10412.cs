/*
 * Follows the same pattern as 1.04.11 for database version 5. There are no scripts, and the check
 * saves a BreakdownPrefix template ending in {Code} instead of the IdpId path, then returns true.
 */
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.BLL.Models;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._04._12
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10412 : UpdateVersion
    {
        public UpdateVersionV10412()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>();
        }

        public override string ApplicationVersion => "1.04.12";

        public override int DatabaseVersion => 5;

        public override bool CanRunUpdateScripts()
        {
            //the new values will be {_as_DORDERA_MunicipalSettings.MunicipalDemarcationCode}_{Code}_'
            Settings setting = new() { BreakdownPrefix = "{_as_DORDERA_MunicipalSettings.MunicipalDemarcationCode}_{Code}_" };
            // This save also runs on every evaluation of the check, not once per database.
            setting.Save();

            return true;//run all
        }
    }
}
