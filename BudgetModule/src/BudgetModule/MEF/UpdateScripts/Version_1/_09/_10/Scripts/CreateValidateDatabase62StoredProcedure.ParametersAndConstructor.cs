/*
 * Gives this update script an empty parameter set and a constructor that does no setup.
 */
using System.Collections.Generic;

using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts {

	public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts {

		public Dictionary<string, object> Parameters {
			get {
				// Built anew on each read, so one caller's edits never show up for another.
				Dictionary<string, object> retVal = new Dictionary<string, object>();
				return retVal;
			}
		}

		public CreateValidateDatabase62StoredProcedure() {
		}
	}
}
