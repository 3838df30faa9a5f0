/*
 * Transaction codes can only be read: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.TransactionCode;

namespace EvolutionLibrary.Contracts.Services.TransactionCode
{
	public interface IEvolutionTransactionCodeService : IBaseService<EvolutionTransactionCode>
	{
	}
}
