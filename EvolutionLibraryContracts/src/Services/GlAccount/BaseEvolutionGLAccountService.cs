using EvolutionLibrary.Contracts.Models.GlAccount;

namespace EvolutionLibrary.Contracts.Services.GlAccount
{
	/// <summary>
	/// Posting of general-ledger journals is left to each version's service.
	/// </summary>
	public abstract class BaseEvolutionGLAccountService : BaseEvolutionService, IEvolutionGLAccountService
	{
		public abstract EvolutionGLTransaction CommitGLTransaction(EvolutionGLTransaction transaction);
	}
}
