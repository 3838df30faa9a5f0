/*
 * Posts customer ledger transactions and allocations to Pastel Evolution through its SDK. The
 * single and batch commits each wrap their posts in one database transaction, roll it back on any
 * failure and rethrow the error wrapped in EvolutionLibraryException; the posted id and audit
 * number are written back onto the caller's models. Both allocation entry points hand each pair to
 * Allocate, which loads both transactions through GetCustomerTransaction, checks the amount
 * against each outstanding balance and saves an allocation of A against B.
 * ClearTransactionAllocations removes every allocation from one transaction.
 */
namespace EvolutionLibrary._7._00.Services.Customer
{
    using System;
    using System.Collections.Generic;

    using EvolutionLibrary.Contracts.Exceptions;
    using EvolutionLibrary.Contracts.Models.Customer;
    using EvolutionLibrary.Contracts.Services.Customer;
    using EvolutionLibrary.Contracts.Structs.Customer;

    using Pastel.Evolution;

    public class CustomerService : BaseEvolutionCustomerService
    {
        /// <summary>
        /// Returns the same instance it received, with AutoIdx and CAuditNumber filled from the
        /// posted transaction; Amount may also have been negated.
        /// </summary>
        public override EvolutionCustomerTransaction CommitCustomerTransaction(EvolutionCustomerTransaction transaction)
        {
            if (transaction == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(transaction));
            }
            try
            {
                DatabaseContext.BeginTran();
                var customerTransaction = new CustomerTransaction();
                customerTransaction.AccountID = transaction.ClientId;
                var trCode = new TransactionCode(transaction.TrCodeId);
                // A contra account is set only for positive ids. Zero or a negative id leaves the
                // second account that the loaded transaction code already carries.
                if (transaction.ContraAccountId > 0)
                {
                    trCode.AsTransactionCode.Account2ID = transaction.ContraAccountId;
                }
                // The sign is flipped on the caller's model itself. For example, 150.00 with
                // CreditIsNegative on a non-debit code becomes -150.00 and stays so after return,
                // so committing the same model again would post 150.00.
                if (transaction.CreditIsNegative && !trCode.IsDebitTrans)
                {
                    transaction.Amount = -transaction.Amount;
                }
                customerTransaction.TransactionCode = trCode;
                // The SDK takes the amount as double, so the decimal is converted here.
                customerTransaction.Amount = (double)transaction.Amount;
                customerTransaction.ProjectID = transaction.Project;
                customerTransaction.Reference = transaction.Reference;
                customerTransaction.Reference2 = transaction.CReference2;
                customerTransaction.Description = transaction.Description;
                customerTransaction.Date = transaction.TXDate;
                customerTransaction.Post();
                // ID and Audit are only read after Post has written the transaction.
                transaction.AutoIdx = customerTransaction.ID;
                transaction.CAuditNumber = customerTransaction.Audit;
                DatabaseContext.CommitTran();
            }
            catch (Exception ex)
            {
                // Any failure rolls back before the wrapped rethrow, including failures while
                // loading the transaction code.
                DatabaseContext.RollbackTran();
                throw new EvolutionLibraryException("Error commiting transaction", ex);
            }
            return transaction;
        }

