/*
 * Defines budget module update 2.00.12, tied to database version 25. The constructor fills the
 * inherited UpdateScripts list with three script objects.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._00._12.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._12
{
  [ExcludeFromCodeCoverage]
  public class UpdateVersionV20012 : BudgetModuleUpdateVersion
	{
		public UpdateVersionV20012()
		{
			InitUpdateScripts();
		}

		void InitUpdateScripts()
		{
			UpdateScripts = new List<IUpdateScripts>
			{
				new DropStoredProcedures(),
				new CreateYearEndBudgetTypeStoredProcedure(),
				new UpdateBudgetTypeSequenseNumbers()
			};
		}

		public override string ApplicationVersion => "2.00.12";

		public override int DatabaseVersion => 25;

		public override bool CanRunUpdateScripts()
		{
			// Returns true with no checks, so this step never blocks its own scripts.
			return true;
		}
	}
}
