/*
 * Reads incident records from the table named by EvolutionIncident.TableName and maps each row to
 * an EvolutionIncident. The whole-table and by-id reads run SQL directly through
 * EvolutionCoreProvider.CoreFetcher(). The filtered read hands the filter to ADataFilterService.
 * Create is routed through the class's Update method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.AData.Services;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Incident;

namespace EvolutionLibrary.Contracts.Services.Incident
{
    public abstract partial class BaseEvolutionIncidentService : BaseEvolutionService, IEvolutionIncidentService
    {
        public virtual IEnumerable<EvolutionIncident> Get()
        {
            // A new model instance is created only to read its TableName. Errors from FillTable
            // are not wrapped here.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM " + new EvolutionIncident().TableName);

            return result.MapTo<EvolutionIncident>();
        }

        public virtual IEnumerable<EvolutionIncident> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                DataTable result = filterService.GetResultByFilter(filter, new EvolutionIncident().TableName, EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionIncident>();
            }
            catch (Exception e)
            {
                // Failures are rethrown as EvolutionLibraryException, with the original error kept
                // as the inner exception.
                throw new EvolutionLibraryException("Error loading incidents", e);
            }
        }

        public virtual EvolutionIncident Get(long id)
        {
            // The key column here is idIncidents, and the id is bound as @ID rather than
            // concatenated into the SQL text.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable(
                "SELECT * FROM " + new EvolutionIncident().TableName + " WHERE idIncidents = @ID", new Dictionary<string, object>()
                {
                    { "@ID", id}
                });

            // An unknown id raises EvolutionLibraryNotFoundException instead of returning null.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Incident", id);
            }

            return result.Rows[0]?.MapTo<EvolutionIncident>();
        }

        public virtual EvolutionIncident Create(EvolutionIncident model)
        {
            // This passes IDIncidents as the key, so the result for a new incident depends on how
            // Update treats that value.
            return Update(model.IDIncidents, model);
        }
    }
}
