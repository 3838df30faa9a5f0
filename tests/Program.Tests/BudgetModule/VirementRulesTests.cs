/*
 * Tests the virement validation helpers against FakeDatabase, whose Tables and Scalars callbacks
 * answer by finding a fragment of each query's SQL text. Each case sets the fake answers, runs one
 * check and asserts either whether the line got validation messages or the boolean the helper
 * returns.
 */
using System.Collections.Generic;
using System.Linq;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using Program.Tests.Evoflow;
using Xunit;

namespace Program.Tests.BudgetModule
{
    [Collection(FakeDatabase.Collection)]
    public class VirementRulesTests
    {
        [Theory]
        // budget 10000, default maximum 20 %: 2000 may be moved away from the account
        [InlineData(500, new[] { 1500.0 }, true)]
        [InlineData(500, new[] { 1501.0 }, false)]
        [InlineData(0, new[] { 1200.0, 900.0 }, false)] // the batch's lines from one account add up
        public void MaximumPercentageOfTheAccountBudget(double storedVirements, double[] lineAmounts, bool valid)
        {
            var fake = FakeDatabase.Install();
            // The single row, account 4 with budget 10000, answers any query containing AS
            // TotalVirement; other table queries get null.
            fake.Tables = (query, values) => query.Contains("AS TotalVirement")
                ? FakeDatabase.Table(new[] { "ID", "Name", "TotalBudget", "TotalVirement" }, new object[] { 4L, "ACC-4", 10000.0, storedVirements })
                : null;
            // All lines draw on account 4 with distinct IDs. With 500 stored, 1500 more reaches
            // exactly 2000 and passes, while 1501 fails; 1200 + 900 = 2100 fails even though each
            // line alone is under 2000.
            var lines = lineAmounts.Select((a, i) => new VirementLine(fake.Core) { ID = i + 1, FromAccountId = 4, Amount = (decimal)a }).ToList();
            var batch = new VirementBatch(fake.Core) { FilterYearId = 12, BudgetTypeId = 1 };

            var helper = new VirementValidationHelper(fake.Core);
            // Empty message lists make an untouched line read as valid. Only the last line is
            // validated, with all lines passed in.
            lines.ForEach(l => l.ValidationMessages = new List<string>());
            helper.ValidateMaximumAccountPercentage(lines.Last(), batch, lines);

            Assert.Equal(valid, !lines.Last().ValidationMessages.Any());
        }

        [Theory]
        // budget 1000 + net virements 250 - actual 600 - commitment 100 leaves 550 for the month
        [InlineData(550, true)]
        [InlineData(600, false)]
        public void MonthlyBudgetMustCoverTheLine(decimal amount, bool valid)
        {
            var fake = FakeDatabase.Install();
            // Changing any of these SQL fragments in the helper makes the fake answer null for
            // that query.
            fake.Scalars = (query, values) =>
                query.Contains("DECLARE @Month") ? 1000m
                : query.Contains("virements coming in") ? 250m
                : query.Contains("fActualDebit - fActualCredit") ? 600m
                : query.Contains("Commitment =") ? 100m
                : null;
            var line = new VirementLine(fake.Core) { ID = 3, FromAccountId = 4, FromPeriod = 7, Amount = amount, Reference = "V1" };
            line.ValidationMessages = new List<string>();

            new VirementValidationHelper(fake.Core).ValidateMonthlyBudget(line, new VirementBatch(fake.Core) { FilterYearId = 12, BudgetTypeId = 1 }, 44);

            Assert.Equal(valid, !line.ValidationMessages.Any());
        }

        [Theory]
        [InlineData(null, false)] // no row for the account type: blocked
        [InlineData(0, false)]
        [InlineData(1, true)]
        public void VirementsAreAllowedOnlyForAccountTypesMarkedSo(object stored, bool allowed)
        {
            var fake = FakeDatabase.Install();
            // stored is typed object so that InlineData can hand null straight to the fake as the
            // scalar result.
            fake.Scalars = (query, values) => query.Contains("_as_DORDERA_AccountTypeVirementAllowed") ? stored : null;

            Assert.Equal(allowed, new VirementsHelper(fake.Core).VirementsAllowedForAccountType(5));
        }
    }
}
