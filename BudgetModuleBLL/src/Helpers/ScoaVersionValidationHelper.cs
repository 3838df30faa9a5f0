/*
 * Chooses which part of the application to block by comparing the oldest SCOA version on account
 * extensions with the current versions in municipal settings.
 */
using Lordenix;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Helpers
{
	public class ScoaVersionValidationHelper
	{
		private readonly LordenixCore Core;

		public ScoaVersionValidationHelper(LordenixCore core)
		{
			Core = core;
		}

		public Enums.Enums.ApplicationBlock ValidateScoaVersions()
		{
			var municipalSettings = new MunicipalSettings(this.Core);
			municipalSettings.Load();

			// The query gives 0 when the table has no rows. Otherwise it gives the smallest
			// SCOAVersion, or 1 when every value is null.
			var selectedVersion = this.Core.Database.RunScalar<int>(@"
					IF EXISTS ( SELECT * FROM " + new AccountExtension(this.Core).TableName + @" )
						SELECT COALESCE(MIN(SCOAVersion),1) FROM " + new AccountExtension(this.Core).TableName + @"
					ELSE 
						SELECT 0");

			// Accounts still on an older version block all budgeting, and this takes precedence
			// over the Sage check. For example, a minimum of 2 against a current version of 3
			// returns AllBudgeting.
			if (selectedVersion > 0 && selectedVersion < municipalSettings.CurrentDorderaSCOAVersionId)
			{
				return Enums.Enums.ApplicationBlock.AllBudgeting;
			}

			if (municipalSettings.CurrentSageSCOAVersionId != municipalSettings.CurrentDorderaSCOAVersionId)
			{
				return Enums.Enums.ApplicationBlock.SageOnly;
			}

			return Enums.Enums.ApplicationBlock.None;
		}
	}
}
