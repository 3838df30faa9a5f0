/*
 * Holds one process-wide registry of named query stores, custom processors and constant parameters
 * that the AData request pipeline reads. GetInstance creates the single instance on first use,
 * since the constructor is private. Setup runs each external setup function and then
 * ADataStoreSetup, and marks itself complete so later calls return at once. DatabaseProvider and
 * SqlQueryOptionsProvider are replaceable delegates that pick the database and the query options
 * for each request.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Helpers;
using Lordenix.AData.Models;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers;


namespace Lordenix.AData.Services
{
    public class ADataManager
    {
        private static ADataManager _instance;

        public delegate void SetupFunction();
        public SetupFunction ADataStoreSetup;
        public ICollection<SetupFunction> ExternalStoreSetup;
        public bool SetupComplete;

        public static ADataManager GetInstance()
        {
            return _instance ?? (_instance = new ADataManager());
        }

        public IDictionary<string, SQLQueryOptions> Data { get; set; }
        public ICollection<IADataProcessor> CustomProcessors { get; set; }
        public IDictionary<string, object> ConstantParameters { get; set; }

        /// <summary>
        /// The first parameter allows the posibility to add a prefix to the store, used for multi-tenancy applications
        /// </summary>
        public Func<ADataRequestOptions, SQLQueryOptions, IDatabaseObject> DatabaseProvider = ADataHelper.DefaultDbSelector;

        /// <summary>
        /// Turns parsed request options into the SQLQueryOptions for the query. ADataRequestService
        /// calls it once per request, before the database is chosen.
        /// </summary>
        public Func<ADataRequestOptions, SQLQueryOptions> SqlQueryOptionsProvider = ADataHelper.GetSQLQueryOptions;

        private ADataManager()
        {
            // Store keys are compared without regard to case, so "Orders" and "orders" name the
            // same store and the second one added is rejected as a duplicate.
            Data = new Dictionary<string, SQLQueryOptions>(StringComparer.OrdinalIgnoreCase);
            CustomProcessors = new List<IADataProcessor>();
            ConstantParameters = new Dictionary<string, object>();
            ExternalStoreSetup = new List<SetupFunction>();
        }

        public void Setup()
        {
            if (SetupComplete) return;
            if (ExternalStoreSetup != null) foreach (SetupFunction func in ExternalStoreSetup) {
              try {
                func();
              } catch
              {
                throw;
              }
            }
            ADataStoreSetup?.Invoke();
            // SetupComplete is set only after every function has returned. If one throws, the
            // exception propagates and the next Setup call runs all the functions again from the
            // start.
            SetupComplete = true;
        }

        /// <summary>
        /// The AData must know about all stores beforehand(the <see cref="ADataManager"/> is populated upon start of the application). 
        /// The function below adds the new table store and the associated columns for filtering and selecting.
        /// </summary>
        /// <param name="dataStore"></param>
        public void AddDataStore(KeyValuePair<string, SQLQueryOptions> dataStore)
        {
            var aDataManager = GetInstance();

            // A duplicate key is logged as a warning and skipped rather than thrown, so the first
            // options registered for a key stay in place.
            if (aDataManager.Data.ContainsKey(dataStore.Key))
            {
                var core = ModelCoreProviderHelper.CoreFetcher();
                core.LogManager.Write($"Duplicate key {dataStore.Key} found. Data store has not been added", Severity.Warning, "Duplicate key found");
                return;
            }

            Data.Add(dataStore);
        }

        public void AddDataStore(string key, SQLQueryOptions value)
        {
            var aDataManager = GetInstance();

            if (aDataManager.Data.ContainsKey(key))
            {
                var core = ModelCoreProviderHelper.CoreFetcher();
                core.LogManager.Write($"Duplicate key {key} found. Data store has not been added", Severity.Warning, "Duplicate key found");
                return;
            }

            Data.Add(key, value);
        }
    }
}
