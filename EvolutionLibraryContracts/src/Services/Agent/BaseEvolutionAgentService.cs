/*
 * Read-only service over the _rtblAgents table that maps query results onto EvolutionAgent,
 * fetching the database through EvolutionCoreProvider.CoreFetcher() on each call. Get() reads
 * every row, Get(filter) passes the filter text to ADataFilterService and wraps any failure in
 * EvolutionLibraryException, and Get(id) looks up one agent by idAgents. Delete, Create and Update
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Agent;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Services.Agent
{
    public abstract class BaseEvolutionAgentService : IBaseService<EvolutionAgent>
    {
        public IEnumerable<EvolutionAgent> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblAgents");
            return result.MapTo<EvolutionAgent>();
        }

        public IEnumerable<EvolutionAgent> Get(string filter)
        {
            var tableFilter = new ADataFilterService();

            try
            {
                var result = tableFilter.GetResultByFilter(filter, "_rtblAgents", EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionAgent>();
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error loading agents", ex);
            }
        }

        public EvolutionAgent Get(long id)
        {
            // The id is passed as a parameter rather than written into the SQL text.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblAgents WHERE idAgents = @ID", new Dictionary<string, dynamic>
            {
                {"@ID", id }
            });

            // An unknown id throws EvolutionLibraryNotFoundException instead of returning null.
            if (result.Rows.Count < 1)
                throw new EvolutionLibraryNotFoundException("Agent", id);

            return result.Rows[0]?.MapTo<EvolutionAgent>();
        }

        public long Delete(long id)
        {
            throw new NotSupportedException();
        }

        public EvolutionAgent Create(EvolutionAgent model)
        {
            throw new NotSupportedException();
        }

        public EvolutionAgent Update(long id, EvolutionAgent model)
        {
            throw new NotSupportedException();
        }
    }
}
