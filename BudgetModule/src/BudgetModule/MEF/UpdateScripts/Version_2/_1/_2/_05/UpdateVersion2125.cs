using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._1._2._05.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._2._05
{
	[ExcludeFromCodeCoverage]
	public class UpdateVersion2125 : BudgetModuleUpdateVersion
	{
		public UpdateVersion2125()
		{
			InitUpdateScripts();
		}

		private void InitUpdateScripts()
		{
			// The drop script has to precede the procedure it frees the name for.
			UpdateScripts = new List<IUpdateScripts>
			{
				new DropStoredProcedures(),
				new UpdateSwitchSageVersionScoaProcedure(),
				new UpdateSwitchScoaVersion()
			};
		}

		public override string ApplicationVersion { get { return "2.1.2.5"; } }

		public override int DatabaseVersion { get { return 41; } }

		public override bool CanRunUpdateScripts()
		{
			return true;
		}
	}
}
