/*
 * Invoice lines can only be read: all rows, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.InvoiceLine;

namespace EvolutionLibrary.Contracts.Services.InvoiceLine
{
	public interface IEvolutionInvoiceLineService : IBaseService<EvolutionInvoiceLine>
	{
	}
}
