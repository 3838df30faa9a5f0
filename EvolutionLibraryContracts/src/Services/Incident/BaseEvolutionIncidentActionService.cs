/*
 * Reads incident action records from the table named by EvolutionIncidentAction.TableName and maps
 * each row to an EvolutionIncidentAction. All three Get overloads get their database access from
 * EvolutionCoreProvider.CoreFetcher(). The unfiltered and by-id reads run SQL directly, while the
 * filtered read passes the filter string and table name to ADataFilterService, which builds and
 * runs the query.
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
    public abstract partial class BaseEvolutionIncidentActionService : BaseEvolutionService, IEvolutionIncidentActionService
    {
        public virtual IEnumerable<EvolutionIncidentAction> Get()
        {
            // A new model instance is created only to read its TableName. Database errors here are
            // not wrapped, unlike in the filtered overload.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM " + new EvolutionIncidentAction().TableName);

            return result.MapTo<EvolutionIncidentAction>();
        }

        public virtual IEnumerable<EvolutionIncidentAction> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                DataTable result = filterService.GetResultByFilter(filter, new EvolutionIncidentAction().TableName, EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionIncidentAction>();
            }
            catch (Exception e)
            {
                // Any failure in filtering or mapping is rethrown as EvolutionLibraryException,
                // with the original error kept as the inner exception.
                throw new EvolutionLibraryException("Error loading incident actions", e);
            }
        }

        public virtual EvolutionIncidentAction Get(long id)
        {
            // The id is bound through the @ID parameter rather than concatenated into the SQL
            // text.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable(
                "SELECT * FROM " + new EvolutionIncidentAction().TableName + " WHERE idIncidentAction = @ID", new Dictionary<string, object>()
                {
                    { "@ID", id}
                });

            // An id with no matching row raises EvolutionLibraryNotFoundException instead of
            // returning null. If several rows matched, only the first is mapped.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Incident Action", id);
            }

            return result.Rows[0]?.MapTo<EvolutionIncidentAction>();
        }
    }
}
