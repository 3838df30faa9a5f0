/*
 * Reads and saves delivery addresses using the _AS_DeliveryAddress source and the
 * _AS_AddUpdateDeliveryAddress procedure, with every database call going through the core fetcher
 * from EvolutionCoreProvider. Create and Update share one validation path: a blank-code check plus
 * IsDeliveryAddressCodeInUse. That query depends on the model's IdDelAddress, so Update assigns
 * the id to the model before checking. All messages are thrown together in
 * EvolutionLibraryValidationException before anything is written. Optional text fields reach the
 * procedure as empty strings rather than nulls, and Delete calls _bspDeleteDelAddress directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.DeliveryAddress;

namespace EvolutionLibrary.Contracts.Services.DeliveryAddress
{
    /// <summary>
    /// Unlike the customer service, every member here is concrete.
    /// </summary>
    public abstract class BaseEvolutionDeliveryAddressService : BaseEvolutionService, IBaseService<EvolutionDeliveryAddress>
    {
        /// <summary>
        /// Returns the single _AS_DeliveryAddress row whose idDelAddress matches, or throws
        /// EvolutionLibraryNotFoundException when none does.
        /// </summary>
        public EvolutionDeliveryAddress Get(long id)
        {
            var result =
                EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _AS_DeliveryAddress WHERE idDelAddress = @id",
                    new Dictionary<string, Object> { { "@id", id } });
            if (result.Rows.Count == 0)
            {
                throw new EvolutionLibraryNotFoundException("Delivery Address", id);
            }
            return result.Rows[0]?.MapTo<EvolutionDeliveryAddress>();
        }

        /// <summary>
        /// Loads every delivery address with no filter or paging.
        /// </summary>
        public IEnumerable<EvolutionDeliveryAddress> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _AS_DeliveryAddress");
            return result.MapTo<EvolutionDeliveryAddress>();
        }

        /// <summary>
        /// Passes the caller's filter to ADataFilterService against _AS_DeliveryAddress. Exceptions
        /// raised inside the try are wrapped, with the original kept as the inner exception.
        /// </summary>
        public IEnumerable<EvolutionDeliveryAddress> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                var result = filterService.GetResultByFilter(filter, "_AS_DeliveryAddress",
                    EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionDeliveryAddress>();
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error during loading delivery addresses", err);
            }
        }

        /// <summary>
        /// When IdDelAddress is 0, the code check compares against every existing code, as
        /// explained at IsDeliveryAddressCodeInUse.
        /// </summary>
        public EvolutionDeliveryAddress Create(EvolutionDeliveryAddress model)
        {
            List<String> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(model.DeliveryAddressCode))
            {
                errors.Add("Code has not been filled in.");
            }

            // The in-use check runs even when the code is blank, so both messages can appear in
            // the same exception.
            if (IsDeliveryAddressCodeInUse(model))
            {
                errors.Add("The delivery address code is already in use.");
            }
            
            if (errors.Any())
            {
                throw new EvolutionLibraryValidationException(errors.ToArray());
            }

            try
            {
                // Null optional strings are replaced with empty strings before they are sent.
                // DeliveryAddressCode and IAccountId are passed as they are.
                var response = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<object>(@"EXECUTE _AS_AddUpdateDeliveryAddress
								@deliveryAddressId,
								@deliveryAddressCode,
								@cDescription,
								@cDelAddress1,
								@cDelAddress2,
								@cDelAddress3,
								@cDelAddress4,
								@cDelAddress5,
								@cDelCellular,
								@cDelContact1,
								@cDelContact2,
								@cDelFax,
								@cEmail,
								@iAccountId,
								@cDelTelephone1,
								@cDelTelephone2,
								@cDelAddressPc
					",
                    new Dictionary<string, object>
                    {
                        {"@deliveryAddressId", model.IdDelAddress},
                        {"@deliveryAddressCode", model.DeliveryAddressCode},
                        {"@cDescription", model.CDescription ?? ""},
                        {"@cDelAddress1", model.CDelAddress1 ?? ""},
                        {"@cDelAddress2", model.CDelAddress2 ?? ""},
                        {"@cDelAddress3", model.CDelAddress3 ?? ""},
                        {"@cDelAddress4", model.CDelAddress4 ?? ""},
                        {"@cDelAddress5", model.CDelAddress5 ?? ""},
                        {"@cDelCellular", model.CDelCellular ?? ""},
                        {"@cDelContact1", model.CDelContact1 ?? ""},
                        {"@cDelContact2", model.CDelContact2 ?? ""},
                        {"@cDelFax", model.CDelFax ?? ""},
                        {"@cEmail", model.CEmail ?? ""},
                        {"@iAccountId", model.IAccountId},
                        {"@cDelTelephone1", model.CDelTelephone1 ?? ""},
                        {"@cDelTelephone2", model.CDelTelephone2 ?? ""},
                        {"@cDelAddressPc", model.CDelAddressPc ?? ""}
                    });

                // The scalar the procedure returns is parsed as the new id and stored on the
                // model. A missing or non-numeric value throws inside the try and is wrapped.
                model.IdDelAddress = int.Parse(response.ToString());
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error during creating delivery address", err);
            }
            return model;
        }

        /// <summary>
        /// Counts _etblDelAddressCode rows with the same code, excluding the code row linked to
        /// this address through _etblDelAddress.iDelAddressCodeID. When the id is 0, the OR clause
        /// keeps every matching row. Example: saving address 12 with code X, which address 12
        /// already owns, counts 0 and returns false. A new address (id 0) whose code X already
        /// exists once counts 1 and returns true.
        /// </summary>
        private bool IsDeliveryAddressCodeInUse(EvolutionDeliveryAddress deliveryAddress)
        {
            var query = @"SELECT COUNT(*) FROM [dbo].[_etblDelAddressCode] 
								WHERE cDelAddressCode = @deliveryAddressCode AND (IDDelAddressCode <> (SELECT [iDelAddressCodeID] FROM  [_etblDelAddress] WHERE [idDelAddress] = @deliveryAddressId) OR @deliveryAddressId = 0)";
            var result = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<int>(query,
                new Dictionary<string, object>
                {
                    {"@deliveryAddressCode", deliveryAddress.DeliveryAddressCode},
                    {"@deliveryAddressId", deliveryAddress.IdDelAddress}
                });
            return result == 1;
        }

        /// <summary>
        /// The duplicate check and the save both use the id argument, so the check leaves out the row
        /// being saved.
        /// </summary>
        public EvolutionDeliveryAddress Update(long id, EvolutionDeliveryAddress model)
        {
            List<String> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(model.DeliveryAddressCode))
            {
                errors.Add("Code has not been filled in.");
            }

            // This assignment must come before the duplicate check, which reads IdDelAddress to
            // exclude this address's own code. It also means the returned model carries the id.
            model.IdDelAddress = (int)id;
            if (IsDeliveryAddressCodeInUse(model))
            {
                errors.Add("The delivery address code is already in use.");
            }

            if (errors.Any())
            {
                throw new EvolutionLibraryValidationException(errors.ToArray());
            }

            try
            {
                // The procedure's return value is not read. The model is returned as given, apart
                // from the id set above.
                EvolutionCoreProvider.CoreFetcher().Database.RunScalar(@"EXECUTE _AS_AddUpdateDeliveryAddress
								@deliveryAddressId,
								@deliveryAddressCode,
								@cDescription,
								@cDelAddress1,
								@cDelAddress2,
								@cDelAddress3,
								@cDelAddress4,
								@cDelAddress5,
								@cDelCellular,
								@cDelContact1,
								@cDelContact2,
								@cDelFax,
								@cEmail,
								@iAccountId,
								@cDelTelephone1,
								@cDelTelephone2,
								@cDelAddressPc
					",
                    new Dictionary<string, object>
                    {
                        {"@deliveryAddressId", id},
                        {"@deliveryAddressCode", model.DeliveryAddressCode},
                        {"@cDescription", model.CDescription ?? ""},
                        {"@cDelAddress1", model.CDelAddress1 ?? ""},
                        {"@cDelAddress2", model.CDelAddress2 ?? ""},
                        {"@cDelAddress3", model.CDelAddress3 ?? ""},
                        {"@cDelAddress4", model.CDelAddress4 ?? ""},
                        {"@cDelAddress5", model.CDelAddress5 ?? ""},
                        {"@cDelCellular", model.CDelCellular ?? ""},
                        {"@cDelContact1", model.CDelContact1 ?? ""},
                        {"@cDelContact2", model.CDelContact2 ?? ""},
                        {"@cDelFax", model.CDelFax ?? ""},
                        {"@cEmail", model.CEmail ?? ""},
                        {"@iAccountId", model.IAccountId},
                        {"@cDelTelephone1", model.CDelTelephone1 ?? ""},
                        {"@cDelTelephone2", model.CDelTelephone2 ?? ""},
                        {"@cDelAddressPc", model.CDelAddressPc ?? ""}
                    });
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error during updating delivery address", err);
            }
            return model;
        }

        /// <summary>
        /// Calls _bspDeleteDelAddress with the id and then returns that same id. The return value
        /// is the argument, not a count of removed rows, and no existence check is made first.
        /// </summary>
        public long Delete(long id)
        {
            EvolutionCoreProvider.CoreFetcher().Database.Run(@"EXECUTE [_bspDeleteDelAddress] @DelAddressID = @DelAddressID", new Dictionary<string, object>
            {
                {"@DelAddressID", id}
            });
            return id;
        }
    }
}
