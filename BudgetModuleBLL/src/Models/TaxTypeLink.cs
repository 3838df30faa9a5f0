using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models
{
    /// <summary>
    /// A tax type link
    /// </summary>
    public class TaxTypeLink : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Initializes a new instance of the TaxTypeLink class.
        /// </summary>
        public TaxTypeLink() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the TaxTypeLink class.
        /// </summary>
        /// <param name="core"></param>
        public TaxTypeLink(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// The VAT status
        /// </summary>
        public string VatStatus { get; set; }

        /// <summary>
        /// The invoice tax rate
        /// </summary>
        public string InvoicingTaxTypeId { get; set; }

        /// <summary>
        /// The tax rate of the credit note
        /// </summary>
        public string CreditNotesTaxTypeId { get; set; }

        /// <summary>
        /// The tax rate of a goods received transaction
        /// </summary>
        public string GoodsReceivedTaxTypeId { get; set; }

        /// <summary>
        /// The tax rate of a return to supplier
        /// </summary>
        public string ReturnsToSupplierTaxTypeId { get; set; }

        /// <summary>
        /// This method is used to validate the object.
        /// </summary>
        /// <returns>The error collection.</returns>
        public ErrorCollection GetValidationErrors()
        {
            // No attributes are declared on this class, so only the custom check below can add an
            // error.
            var validationContext = new ValidationContext(this);
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, validationContext, results, true);

            ErrorCollection errors = new ErrorCollection(results);

            //Only allow linking of taxtypes to SCOALink records when the SCOA item has a VAT Status
            if (string.IsNullOrWhiteSpace(this.VatStatus))
            {
                // Whitespace-only status counts as missing, same as null or empty.
                errors.Add(Severity.Warning, "An SCOA VAT Status is missing for this link.");
            }
            return errors;
        }
    }
}
