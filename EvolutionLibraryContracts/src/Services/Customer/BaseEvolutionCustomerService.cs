/*
 * Reads and writes customer rows through the shared core fetcher from
 * EvolutionCoreProvider.CoreFetcher(), and maps result tables to EvolutionCustomer and
 * EvolutionCustomerTransaction models. Reads go to the Client table or the
 * _as_EVO_CustomerTransaction source: by key, in full, or through ADataFilterService with a
 * caller-supplied filter string. Create and Update first collect every validation message and
 * throw them together in one EvolutionLibraryValidationException. Only then do they call the
 * _AS_AddUpdateCustomer procedure with the same fourteen parameters. Allocation and
 * transaction-commit work is left abstract for subclasses to supply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Customer;
using EvolutionLibrary.Contracts.Structs.Customer;

namespace EvolutionLibrary.Contracts.Services.Customer
{
    /// <summary>
    /// Concrete subclasses supply the five abstract allocation and commit members, and inherit the
    /// query and save methods defined here.
    /// </summary>
    public abstract class BaseEvolutionCustomerService : BaseEvolutionService, IEvolutionCustomerService
    {
        /// <summary>
        /// Looks up one customer by its DCLink key. An empty result becomes
        /// EvolutionLibraryNotFoundException instead of a null return, so callers receive either
        /// the first mapped row or an exception.
        /// </summary>
        public EvolutionCustomer Get(long id)
        {
            var result =
                EvolutionCoreProvider.CoreFetcher()
                    .Database.FillTable("SELECT * FROM Client WHERE DCLink = @id",
                        new Dictionary<string, Object> { { "@id", id } });
            if (result.Rows.Count == 0)
            {
                throw new EvolutionLibraryNotFoundException("Customer", id);
            }
            return result.Rows[0]?.MapTo<EvolutionCustomer>();
        }

        /// <summary>
        /// Loads the whole Client table with no filter or paging and maps each row. Being virtual,
        /// subclasses may replace it.
        /// </summary>
        public virtual IEnumerable<EvolutionCustomer> Get()
        {
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM Client");
            return result.MapTo<EvolutionCustomer>();
        }

        /// <summary>
        /// The caller's filter string goes to ADataFilterService against the Client table. Any
        /// exception raised inside the try is wrapped in EvolutionLibraryException, with the
        /// original kept as the inner exception.
        /// </summary>
        public IEnumerable<EvolutionCustomer> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                var result = filterService.GetResultByFilter(filter, "Client",
                    EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionCustomer>();
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error during loading customers", err);
            }
        }

        /// <summary>
        /// Follows the same pattern as the filtered customer read, but runs against
        /// _as_EVO_CustomerTransaction and maps to EvolutionCustomerTransaction.
        /// </summary>
        public IEnumerable<EvolutionCustomerTransaction> GetCustomerTransactions(string filterString)
        {
            var filterService = new ADataFilterService();
            try
            {
                var result = filterService.GetResultByFilter(filterString, "_as_EVO_CustomerTransaction",
                    EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionCustomerTransaction>();
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error during loading customer transactions", err);
            }
        }

        /// <summary>
        /// Validation finishes before any write, and messages accumulate rather than stopping at
        /// the first. A model with a blank Account and a blank Name therefore yields two messages
        /// in a single exception.
        /// </summary>
        public EvolutionCustomer Create(EvolutionCustomer model)
        {
            List<String> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(model.Account))
            {
                errors.Add("Code has not been filled in.");
            }

            if (string.IsNullOrWhiteSpace(model.Name))
            {
                errors.Add("Description has not been filled in.");
            }

            // Counts other Client rows with the same Account, leaving out the row whose DCLink
            // equals model.DCLink. A count above zero adds the duplicate-code message.
            String query = "SELECT COUNT(DCLink) FROM Client WHERE Account = @Account AND DCLink <> @ID";
            var alreadyExist = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<int>(query,
                new Dictionary<string, object>
                {
                    {"@Account", model.Account},
                    {"@ID", model.DCLink}
                });
            if (alreadyExist > 0)
            {
                errors.Add("A Customer with this code already exists.");
            }

            if (errors.Any())
            {
                throw new EvolutionLibraryValidationException(errors.ToArray());
            }

            try
            {
                // RunScalar<object> reads the single value the procedure hands back, which is then
                // used as the customer's key.
                var response = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<object>(@"EXECUTE _AS_AddUpdateCustomer
								@CustomerDCLink,
								@AccountDescription,
								@AccountLimit,
								@Addressee,
								@AgentID,
								@BankAccountNo,
								@Code,
								@Description,
								@EmailAddress,
								@On_Hold,
								@Telephone,
								@Telephone2,
								@Title,
								@Webpage
					",
                    new Dictionary<string, object>
                    {
                        {"@CustomerDCLink", model.DCLink},
                        {"@AccountDescription", model.CAccDescription},
                        {"@AccountLimit", model.Credit_Limit},
                        {"@Addressee", model.Addressee},
                        {"@AgentID", model.IAgentID},
                        {"@BankAccountNo", model.BankAccNum},
                        {"@Code", model.Account},
                        {"@Description", model.Name},
                        {"@EmailAddress", model.Email},
                        {"@On_Hold", model.On_Hold},
                        {"@Telephone", model.Telephone},
                        {"@Telephone2", model.Telephone2},
                        {"@Title", model.Title},
                        {"@Webpage", model.CWebpage}
                    });

                // The returned value is parsed as the new DCLink and written onto the model, so
                // the returned model carries its key. A missing or non-numeric value throws inside
                // the try, and the caller sees EvolutionLibraryException.
                model.DCLink = int.Parse(response.ToString());
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error creating Customer", err);
            }
            return model;
        }

        /// <summary>
        /// Update does not check for a duplicate account code, and it sends the id argument
        /// to the procedure as the customer's DCLink.
        /// </summary>
        public EvolutionCustomer Update(long id, EvolutionCustomer model)
        {
            // Only the two blank-field checks run here. The returned model is the same instance
            // that was passed in, and its DCLink is left as it was.
            List<String> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(model.Account))
            {
                errors.Add("Code has not been filled in.");
            }

            if (string.IsNullOrWhiteSpace(model.Name))
            {
                errors.Add("Description has not been filled in.");
            }


            if (errors.Any())
            {
                throw new EvolutionLibraryValidationException(errors.ToArray());
            }

            try
            {
                // Run is used instead of RunScalar because nothing the procedure returns is read
                // back.
                EvolutionCoreProvider.CoreFetcher().Database.Run(@"EXECUTE _AS_AddUpdateCustomer
								@CustomerDCLink,
								@AccountDescription,
								@AccountLimit,
								@Addressee,
								@AgentID,
								@BankAccountNo,
								@Code,
								@Description,
								@EmailAddress,
								@On_Hold,
								@Telephone,
								@Telephone2,
								@Title,
								@Webpage
					",
                    new Dictionary<string, object>
                    {
                        {"@CustomerDCLink", id},
                        {"@AccountDescription", model.CAccDescription},
                        {"@AccountLimit", model.Credit_Limit},
                        {"@Addressee", model.Addressee},
                        {"@AgentID", model.IAgentID},
                        {"@BankAccountNo", model.BankAccNum},
                        {"@Code", model.Account},
                        {"@Description", model.Name},
                        {"@EmailAddress", model.Email},
                        {"@On_Hold", model.On_Hold},
                        {"@Telephone", model.Telephone},
                        {"@Telephone2", model.Telephone2},
                        {"@Title", model.Title},
                        {"@Webpage", model.CWebpage}
                    });
            }
            catch (Exception err)
            {
                throw new EvolutionLibraryException("Error during updating customer", err);
            }
            return model;
        }

        public long Delete(long id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The abstract members below are left to each concrete service; nothing in this base class
        /// calls them.
        /// </summary>
        public abstract IEnumerable<AllocationModel> AllocateTransactions(IEnumerable<AllocationModel> allocations);
        public abstract AllocationModel AllocateTransaction(AllocationModel allocation);
        
        public abstract EvolutionCustomerTransaction CommitCustomerTransaction(EvolutionCustomerTransaction transaction);
        public abstract IEnumerable<EvolutionCustomerTransaction> CommitCustomerTransactions(
            IEnumerable<EvolutionCustomerTransaction> transactions);

        public abstract long ClearTransactionAllocations(long transactionId);
    }
}
