/*
 * Reads fixed assets from _btblFAAsset (all rows, by filter string through ADataFilterService, or
 * by idAssetNo) and updates a few of an asset's columns. Reads map rows to models with MapTo. The
 * filtered read and the update wrap their failures in EvolutionLibraryException, while the other
 * two reads let errors pass unwrapped. All methods are virtual, so a version-specific service can
 * replace them.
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
    public abstract class BaseEvolutionFixedAssetService : BaseEvolutionService, IEvolutionFixedAssetService
    {
        public virtual IEnumerable<EvolutionFixedAsset> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblFAAsset");
            return result.MapTo<EvolutionFixedAsset>();
        }

        public virtual IEnumerable<EvolutionFixedAsset> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                var result = filterService.GetResultByFilter(filter, "_btblFAAsset",
                    EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionFixedAsset>();
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error loading fixed assets", err);
            }
        }

        public virtual EvolutionFixedAsset Get(long id)
        {
            var result =
                EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblFAAsset WHERE idAssetNo = @ID",
                    new Dictionary<string, Object> { { "@ID", id } });
            // An id with no row throws EvolutionLibraryNotFoundException instead of returning
            // null.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Fixed Asset", id);
            }
            return result.Rows[0]?.MapTo<EvolutionFixedAsset>();
        }

        /// <summary>
        /// Writes the location, bar code and condition of the asset with the given id.
        /// </summary>
        public virtual EvolutionFixedAsset Update(long id, EvolutionFixedAsset model)
        {
            try
            {
                // Only iLocationNo, cBarCode and ucFACondition are written. A null bar code or
                // condition becomes DBNull, which sets that column to NULL. An id matching no row
                // affects zero rows, and nothing here checks that count.
                EvolutionCoreProvider.CoreFetcher().Database.Run(
                    "UPDATE _btblFAAsset SET iLocationNo = @ILocationNo, cBarCode = @CBarCode, ucFACondition = @UcFACondition WHERE idAssetNo = @ID",
                    new Dictionary<string, object>
                    {
                        {"@ILocationNo", model.ILocationNo},
                        {"@CBarCode", (object)model.CBarCode ?? DBNull.Value},
                        {"@UcFACondition", (object)model.UcFACondition ?? DBNull.Value},
                        {"@ID", id}
                    });
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error updating fixed asset", err);
            }
            // The model goes back as passed in, not re-read, so its other properties need not
            // match the stored row.
            return model;
        }
    }
}
