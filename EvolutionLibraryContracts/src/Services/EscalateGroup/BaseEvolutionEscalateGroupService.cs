/*
 * Reads escalate groups from the _rtblEscalateGrp table through the core fetcher. It can return
 * all rows, the rows selected by a filter string through ADataFilterService, or one row by
 * idEscalateGrp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.EscalateGroup;

namespace EvolutionLibrary.Contracts.Services.EscalateGroup
{
    /// <summary>
    /// Implements IBaseService directly instead of deriving from BaseEvolutionService, as the other
    /// services in these files do.
    /// </summary>
    public abstract class BaseEvolutionEscalateGroupService : IBaseService<EvolutionEscalateGroup>
    {
        /// <summary>
        /// Loads every escalate group, unfiltered. Being virtual, subclasses may replace it.
        /// </summary>
        public virtual IEnumerable<EvolutionEscalateGroup> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblEscalateGrp");
            return result.MapTo<EvolutionEscalateGroup>();
        }

        /// <summary>
        /// Exceptions raised inside the try are wrapped in EvolutionLibraryException, with the
        /// original kept as the inner exception.
        /// </summary>
        public virtual IEnumerable<EvolutionEscalateGroup> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                var result = filterService.GetResultByFilter(filter, "_rtblEscalateGrp",
                    EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionEscalateGroup>();
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error during loading escalate groups", err);
            }
        }

        /// <summary>
        /// A row count below one throws EvolutionLibraryNotFoundException, so callers get either
        /// the first mapped row or an exception.
        /// </summary>
        public virtual EvolutionEscalateGroup Get(long id)
        {
            var result =
                EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _rtblEscalateGrp WHERE idEscalateGrp = @ID",
                    new Dictionary<string, Object> { { "@ID", id } });
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Escalate Group", id);
            }
            return result.Rows[0]?.MapTo<EvolutionEscalateGroup>();
        }

        public long Delete(long id)
        {
            throw new NotImplementedException();
        }

        public EvolutionEscalateGroup Create(EvolutionEscalateGroup model)
        {
            throw new NotImplementedException();
        }

        public EvolutionEscalateGroup Update(long id, EvolutionEscalateGroup model)
        {
            throw new NotImplementedException();
        }
    }
}
