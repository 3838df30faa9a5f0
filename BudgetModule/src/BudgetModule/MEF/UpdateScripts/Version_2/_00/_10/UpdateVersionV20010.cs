/*
 * Defines the 2.00.10 update step. The constructor fills the inherited UpdateScripts list with
 * three script objects. The overrides report application version "2.00.10" and database version
 * 24, and they always allow the scripts to run.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._00._10.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._10
{
	[ExcludeFromCodeCoverage]
	public class UpdateVersionV20010 : BudgetModuleUpdateVersion
	{
		public UpdateVersionV20010()
		{
			InitUpdateScripts();
		}

		private void InitUpdateScripts()
		{
			// This replaces the whole UpdateScripts list rather than appending to it.
			UpdateScripts = new List<IUpdateScripts>
			{
				new DropStoredProcedures(),
				new CreateSwitchScoaStoredProcedure(),
				new CreateValidateDatabase62StoredProcedure()
			};
		}

		public override string ApplicationVersion { get { return "2.00.10"; } }
		public override int DatabaseVersion { get { return 24; } }
		public override bool CanRunUpdateScripts() { return true; }
	}
}
