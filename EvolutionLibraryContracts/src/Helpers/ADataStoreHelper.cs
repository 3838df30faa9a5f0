/*
 * Registers one named SQL query definition with the ADataManager singleton for each Evolution
 * table or view this library reads, so other code can fetch rows by store name. SetupCustomStores
 * is the only public entry point and runs all sixteen private setups. Each setup builds a fresh
 * SQLQueryOptions with MultiDatabase switched on, a FROM clause of table plus alias and one
 * "alias.*" column, then hands it to the manager under an "Evolution…" key. No state is kept in
 * this class, so each setup depends only on the manager instance.
 */
using Lordenix.AData.Services;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using EvolutionLibrary.Contracts.Models.GlAccount;
using EvolutionLibrary.Contracts.Models.Incident;
using EvolutionLibrary.Contracts.Models.IncidentType;

namespace EvolutionLibrary.Contracts.Helpers
{
	/// <summary>
	/// Static holder with no fields, so the manager instance is the only state that any
	/// registration touches.
	/// </summary>
	public static class ADataStoreHelper
	{
		/// <summary>
		/// Setup a custom datastore for EvolutionLibrary.
		/// </summary>
		public static void SetupCustomStores()
		{
			// Each setup builds its own options object, and none reads what an earlier one
			// registered, so the order of these calls does not matter.
			SetupSupplierStore();
			SetupCustomerStore();
			SetupIncidentStore();
			SetupIncidentActionStore();
			SetupIncidentLogStore();
			SetupCustomerTransactionStore();
			SetupDeliveryAddressStore();
			SetupGlAccountStore();
			SetupTransactionCodeStore();
			SetupItemStore();			
			SetupContactPersonStore();
			SetupWarehouse();
			SetupProjectStore();
			SetupFixedAssetLocationStore();
			SetupEscalationGroup();
			SetupIncidentTypeStore();
		}

		private static void SetupSupplierStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			// Every store in this class sets this flag, so the stores behave alike in that
			// respect.
			queryOption.MultiDatabase = true;
			// From is a table name followed by an alias, and the column added below must use the
			// same alias as its prefix. For example, "Vendor vendor" pairs with "vendor.*".
			queryOption.Select = new SelectQueryOption()
			{
				From = $"Vendor vendor"
			};

			// Columns is used straight after the initializer without being assigned, so a new
			// SelectQueryOption must already provide the collection. "vendor.*" selects every
			// column of the aliased table.
			queryOption.Select.Columns.Add("vendor.*");

			// Consumers find the store by this key string, so renaming the key cuts them off from
			// this query.
			ADataManager.GetInstance().AddDataStore("EvolutionSupplier", queryOption);
		}

		private static void SetupCustomerStore()
        {
            SQLQueryOptions queryOption = new SQLQueryOptions();
            queryOption.MultiDatabase = true;
            queryOption.Select = new SelectQueryOption()
            {
                From = $"Client client"
            };

            queryOption.Select.Columns.Add("client.*");

            // Client is also the TableName that EvolutionCustomer declares, so this store reads
            // the table that model maps.
            ADataManager.GetInstance().AddDataStore("EvolutionCustomer", queryOption);
        }

