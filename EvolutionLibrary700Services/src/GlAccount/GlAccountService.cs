/*
 * Posts a balanced general ledger entry as two lines: a debit of the amount to the debit account
 * and a credit of the same amount to the credit account. Both lines share the transaction code,
 * project, references, description and date, and both are posted inside one database transaction.
 */
namespace EvolutionLibrary._7._00.Services.GlAccount
{
    using System;

    using EvolutionLibrary.Contracts.Exceptions;
    using EvolutionLibrary.Contracts.Models.GlAccount;
    using EvolutionLibrary.Contracts.Services.GlAccount;

    using Pastel.Evolution;

    public class GLAccountService : BaseEvolutionGLAccountService
    {
        /// <summary>
        /// Negative amounts are rejected, while zero passes the check. For example, Amount 500
        /// posts Debit 500 to DebitAccountId and Credit 500 to CreditAccountId. The model is
        /// returned unchanged.
        /// </summary>
        public override EvolutionGLTransaction CommitGLTransaction(EvolutionGLTransaction transaction)
        {
            if (transaction == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(transaction));
            }
            if (transaction.Amount < 0)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(transaction.Amount), transaction.Amount, "Amount cannot be negative for GL transaction");
            }
            try
            {
                DatabaseContext.BeginTran();
                var GLTrxDebit = new GLTransaction
                                    {
                                        AccountID = transaction.DebitAccountId,
                                        Debit = (double)transaction.Amount,
                                        TransactionCode = new TransactionCode(transaction.TrCodeId),
                                        ProjectID = transaction.Project,
                                        Reference = transaction.Reference,
                                        Reference2 = transaction.CReference2,
                                        Description = transaction.Description,
                                        Date = transaction.TxDate
                                    };

                // Each line gets its own TransactionCode instance loaded from the same id.
                var GLTrxCredit = new GLTransaction
                                     {
                                         AccountID = transaction.CreditAccountId,
                                         Credit = (double)transaction.Amount,
                                         TransactionCode = new TransactionCode(transaction.TrCodeId),
                                         ProjectID = transaction.Project,
                                         Reference = transaction.Reference,
                                         Reference2 = transaction.CReference2,
                                         Description = transaction.Description,
                                         Date = transaction.TxDate
                                     };
                // Both posts share one database transaction, so a failure posting the credit line
                // also undoes the debit line.
                GLTrxDebit.Post();
                GLTrxCredit.Post();
               
                DatabaseContext.CommitTran();
            }
            catch (Exception ex)
            {
                // The rollback runs before the rethrow, so neither half of the entry stays posted.
                DatabaseContext.RollbackTran();
                throw new EvolutionLibraryException("Error commiting transactions", ex);
            }
            return transaction;
        }
    }
}
