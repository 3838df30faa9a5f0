/*
 * Inherits every member of the base invoice line service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.InvoiceLine
{
    using EvolutionLibrary.Contracts.Services.InvoiceLine;

    public class InvoiceLineService : BaseEvolutionInvoiceLineService
    {
    }
}
