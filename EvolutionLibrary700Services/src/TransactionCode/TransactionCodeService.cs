namespace EvolutionLibrary._7._00.Services.TransactionCode
{
    using EvolutionLibrary.Contracts.Services.TransactionCode;

    /// <summary>
    /// Inherits every member of the base transaction code service unchanged.
    /// </summary>
    public class TransactionCodeService : BaseEvolutionTransactionCodeService
    {
    }
}
