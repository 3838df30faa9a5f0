/*
 * Checks argument validation and id handling in the Evolution services for GL accounts, customers,
 * suppliers, delivery addresses and projects. Rejected arguments surface as
 * EvolutionLibraryArgumentOutOfRangeException, whose ParamName names the argument, and some of
 * them come as the inner exception of an EvolutionLibraryException. Tests that reach the database
 * assign EvolutionCoreProvider.CoreFetcher a function that returns a LordenixCore over a Moq
 * IDatabaseObject. That mock either records the parameters sent or answers queries picked out by
 * substrings of their SQL. CoreFetcher is static, so each such test sets it before calling the
 * service.
 */
using System;
using System.Collections.Generic;
using Lordenix;
using Lordenix.Data.Databases;
using Moq;
using Xunit;
using System.Data;
using EvolutionLibrary._7._00.Services.Customer;
using EvolutionLibrary._7._00.Services.DeliveryAddress;
using EvolutionLibrary._7._00.Services.GlAccount;
using EvolutionLibrary._7._00.Services.Project;
using EvolutionLibrary._7._00.Services.Supplier;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Customer;
using EvolutionLibrary.Contracts.Models.DeliveryAddress;
using EvolutionLibrary.Contracts.Models.Supplier;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Models.GlAccount;
using EvolutionLibrary.Contracts.Models.Project;
using EvolutionLibrary.Contracts.Structs.Customer;

namespace Program.Tests.EvolutionLibrary
{
    public class EvolutionServiceArgumentTests
    {
        /// <summary>
        /// A journal needs a transaction and a non-negative amount; zero passes the checks and
        /// goes on to posting, whose failure comes back wrapped.
        /// </summary>
        [Theory]
        [InlineData(false, 0, "transaction")]
        [InlineData(true, -1, "Amount")]
        [InlineData(true, 0, null)]
        public void CommitGLTransaction_ChecksTransactionAndAmount(bool hasTransaction, int amount, string rejectedParam)
        {
            // Without a transaction the argument is null; otherwise the accounts and code are
            // nonzero so only Amount decides the outcome, -1 being rejected and 0 passing the
            // checks.
            var transaction = hasTransaction ? new EvolutionGLTransaction { Amount = amount, DebitAccountId = 1, CreditAccountId = 2, TrCodeId = 3 } : null;

            var error = Record.Exception(() => new GLAccountService().CommitGLTransaction(transaction));

            if (rejectedParam != null)
            {
                Assert.Equal(rejectedParam, Assert.IsType<EvolutionLibraryArgumentOutOfRangeException>(error).ParamName);
            }
            else
            {
                // Assert.IsType matches the exact type, so the zero case must fail with the
                // general library exception rather than the argument exception.
                Assert.IsType<EvolutionLibraryException>(error);
            }
        }

        /// <summary>
        /// Negative ids are refused before allocating; zero ids and amounts of zero or less are
        /// refused inside the allocation and arrive wrapped.
        /// </summary>
        [Theory]
        [InlineData(-1, 2, 10, "allocation", false)]
        [InlineData(1, -2, 10, "allocation", false)]
        [InlineData(0, 2, 10, "idTransactionA", true)]
        [InlineData(1, 0, 10, "idTransactionB", true)]
        [InlineData(1, 2, 0, "amount", true)]
        [InlineData(1, 2, -5, "amount", true)]
        public void AllocateTransaction_RejectsInvalidAllocations(long idA, long idB, int amount, string rejectedParam, bool wrapped)
        {
            var allocation = new AllocationModel { IdTransactionA = idA, IdTransactionB = idB, Amount = amount };

            var error = Record.Exception(() => new CustomerService().AllocateTransaction(allocation));

            // In wrapped cases the outer exception must be exactly the general library exception,
            // with the argument error as its InnerException. For example, ids 0 and 2 give an
            // inner ParamName of idTransactionA, while ids -1 and 2 are thrown directly with
            // ParamName allocation.
            if (wrapped)
            {
                Assert.IsType<EvolutionLibraryException>(error);
                error = error.InnerException;
            }
            Assert.Equal(rejectedParam, Assert.IsType<EvolutionLibraryArgumentOutOfRangeException>(error).ParamName);
        }

        /// <summary>
        /// An update by id writes to that id, whatever DCLink the model carries.
        /// </summary>
        [Fact]
        public void UpdateCustomer_WritesToTheGivenId()
        {
            Dictionary<string, object> sent = null;
            var database = new Mock<IDatabaseObject>();
            // Each Run call overwrites sent, so the assertion reads the parameters of the last
            // statement that ran.
            database.Setup(d => d.Run(It.IsAny<string>(), It.IsAny<Dictionary<string, object>>()))
                .Callback((string query, Dictionary<string, object> values) => sent = values);
            EvolutionCoreProvider.CoreFetcher = () => new LordenixCore("test") { Database = database.Object };

            // The model sets no DCLink, so the id argument is the only source of 5.
            new CustomerService().Update(5, new EvolutionCustomer { Account = "C001", Name = "Town Hall" });

            // Convert.ToInt64 accepts the parameter whether it was boxed as int or long.
            Assert.Equal(5L, Convert.ToInt64(sent["@CustomerDCLink"]));
        }

