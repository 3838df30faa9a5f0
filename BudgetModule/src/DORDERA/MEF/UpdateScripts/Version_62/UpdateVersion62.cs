/*
 * Declares the update step for database version 62 and application version 2.3.3.2. Its script
 * list holds one script, and it lets that script run under every condition.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using DORDERA.MEF.UpdateScripts.Version_62.Scripts;
namespace DORDERA.MEF.UpdateScripts.Version_62
{
    public class UpdateVersion62 : BudgetModuleUpdateVersion
	{
		public UpdateVersion62()
		{
			// The script list is filled in the constructor, so it is set as soon as the object
			// exists.
			InitUpdateScripts();
		}

		private void InitUpdateScripts()
		{
			UpdateScripts = new List<IUpdateScripts>
			{
				new UpdatePushBudgetsToSage()
			};
		}

		public override string ApplicationVersion => "2.3.3.2";
		public override int DatabaseVersion => 62;

		public override bool CanRunUpdateScripts()
		{
			return true;
		}
	}
}
