/*
 * Carries no scripts for database version 4. Instead, CanRunUpdateScripts itself stores a new
 * BreakdownPrefix template through the Settings model and always returns true.
 */
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.BLL.Models;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._04._11
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10411 : UpdateVersion
    {
        public UpdateVersionV10411()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>();
        }

        public override string ApplicationVersion => "1.04.11";

        public override int DatabaseVersion => 4;

        public override bool CanRunUpdateScripts()
        {
            //the new values will be {_as_DORDERA_MunicipalSettings.MunicipalDemarcationCode}_{IdpId._as_DORDERA_Idp.Code}_'
            Settings setting = new() { BreakdownPrefix = "{_as_DORDERA_MunicipalSettings.MunicipalDemarcationCode}_{IdpId._as_DORDERA_Idp.Code}_" };
            // The save happens inside the check, so every call to CanRunUpdateScripts writes the
            // setting again. Because the script list is empty, this save is the whole of this
            // version's change.
            setting.Save();

            return true;
        }
    }
}
