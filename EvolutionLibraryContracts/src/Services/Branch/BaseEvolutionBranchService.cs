/*
 * Read-only service over the _etblBranch table that maps rows onto EvolutionBranch. Get() returns
 * every branch, Get(filter) applies a filter string through ADataFilterService and rethrows any
 * failure as EvolutionLibraryException with the original as the inner exception, and Get(id)
 * selects by idBranch. All members are virtual so a derived service can replace them, and the
 * write methods throw NotSupportedException unless they are overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Branch;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Services.Branch
{
    public abstract class BaseEvolutionBranchService : IBaseService<EvolutionBranch>
    {
        public virtual IEnumerable<EvolutionBranch> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _etblBranch");
            return result.MapTo<EvolutionBranch>();
        }

        public virtual IEnumerable<EvolutionBranch> Get(string filter)
        {
            var tableFilter = new ADataFilterService();

            try
            {
                var result = tableFilter.GetResultByFilter(filter, "_etblBranch", EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionBranch>();
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error during loading branches", ex);
            }
        }

        public virtual EvolutionBranch Get(long id)
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _etblBranch WHERE idBranch = @ID", new Dictionary<string, dynamic>
            {
                {"@ID", id }
            });

            // When no row matches, the method throws EvolutionLibraryNotFoundException naming the
            // branch id instead of returning null.
            if (result.Rows.Count < 1)
                throw new EvolutionLibraryNotFoundException("Branch", id);

            return result.Rows[0]?.MapTo<EvolutionBranch>();
        }

        public virtual long Delete(long id)
        {
            // Deletion is supported only if a derived service overrides this method; the base
            // always rejects it.
            throw new NotSupportedException();
        }

        public virtual EvolutionBranch Create(EvolutionBranch model)
        {
            throw new NotSupportedException();
        }

        public virtual EvolutionBranch Update(long id, EvolutionBranch model)
        {
            throw new NotSupportedException();
        }
    }
}
