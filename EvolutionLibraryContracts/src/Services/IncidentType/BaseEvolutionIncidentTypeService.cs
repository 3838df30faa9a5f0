/*
 * Reads incident types from the literal table _rtblIncidentType and maps each row to an
 * EvolutionIncidentType. Unlike the incident services, the class implements
 * IBaseService<EvolutionIncidentType> directly and names its table in each query instead of taking
 * it from a model. It offers an unfiltered read, a filtered read through ADataFilterService and a
 * read by id.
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
using EvolutionLibrary.Contracts.Models.IncidentType;


namespace EvolutionLibrary.Contracts.Services.IncidentType
{
    public abstract partial class BaseEvolutionIncidentTypeService : IBaseService<EvolutionIncidentType>
    {
        public virtual IEnumerable<EvolutionIncidentType> Get()
        {
            // Errors from this query reach the caller unwrapped.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblIncidentType");

            return result.MapTo<EvolutionIncidentType>();
        }

        public virtual IEnumerable<EvolutionIncidentType> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                DataTable result = filterService.GetResultByFilter(filter, "_rtblIncidentType", EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionIncidentType>();
            }
            catch (Exception e)
            {
                // Failures from filtering or mapping become EvolutionLibraryException, with the
                // original error as the inner exception.
                throw new EvolutionLibraryException("Error loading incident types", e);
            }
        }

        public virtual EvolutionIncidentType Get(long id)
        {
            // The id is bound through @ID against the idIncidentType column rather than
            // concatenated into the SQL text.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblIncidentType WHERE idIncidentType = @ID",
                new Dictionary<string, object>()

                {
                   { "@ID", id }
                });

            // A missing id raises EvolutionLibraryNotFoundException instead of returning null;
            // otherwise only the first row is mapped.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Incident Type", id);
            }

            return result.Rows[0]?.MapTo<EvolutionIncidentType>();
        }
    }
}
