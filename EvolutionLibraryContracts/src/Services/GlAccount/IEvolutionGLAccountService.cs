/*
 * Commits one general-ledger transaction and returns a transaction model; this service has no read
 * operations.
 */
using EvolutionLibrary.Contracts.Models.GlAccount;

namespace EvolutionLibrary.Contracts.Services.GlAccount
{
	public interface IEvolutionGLAccountService
	{
		EvolutionGLTransaction CommitGLTransaction(EvolutionGLTransaction transaction);
	}
}
