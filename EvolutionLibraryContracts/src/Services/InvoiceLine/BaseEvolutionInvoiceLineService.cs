using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.InvoiceLine;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvolutionLibrary.Contracts.Services.InvoiceLine
{
    public abstract partial class BaseEvolutionInvoiceLineService : BaseEvolutionService, IEvolutionInvoiceLineService
    {
        /// <summary>
        /// Gets all records of the model
        /// </summary>
        /// <returns>Enumerable of the type of the model</returns>
        public virtual IEnumerable<EvolutionInvoiceLine> Get()
        {
            // The table name comes from a throwaway model instance, so it always matches the table
            // attribute on EvolutionInvoiceLine.
            DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable($"SELECT * FROM {new EvolutionInvoiceLine().TableName}");

            return result.MapTo<EvolutionInvoiceLine>();
        }

        /// <summary>
        /// Gets all records of the model using the given filter string
        /// </summary>
        /// <returns>Enumerable of the type of the model</returns>
        /// <param name="filter">The sql filter to use</param>
        public virtual IEnumerable<EvolutionInvoiceLine> Get(string filter)
        {
            ADataFilterService filterService = new ADataFilterService();

            // Any failure while filtering or mapping is rethrown as an EvolutionLibraryException,
            // with the original error kept as the inner exception.
            try
            {
                DataTable result = filterService.GetResultByFilter(filter, new EvolutionInvoiceLine().TableName, EvolutionCoreProvider.CoreFetcher());

                return result.MapTo<EvolutionInvoiceLine>();
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error loading invoice lines", ex);
            }
        }

        /// <summary>
        /// Gets one record of the model with the given id
        /// </summary>
        /// <returns>Type of the model</returns>
        /// <param name="id">The id of the id field in the database</param>
        /// <exception cref="EvolutionLibraryNotFoundException">Thrown when the given record id can not be found in the database</exception>
        public virtual EvolutionInvoiceLine Get(long id)
        {
            // The id is passed as a parameter, not put into the SQL text. The WHERE clause filters
            // on idInvoiceLines.
            DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable($"SELECT * FROM {new EvolutionInvoiceLine().TableName} WHERE idInvoiceLines = @ID", new Dictionary<string, object>
            {
                {"@ID", id }
            });

            // An empty result raises a not-found error rather than returning null, so callers
            // never receive a null record.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Invoice Lines", id);
            }

            // Only the first row is mapped, so extra rows with the same id are ignored.
            return result.Rows[0].MapTo<EvolutionInvoiceLine>();
        }
    }
}
