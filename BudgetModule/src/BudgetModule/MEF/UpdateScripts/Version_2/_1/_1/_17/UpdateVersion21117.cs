using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._1._1._17.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._17
{
	[ExcludeFromCodeCoverage]
	public class UpdateVersion21117 : BudgetModuleUpdateVersion
	{
		public UpdateVersion21117()
		{
			InitUpdateScripts();
		}

		private void InitUpdateScripts()
		{
			// The drop script comes before UpdateSwitchDorderaScoaVersion,
			// UpdateUpdateAccountTypesScript and UpdateAutoMapperScript, so the three procedures
			// it removes are gone before those scripts run.
			this.UpdateScripts = new List<IUpdateScripts>
			{
				new UpdateColumnLengths(),
				new DropStoredProcedures(),
                new UpdateSwitchDorderaScoaVersion(),
                new UpdateUpdateAccountTypesScript(),
				new UpdateAutoMapperScript(),
            };
		}

		public override string ApplicationVersion
		{
			get
			{
				return "2.1.1.17";
			}
		}

		public override int DatabaseVersion
		{
			get
			{
				return 36;
			}
		}

		/// <summary>
		/// Returns true unconditionally, so this version checks no database state before its
		/// scripts run.
		/// </summary>
		public override bool CanRunUpdateScripts()
		{
			return true;
		}
	}
}
