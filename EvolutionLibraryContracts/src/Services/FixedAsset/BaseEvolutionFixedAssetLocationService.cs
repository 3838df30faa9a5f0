/*
 * Reads fixed asset locations from _btblFALocation: all rows, rows picked by a filter string
 * through ADataFilterService, or one row by idLocationNo. Each result is turned into models with
 * MapTo, which fills properties from columns of the same name. The methods are virtual, so a
 * version-specific service can replace any of them.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.FixedAsset;

namespace EvolutionLibrary.Contracts.Services.FixedAsset
{
    public abstract class BaseEvolutionFixedAssetLocationService : BaseEvolutionService, IEvolutionFixedAssetLocationService
    {
        public virtual IEnumerable<EvolutionFixedAssetLocation> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblFALocation");
            return result.MapTo<EvolutionFixedAssetLocation>();
        }

        public virtual IEnumerable<EvolutionFixedAssetLocation> Get(string filter)
        {
            // Only this overload wraps failures in EvolutionLibraryException; errors in Get() and
            // Get(long) reach the caller unwrapped.
            var filterService = new ADataFilterService();
            try
            {
                var result = filterService.GetResultByFilter(filter, "_btblFALocation",
                    EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionFixedAssetLocation>();
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error loading fixed asset locations", err);
            }
        }

        public virtual EvolutionFixedAssetLocation Get(long id)
        {
            var result =
                EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblFALocation WHERE idLocationNo = @ID",
                    new Dictionary<string, Object> { { "@ID", id } });
            // A missing id is reported as EvolutionLibraryNotFoundException rather than as null.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Fixed Asset Location", id);
            }
            return result.Rows[0]?.MapTo<EvolutionFixedAssetLocation>();
        }
    }
}