        /// <summary>
        /// A supplier updated by id with its own account code is not its own duplicate.
        /// </summary>
        [Fact]
        public void UpdateSupplier_KeepingItsAccount_IsNotADuplicate()
        {
            var database = new Mock<IDatabaseObject>();
            // The duplicate count returns 0 only when @ID is 5; if the service checked against any
            // other id, such as one left unset on the model, the count of 1 would mark S001 as a
            // duplicate.
            database.Setup(d => d.RunScalar<int>(It.Is<string>(q => q.Contains("COUNT(DCLink)")), It.IsAny<Dictionary<string, object>>()))
                .Returns((string query, Dictionary<string, object> values) => Convert.ToInt64(values["@ID"]) == 5 ? 0 : 1);
            EvolutionCoreProvider.CoreFetcher = () => new LordenixCore("test") { Database = database.Object };

            var error = Record.Exception(() => new SupplierService().Update(5, new EvolutionSupplier { Account = "S001", Name = "Water Works" }));

            // Only a validation exception fails the test; any other exception, or none, passes.
            Assert.IsNotType<EvolutionLibraryValidationException>(error);
        }

        /// <summary>
        /// A delivery address updated by id with its own code is not its own duplicate.
        /// </summary>
        [Fact]
        public void UpdateDeliveryAddress_KeepingItsCode_IsNotADuplicate()
        {
            var database = new Mock<IDatabaseObject>();
            // The code check counts 0 only for delivery address 5, so checking under the given id
            // lets the update go on.
            database.Setup(d => d.RunScalar<int>(It.Is<string>(q => q.Contains("_etblDelAddressCode")), It.IsAny<Dictionary<string, object>>()))
                .Returns((string query, Dictionary<string, object> values) => Convert.ToInt64(values["@deliveryAddressId"]) == 5 ? 0 : 1);
            EvolutionCoreProvider.CoreFetcher = () => new LordenixCore("test") { Database = database.Object };

            new DeliveryAddressService().Update(5, new EvolutionDeliveryAddress { DeliveryAddressCode = "MAIN" });

            // Verify without a Times argument requires at least one call, which proves the update
            // reached the add-or-update procedure.
            database.Verify(d => d.RunScalar(It.Is<string>(q => q.Contains("_AS_AddUpdateDeliveryAddress")), It.IsAny<Dictionary<string, object>>()));
        }

        /// <summary>
        /// A project updated by id with a changed code takes that code under its own id.
        /// </summary>
        [Fact]
        public void UpdateProject_WithAChangedCode_WritesToTheGivenId()
        {
            // Every Run call is kept, since the update may run several statements and only one of
            // them needs to carry the new code.
            var sent = new List<Dictionary<string, object>>();
            var database = new Mock<IDatabaseObject>();
            database.Setup(d => d.Run(It.IsAny<string>(), It.IsAny<Dictionary<string, object>>()))
                .Callback((string query, Dictionary<string, object> values) => sent.Add(values));
            EvolutionCoreProvider.CoreFetcher = () => new LordenixCore("test") { Database = database.Object };

            new ProjectService().Update(5, new EvolutionProject { ProjectLink = 5, ProjectCode = "P002", ProjectName = "Water Works" });

            // Some statement must pair @ID 5 with the changed code P002; the ContainsKey guard
            // skips parameter sets without @ID.
            Assert.Contains(sent, values => values.ContainsKey("@ID") && Convert.ToInt64(values["@ID"]) == 5 && (string)values["@PJCode"] == "P002");
        }

        /// <summary>
        /// A top-level project is refused only while it has subprojects.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void DeleteProject_TopLevelIsRefusedOnlyWithSubprojects(bool hasSubprojects, bool deleted)
        {
            // One row with ProjectLevel 1 marks project 7 as top level; the children table gets a
            // row only when subprojects exist.
            var level = new DataTable();
            level.Columns.Add("ProjectLevel", typeof(int));
            level.Rows.Add(1);
            var children = new DataTable();
            children.Columns.Add("Child", typeof(int));
            if (hasSubprojects)
            {
                children.Rows.Add(1);
            }
            var database = new Mock<IDatabaseObject>();
            // FillTable is answered by SQL substring: the level query gets level, and the
            // subproject query gets children.
            database.Setup(d => d.FillTable(It.Is<string>(q => q.Contains("ProjectLevel")), It.IsAny<Dictionary<string, object>>())).Returns(level);
            database.Setup(d => d.FillTable(It.Is<string>(q => q.Contains("SubProjectOfLink")), It.IsAny<Dictionary<string, object>>())).Returns(children);
            EvolutionCoreProvider.CoreFetcher = () => new LordenixCore("test") { Database = database.Object };

            var error = Record.Exception(() => new ProjectService().Delete(7));

            Assert.Equal(deleted, error == null);
            // The delete procedure must run exactly once when deletion is allowed and never when
            // it is refused.
            database.Verify(d => d.Run(It.Is<string>(q => q.Contains("_bspDeleteProject")), It.IsAny<Dictionary<string, object>>()), deleted ? Times.Once() : Times.Never());
        }

        [Fact]
        public void ClearTransactionAllocations_RequiresTransactionId()
        {
            // A transaction id of 0 must be refused, naming transactionId.
            var error = Assert.Throws<EvolutionLibraryArgumentOutOfRangeException>(() => new CustomerService().ClearTransactionAllocations(0));

            Assert.Equal("transactionId", error.ParamName);
        }
    }
}
