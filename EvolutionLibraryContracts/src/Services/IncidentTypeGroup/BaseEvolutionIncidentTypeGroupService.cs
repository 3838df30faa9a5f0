/*
 * Reads incident type groups from the literal table _btblCMIncidentTypeGroup and maps each row to
 * an EvolutionIncidentTypeGroup. The class implements IBaseService<EvolutionIncidentTypeGroup>
 * directly and repeats the table name in each query. It offers an unfiltered read, a filtered read
 * through ADataFilterService and a read by id.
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
using EvolutionLibrary.Contracts.Models;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Services.IncidentTypeGroup
{
    public abstract partial class BaseEvolutionIncidentTypeGroupService : IBaseService<EvolutionIncidentTypeGroup>
    {
        public virtual IEnumerable<EvolutionIncidentTypeGroup> Get()
        {
            // The table name is written out here and in the two overloads below, so all three must
            // change together.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblCMIncidentTypeGroup");

            return result.MapTo<EvolutionIncidentTypeGroup>();
        }

        public virtual IEnumerable<EvolutionIncidentTypeGroup> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                DataTable result = filterService.GetResultByFilter(filter, "_btblCMIncidentTypeGroup", EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionIncidentTypeGroup>();
            }
            catch (Exception e)
            {
                // Failures from filtering or mapping become EvolutionLibraryException, with the
                // original error as the inner exception.
                throw new EvolutionLibraryException("Error loading incident type groups", e);
            }
        }

        public virtual EvolutionIncidentTypeGroup Get(long id)
        {
            // The id is bound through @ID against idIncidentTypeGroup rather than concatenated
            // into the SQL text.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblCMIncidentTypeGroup WHERE idIncidentTypeGroup = @ID",
                new Dictionary<string, object>()

                {
                   { "@ID", id }
                });

            // A missing id raises EvolutionLibraryNotFoundException instead of returning null;
            // otherwise only the first row is mapped.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Incident Type Group", id);
            }

            return result.Rows[0]?.MapTo<EvolutionIncidentTypeGroup>();
        }
    }
}