		private static void SetupIncidentStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_rtblIncidents incident"
			};

			queryOption.Select.Columns.Add("incident.*");

			// Reads _rtblIncidents, the same table that EvolutionIncident.TableName names.
			ADataManager.GetInstance().AddDataStore("EvolutionIncident", queryOption);
		}

		private static void SetupIncidentLogStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_rtblIncidentLog log"
			};

			queryOption.Select.Columns.Add("log.*");

			// Reads _rtblIncidentLog, the same table that EvolutionIncidentLog.TableName names.
			ADataManager.GetInstance().AddDataStore("EvolutionIncidentLog", queryOption);
		}

		private static void SetupIncidentActionStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_rtblIncidentAction action"
			};

			queryOption.Select.Columns.Add("action.*");

			// Reads _rtblIncidentAction, the same table that EvolutionIncidentAction.TableName
			// names.
			ADataManager.GetInstance().AddDataStore("EvolutionIncidentAction", queryOption);
		}

		private static void SetupCustomerTransactionStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_as_EVO_CustomerTransaction customerTransactions"
			};

			queryOption.Select.Columns.Add("customerTransactions.*");

			// The alias customerTransactions in the FROM text and in the column prefix must stay
			// identical.
			ADataManager.GetInstance().AddDataStore("EvolutionCustomerTransaction", queryOption);
		}

		private static void SetupDeliveryAddressStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_as_DeliveryAddress da"
			};

			queryOption.Select.Columns.Add("da.*");

			ADataManager.GetInstance().AddDataStore("EvolutionDeliveryAddress", queryOption);
		}

		private static void SetupGlAccountStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"Accounts accounts"
			};

			queryOption.Select.Columns.Add("accounts.*");

			// Reads the Accounts table under the key EvolutionGlAccount.
			ADataManager.GetInstance().AddDataStore("EvolutionGlAccount", queryOption);
		}

		private static void SetupTransactionCodeStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"TrCodes trCodes"
			};

			queryOption.Select.Columns.Add("trCodes.*");

			ADataManager.GetInstance().AddDataStore("EvolutionTransactionCode", queryOption);
		}

		private static void SetupItemStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"StkItem item"
			};

			queryOption.Select.Columns.Add("item.*");

			ADataManager.GetInstance().AddDataStore("EvolutionItem", queryOption);
		}

		private static void SetupContactPersonStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_AS_PeopleLink people"
			};

			queryOption.Select.Columns.Add("people.*");

			// Reads _AS_PeopleLink, whereas EvolutionContactPerson declares _rtblPeople as its
			// TableName, so this store's source and that model's table are different objects.
			ADataManager.GetInstance().AddDataStore("EvolutionContactPerson", queryOption);
		}

		private static void SetupEscalationGroup()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_rtblEscalateGrp escGroup"
			};

			queryOption.Select.Columns.Add("escGroup.*");

			ADataManager.GetInstance().AddDataStore("EvolutionEscalationGroup", queryOption);
		}

		/// <summary>
		/// Setup warehouse store.
		/// </summary>
		private static void SetupWarehouse()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"WhseMst warehouse"
			};

			queryOption.Select.Columns.Add("warehouse.*");

			ADataManager.GetInstance().AddDataStore("EvolutionWarehouse", queryOption);
		}

		private static void SetupProjectStore()
		{
			// Sets the same two options as the other setups, but through an object initializer, so
			// the resulting options are equivalent.
			SQLQueryOptions queryOption = new SQLQueryOptions()
			{
				MultiDatabase = true,
				Select = new SelectQueryOption()
				{
					From = $"Project project"
				}
			};

			queryOption.Select.Columns.Add("project.*");

			ADataManager.GetInstance().AddDataStore("EvolutionProject", queryOption);
		}

		private static void SetupFixedAssetLocationStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_btblFALocation fixedAssetLocation"
			};

			queryOption.Select.Columns.Add("fixedAssetLocation.*");

			// Reads _btblFALocation, the same table that EvolutionFixedAssetLocation.TableName
			// names.
			ADataManager.GetInstance().AddDataStore("EvolutionFixedAssetLocation", queryOption);
		}
                
		private static void SetupIncidentTypeStore()
		{
			SQLQueryOptions queryOption = new SQLQueryOptions();
			queryOption.MultiDatabase = true;
			queryOption.Select = new SelectQueryOption()
			{
				From = $"_rtblIncidentType fixedIncidentType"
			};

			// The alias fixedIncidentType must match the FROM text above.
			queryOption.Select.Columns.Add("fixedIncidentType.*");

			// Unlike the other setups, this one adds straight into the manager's Data collection
			// instead of calling AddDataStore.
			ADataManager.GetInstance().Data.Add("EvolutionIncidentType", queryOption);
		}
	}
}
