 using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._1._1._19.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._19
{
	[ExcludeFromCodeCoverage]
	public class UpdateVersion21119 : BudgetModuleUpdateVersion
	{
		public UpdateVersion21119()
		{
			InitUpdateScripts();
		}

		private void InitUpdateScripts()
		{
			// List order matches run orders 1 and 2, so the drop precedes the create.
			this.UpdateScripts = new List<IUpdateScripts>
			{
				new DropStoredProcedures(),
				new UpdateBudgetPushProcedure()
			};
		}

		public override string ApplicationVersion
		{
			get
			{
				return "2.1.1.19";
			}
		}

		public override int DatabaseVersion
		{
			get
			{
				return 37;
			}
		}

		/// <summary>
		/// Returns true unconditionally, so no precondition on the database is checked before the
		/// scripts run.
		/// </summary>
		public override bool CanRunUpdateScripts()
		{
			return true;
		}
	}
}
