using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.MEF.UpdateScripts.Version_1._05._03.Scripts;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._05._03
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10503 : UpdateVersion
    {
        public UpdateVersionV10503()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>
            {
                new ScriptUpdateActiveBudget()
            };
        }

        public override string ApplicationVersion => "1.05.03";

        public override int DatabaseVersion => 6;

        public override bool CanRunUpdateScripts()
        {
            // If the new model is in the code but the rest of the database does not have the columns then the main can't load so run the update scripts so at the end everything works
            _ = new BudgetYear();
            return true;//run all
        }
    }
}
