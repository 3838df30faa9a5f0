using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.MEF.UpdateScripts.Version_2._1._1._24.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._24
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion21124 : BudgetModuleUpdateVersion
    {
        #region Constructor

        public UpdateVersion21124()
        {
            InitUpdateScripts();
        }

        #endregion

        private void InitUpdateScripts()
        {
            // DropStoredProcedures comes first in the list and
            // DropObsoleteColumnsFromMunicipalSettings comes last. Each script also carries its
            // own UpdateScriptRunOrder: 1 for the first and 5 for the last.
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>
			{
				new DropStoredProcedures(),
				new UpdateBudgetPushProcedure(),
				new UpdateYearEndBudgetTYpe(),
				new UpdateDatabaseValidationScript(),
				new DropObsoleteColumnsFromMunicipalSettings()
			};
        }

        #region Override Properties

        public override string ApplicationVersion
        {
            get { return "2.1.1.24"; }
        }
        public override int DatabaseVersion
        {
            get { return 38; }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Returns true unconditionally, so nothing in this class blocks the scripts from running.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }

        #endregion
    }
}
