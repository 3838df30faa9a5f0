using BudgetModule.MEF.UpdateScripts.Version_2._1._1._25.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._25
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion21125 : BudgetModuleUpdateVersion
    {
        #region Constructor

        public UpdateVersion21125()
        {
            InitUpdateScripts();
        }

        #endregion

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>
            {
				new AddIndexes()
			};
        }

        #region Override Properties

        public override string ApplicationVersion
        {
            get { return "2.1.1.25"; }
        }
        public override int DatabaseVersion
        {
            get { return 39; }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Always true, so this step sets no precondition before its script runs.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }

        #endregion
    }
}
