/*
 * Keeps the asset states in the local table in step with the ERP user-dictionary entry for the
 * asset condition field. Saving a state validates it, makes it the only default when it is flagged
 * as one, and stores it. It then pushes the whole lookup list and default back to the ERP.
 * SyncEvoLookupValues goes the other way, inserting ERP lookup values missing locally and flagging
 * the ERP default. Deleting first asks the state whether it may be removed.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.AssetVerification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BudgetModule.BLL.Services.AssetVerification
{
	public class AssetStateService : BaseService<AssetState>
	{
		public override ActionResult<AssetState> Delete(long id)
		{
			var item = new AssetState().LoadById(id);
			// A missing item and CanDelete errors both return a failed result before the base
			// delete runs.
			if (item == null)
			{
				return ActionResultHelpers.ReturnFailedException<AssetState>(item, new BudgetModuleNotFoundException("item", id));
			}

			var valErrors = item.CanDelete();

			// There were validation errors
			if (valErrors.HasErrors())
			{
				return ActionResultHelpers.ReturnFailedErrorCollection<AssetState>(item, valErrors);
			}

			return base.Delete(id);
		}

		public override ActionResult<AssetState> Save(AssetState item)
		{
			// validation checks
			if (item == null)
			{
				return ActionResultHelpers.ReturnFailedException<AssetState>(null, new BudgetModuleNotFoundException(nameof(item)));
			}

			var valErrors = item.GetValidationErrors();

			// There were validation errors
			if (valErrors.HasErrors())
			{
				return ActionResultHelpers.ReturnFailedErrorCollection<AssetState>(item, valErrors);
			}

			// Set all states to not default if this is the new default
			if (item.Default)
			{
				// Other rows lose their default flag before the save, so afterwards the saved
				// state is the single default that SyncERPLookup sends to the ERP.
				var core = ModelCoreProviderHelper.CoreFetcher.Invoke();
				core.Database.Run($"UPDATE {new AssetState().TableName} SET [Default] = 0 WHERE ID <> @ID", new Dictionary<string, object>
				{
					{"@ID", item.ID }
				});
			}

			// Save to DORDERA
			item.Save(false);

			// Synchronise with the ERP
			SyncERPLookup();

			return ActionResultHelpers.ReturnValid<AssetState>(item);
		}

		/// <summary>
		/// Synchronizes values with that of the ERP. This will add all asset states in DORDERA that are not already in DORDERA but in the evolution dictionary
		/// </summary>
		public ActionResult<IEnumerable<AssetState>> SyncEvoLookupValues()
		{
			var core = ModelCoreProviderHelper.CoreFetcher.Invoke();
			var dict = core.Database.FillTable("SELECT cLookupOptions, cDefaultValue FROM _rtblUserDict WHERE cFieldName = 'ulFACondition'");

			// seqNo starts at -1 so the first value gets sequence 0: options "A;B;C" give A 0, B 1
			// and C 2. Names already stored are skipped, so their sequence is left as it is.
			int seqNo = -1;
			// With no matching dictionary row, Rows[0] throws before anything is inserted.
			var lookupValues = dict.Rows[0].FieldOrDefault<string>("cLookupOptions").Split(new[] { ';' });
			foreach (var val in lookupValues)
			{
				seqNo++;
				UpdateValues(seqNo, val);
			}

			// Sets the ERP default without clearing any existing DORDERA default.
			UpdateDefault(dict.Rows[0].FieldOrDefault<string>("cDefaultValue"));
			var resultingStates = new AssetState().GetList<AssetState>();
			return ActionResultHelpers.ReturnValid<IEnumerable<AssetState>>(resultingStates);
		}

		private void UpdateValues(int seqNo, string val)
		{			
			var core = ModelCoreProviderHelper.CoreFetcher.Invoke();
			var state = new AssetState();
			// The insert runs only when no state with this name exists. New rows are shown in
			// lookups, are not default and are not auto write-off.
			var sql = $@"IF ( (SELECT COUNT(ID) FROM {state.TableName} WHERE Name = @Value) = 0)
						BEGIN
							INSERT INTO {state.TableName}
							(
	--ID - this column value is auto-generated
	CreationDate,
	LastUpdateDate,
	Name,
	Description,
	ShowInLookups,
	[Default],
								Sequence,
								AutoWriteOff
							)
							VALUES
							(
	-- ID - bigint
	GETDATE(), -- CreationDate - datetime
	GETDATE(), -- LastUpdateDate - datetime
	@Value, -- Name - varchar
	'Lookup value added from Evolution', -- Description - varchar
	1, -- ShowInLookups - bit
	0, -- Default - bit
								{seqNo}, -- Sequence - int
								0 -- AutoWriteOff - bit
							)
						END";

			core.Database.Run(sql, new Dictionary<string, object>
			{
				{"@Value", val }
			});
		}

		private void UpdateDefault(string defaultValue)
		{
			var core = ModelCoreProviderHelper.CoreFetcher.Invoke();
			// A null ERP default is sent as an empty string. When no name matches, no row changes.
			core.Database.Run($"UPDATE {new AssetState().TableName} Set [Default] = 1 WHERE Name = @Value", new Dictionary<string, object>
			{
				{"@Value", defaultValue ?? string.Empty }
			});
		}

		private void SyncERPLookup()
		{
			var core = ModelCoreProviderHelper.CoreFetcher.Invoke();
			// Names of states shown in lookups are joined with ';' in Sequence order, for example
			// "Good;Damaged". If several states are default, one of their names is used. With
			// none, @default stays NULL and NULL is written to the dictionary.
			core.Database.Run($@"DECLARE @val VARCHAR(MAX)
					DECLARE @default VARCHAR(MAX)
					-- Coalesce the lookup values into one options value and retrieve the default
					SELECT @val = COALESCE(@val + ';' + Name, Name) FROM {new AssetState().TableName} WHERE ShowInLookups = 1 ORDER BY Sequence ASC
					SELECT @default = Name FROM {new AssetState().TableName} WHERE [Default] = 1

					-- Update the udf dictionary with the new lookup value and default value
					UPDATE _rtblUserDict SET cLookupOptions = @val,  cDefaultValue = @default WHERE cFieldName = 'ulFACondition'");
		}
	}
}