        /// <summary>
        /// All items are posted in one database transaction, so one failing item, including a null
        /// element, rolls back every item before it. The id and audit number are written onto the
        /// enumerated objects. A deferred query passed in would yield fresh objects when the
        /// returned sequence is enumerated again.
        /// </summary>
        public override IEnumerable<EvolutionCustomerTransaction> CommitCustomerTransactions(IEnumerable<EvolutionCustomerTransaction> transactions)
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
                    var customerTransaction = new CustomerTransaction();
                    customerTransaction.AccountID = transaction.ClientId;
                    var trCode = new TransactionCode(transaction.TrCodeId);
                    if (transaction.ContraAccountId > 0)
                    {
                        trCode.AsTransactionCode.Account2ID = transaction.ContraAccountId;
                    }
                    if (transaction.CreditIsNegative && !trCode.IsDebitTrans)
                    {
                        transaction.Amount = -transaction.Amount;
                    }
                    customerTransaction.TransactionCode = trCode;
                    customerTransaction.Amount = (double)transaction.Amount;
                    customerTransaction.ProjectID = transaction.Project;
                    customerTransaction.Reference = transaction.Reference;
                    customerTransaction.Reference2 = transaction.CReference2;
                    customerTransaction.Description = transaction.Description;
                    customerTransaction.Date = transaction.TXDate;
                    customerTransaction.Post();
                    transaction.AutoIdx = customerTransaction.ID;
                    transaction.CAuditNumber = customerTransaction.Audit;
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
        /// <summary>
        /// This method rejects negative ids. Allocate rejects zero ids, non-positive amounts,
        /// unknown transactions and amounts above either outstanding balance, and its errors are
        /// wrapped in EvolutionLibraryException. No database transaction is opened here.
        /// </summary>
        public override AllocationModel AllocateTransaction(AllocationModel allocation)
        {
            if (allocation.IdTransactionA < 0 || allocation.IdTransactionB < 0)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(allocation));
            }
            try
            {
                this.Allocate(allocation.IdTransactionA, allocation.IdTransactionB, allocation.Amount);
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error allocating transactions", ex);
            }
            return allocation;
        }

        /// <summary>
        /// Pairs are allocated in order with no enclosing database transaction. If the third of
        /// five fails, the first two stay saved and the remaining pairs are not attempted.
        /// </summary>
        public override IEnumerable<AllocationModel> AllocateTransactions(IEnumerable<AllocationModel> allocations)
        {
            if (allocations == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(allocations));
            }
            try
            {
                foreach (var allocation in allocations)
                {
                    this.Allocate(allocation.IdTransactionA, allocation.IdTransactionB, allocation.Amount);
                }
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error allocating transactions", ex);
            }
            return allocations;
        }

        /// <summary>
        /// The checks run in this order: zero ids, non-positive amount, existence of A and then B,
        /// then the amount against each outstanding balance. For example, A outstanding -300, B
        /// outstanding 200 and amount 250 passes for A (250 ≤ 300) but fails for B (250 &gt; 200).
        /// </summary>
        protected virtual void Allocate(long idTransactionA, long idTransactionB, decimal amount)
        {
            if (idTransactionA == 0)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(idTransactionA));
            }

            if (idTransactionB == 0)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(idTransactionB));
            }
            if (amount <= 0)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(amount), amount, $"Amount: ({amount}) cannot be equal to or less than zero. Transaction A: {idTransactionA}, Transaction B: {idTransactionB}");
            }
            var transactionA = this.GetCustomerTransaction(idTransactionA);

            if (transactionA == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(idTransactionA), idTransactionA, $"Transaction with id: {idTransactionA} was not found");
            }

            var transactionB = this.GetCustomerTransaction(idTransactionB);

            if (transactionB == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(idTransactionB), idTransactionB, $"Transaction with id: {idTransactionB} was not found");
            }

            // Outstanding is compared by absolute value, so a balance of either sign limits the
            // amount the same way.
            if ((double)amount > Math.Abs(transactionA.Outstanding))
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(amount), amount, $"Specified amount was larger than the outstanding amount of transaction A with id: {idTransactionA}");
            }
            if ((double)amount > Math.Abs(transactionB.Outstanding))
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(amount), amount, $"Specified amount was larger than the outstanding amount of transaction B with id: {idTransactionB}");
            }

            // The allocation is recorded on A against B, and only A's allocation list is saved.
            transactionA.Allocations.Add(transactionB, (double)amount);
            transactionA.Allocations.Save();
        }

        /// <summary>
        /// Returns the id it was given. The zero and not-found checks sit outside the try, so they
        /// throw unwrapped.
        /// </summary>
        public override long ClearTransactionAllocations(long transactionId)
        {
            if (transactionId == 0)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(transactionId), transactionId, "Transaction id is required!");
            }
            var transaction = this.GetCustomerTransaction(transactionId);
            if (transaction == null)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(transactionId), $"Transaction with id: {transactionId} was not found");
            }
            try
            {
                transaction.Allocations.Clear();
                transaction.Allocations.Save();
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error clearing transaction allocations", ex);
            }
            return transactionId;
        }

        /// <summary>
        /// Any exception from the loading constructor becomes null, and callers report null as "not
        /// found".
        /// </summary>
        protected CustomerTransaction GetCustomerTransaction(long transactionId)
        {
            CustomerTransaction customerTransaction = null;
            try
            {
                customerTransaction = new CustomerTransaction(transactionId);
            }
            catch (Exception)
            {
                customerTransaction = null;
            }
            return customerTransaction;
        }
    }
}
