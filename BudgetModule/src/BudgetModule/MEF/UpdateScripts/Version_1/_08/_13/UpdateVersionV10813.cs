/*
 * Groups the nine 1.08.13 schema scripts under application version 1.09.00 and database version
 * 18. There is no precondition, since CanRunUpdateScripts always returns true.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10813 : BudgetModuleUpdateVersion
    {
        public UpdateVersionV10813() : base()
        {
            InitUpdateScripts();
        }

        /// <summary>
        /// List order matches each script's UpdateScriptRunOrder, 1 through 9. Two pairs depend on
        /// that order: duplicate descriptions are suffixed before their unique constraint is added,
        /// and the view is dropped before it is recreated.
        /// </summary>
        private void InitUpdateScripts()
        {
            // In the order of execution
            this.UpdateScripts = new List<IUpdateScripts>()
            {                
                new ScriptDeleteBudgetTypeColumn(),
                new ScriptUpdateDuplicateSegmentDescription(),
                new ScriptSetUniqueConstraintOnSegmentDesciption(),
                new ScriptSetUniqueConstraintOnSdbipGoals(),
                new ScriptSetUniqueConstraintOnAccountExtension(),
                new ScriptDropPeopleLinkView(),
                new ScriptUpdatePeopleLinkView(),
                new ScriptChangeCRContractValueToDecimal(),
                new ScriptAlterDefaultValueStreamColumnOnReportFilters()
            };            
        }

        public override string ApplicationVersion => "1.09.00";

        public override int DatabaseVersion => 18;

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
