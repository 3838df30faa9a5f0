/*
 * Posts supplier ledger transactions through the SDK. Each commit opens one database transaction,
 * maps each model onto a SupplierTransaction with the vendor as account and posts it. Any failure
 * rolls back and is rethrown wrapped in EvolutionLibraryException. The posted id and audit number
 * are not copied back, so Amount is the only field that may change on the caller's models.
 */
namespace EvolutionLibrary._7._00.Services.Supplier
{
    using System;
    using System.Collections.Generic;

    using EvolutionLibrary.Contracts.Exceptions;
    using EvolutionLibrary.Contracts.Models.Supplier;
    using EvolutionLibrary.Contracts.Services.Supplier;

    using Pastel.Evolution;

    public class SupplierService : BaseEvolutionSupplierService
    {
        /// <summary>
        /// Returns the same instance it received.
        /// </summary>
        public override EvolutionSupplierTransaction CommitSupplierTransaction(EvolutionSupplierTransaction transaction)
        {
            if (transaction == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(transaction));
            }
            try
            {
                DatabaseContext.BeginTran();
                var supplierTransaction = new SupplierTransaction();
                supplierTransaction.AccountID = transaction.VendorId;
                var trCode = new TransactionCode(transaction.TrCodeId);
                // Only a positive contra id overrides the transaction code's second account; zero
                // or a negative id keeps the code's own account.
                if (transaction.ContraAccountId > 0)
                {
                    trCode.AsTransactionCode.Account2ID = transaction.ContraAccountId;
                }

                // The negation lands on the caller's model. For example, 80.00 with
                // CreditIsNegative on a non-debit code is posted and left as -80.00, and
                // committing it again would post 80.00.
                if (transaction.CreditIsNegative && !trCode.IsDebitTrans)
                {
                    transaction.Amount = -transaction.Amount;
                }
                supplierTransaction.TransactionCode = trCode;
                supplierTransaction.Amount = (double) transaction.Amount;
                supplierTransaction.ProjectID = transaction.Project;
                supplierTransaction.Reference = transaction.Reference;
                supplierTransaction.Reference2 = transaction.CReference2;
                supplierTransaction.Description = transaction.Description;
                supplierTransaction.Date = transaction.TXDate;
                supplierTransaction.Post();
                // The commit happens only after Post succeeds; any exception skips it and goes to
                // the rollback.
                DatabaseContext.CommitTran();
            }
            catch (Exception ex)
            {
                DatabaseContext.RollbackTran();
                throw new EvolutionLibraryException("Error commiting transaction", ex);
            }
            return transaction;
        }

        /// <summary>
        /// Every item is posted in one database transaction. A failure on any item, including a
        /// null element, rolls back all items posted before it. The same enumerable is returned.
        /// </summary>
        public override IEnumerable<EvolutionSupplierTransaction> CommitSupplierTransactions(IEnumerable<EvolutionSupplierTransaction> transactions)
        {
            if (transactions == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(transactions));
            }
            try
            {
                DatabaseContext.BeginTran();
                foreach (var transaction in transactions)
                {
                    var supplierTransaction = new SupplierTransaction();
                    supplierTransaction.AccountID = transaction.VendorId;
                    var trCode = new TransactionCode(transaction.TrCodeId);
                    if (transaction.ContraAccountId > 0)
                    {
                        trCode.AsTransactionCode.Account2ID = transaction.ContraAccountId;
                    }
                    if (transaction.CreditIsNegative && !trCode.IsDebitTrans)
                    {
                        transaction.Amount = -transaction.Amount;
                    }
                    supplierTransaction.TransactionCode = trCode;
                    supplierTransaction.Amount = (double)transaction.Amount;
                    supplierTransaction.ProjectID = transaction.Project;
                    supplierTransaction.Reference = transaction.Reference;
                    supplierTransaction.Reference2 = transaction.CReference2;
                    supplierTransaction.Description = transaction.Description;
                    supplierTransaction.Date = transaction.TXDate;
                    supplierTransaction.Post();
                }
                // The commit is reached only after every item has posted.
                DatabaseContext.CommitTran();
            }
            catch (Exception ex)
            {
                DatabaseContext.RollbackTran();
                throw new EvolutionLibraryException("Error commiting transactions", ex);
            }
            return transactions;
        }
    }
}
