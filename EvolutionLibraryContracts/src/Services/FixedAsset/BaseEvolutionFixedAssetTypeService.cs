/*
 * Reads fixed asset types from the _btblFAAssetType table through the core fetcher. It can return
 * all rows, the rows chosen by a filter string via ADataFilterService, or one row by
 * idAssetTypeNo. Every member is virtual, so a concrete subclass can replace any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.FixedAsset;

namespace EvolutionLibrary.Contracts.Services.FixedAsset
{
    /// <summary>
    /// Declares no abstract members of its own, yet being abstract it still needs a subclass to be
    /// used as IEvolutionFixedAssetTypeService.
    /// </summary>
    public abstract class BaseEvolutionFixedAssetTypeService : BaseEvolutionService, IEvolutionFixedAssetTypeService
    {
        public virtual long Delete(long id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads every asset type, with no filter or paging.
        /// </summary>
        public virtual IEnumerable<EvolutionFixedAssetType> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblFAAssetType");
            return result.MapTo<EvolutionFixedAssetType>();
        }

        /// <summary>
        /// Failures inside the try surface as EvolutionLibraryException, with the cause kept as the
        /// inner exception.
        /// </summary>
        public virtual IEnumerable<EvolutionFixedAssetType> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                var result = filterService.GetResultByFilter(filter, "_btblFAAssetType",
                    EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionFixedAssetType>();
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error loading fixed asset types", err);
            }
        }

        /// <summary>
        /// An empty result throws EvolutionLibraryNotFoundException naming the entity and the id,
        /// rather than returning null.
        /// </summary>
        public virtual EvolutionFixedAssetType Get(long id)
        {
            var result =
                EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblFAAssetType WHERE idAssetTypeNo = @ID",
                    new Dictionary<string, Object> { { "@ID", id } });
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Fixed Asset Type", id);
            }
            return result.Rows[0]?.MapTo<EvolutionFixedAssetType>();
        }

        public virtual EvolutionFixedAssetType Create(EvolutionFixedAssetType model)
        {
            throw new NotImplementedException();
        }

        public virtual EvolutionFixedAssetType Update(long id, EvolutionFixedAssetType model)
        {
            throw new NotImplementedException();
        }
    }
}
