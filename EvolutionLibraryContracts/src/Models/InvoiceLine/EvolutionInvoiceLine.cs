/*
 * Maps an invoice line to _btblInvoiceLines, keyed by idInvoiceLines. The line totals are separate
 * stored values, and nothing here computes them from quantity and unit price.
 */
using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.InvoiceLine
{
    public class EvolutionInvoiceLine : BaseEvolutionModel
    {
        public override string TableName => "_btblInvoiceLines";

        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
        {
            {nameof(idInvoiceLines), idInvoiceLines}
        };

        public long idInvoiceLines { get; set; }

        public long iInvoiceID { get; set; }

        public string cDescription { get; set; }

        /// <summary>
        /// Quantities and prices are decimal, so they avoid binary floating-point rounding.
        /// </summary>
        public decimal fQuantity { get; set; }

        public decimal fUnitPriceExcl { get; set; }

        public decimal fUnitPriceIncl { get; set; }

        public decimal fQuantityLineTotIncl { get; set; }

        public decimal fQuantityLineTotExcl { get; set; }
    }
}
