/*
 * Checks the MSCOA helpers that name account types and reporting combinations, map SCOA version
 * labels and step back from a period's end month to its start month. It also checks SDBIP rules
 * about changing the period while goals exist. The pure helpers are called directly. The service
 * tests script a fake database by query text, and one of them temporarily replaces the static
 * segment setup table and restores it in a finally block.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using Lordenix.Security.UserManagement;
using Moq;
using Program.Tests.Evoflow;
using Xunit;
using PeriodType = BudgetModule.BLL.Enums.Enums.PeriodType;

namespace Program.Tests.BudgetModule
{
    [Collection(FakeDatabase.Collection)]
    public class MscoaAndPeriodTests
    {
        /// <summary>
        /// Under version 1 the SCOA file decides the naming. "ITEM AL" and "ITEM RE" are named from
        /// the third level, as "Cash [Assets - Current Assets]", or give "" when that level is
        /// empty. "ITEM EX" is named from the second level, as "Employee Costs [Expenditure]". From
        /// version 2 on, only the IA/IL prefix selects third-level naming: "EX" gives "Current
        /// Assets [Assets]" even for an ITEM AL file.
        /// </summary>
        [Theory]
        // SCOA 6.1: asset/liability items ("ITEM AL") and revenue are named from the third level
        [InlineData(1, "ITEM AL", "", "Assets", "Current Assets", "Cash", "Cash [Assets - Current Assets]")]
        [InlineData(1, "ITEM RE", "", "Revenue", "Exchange Revenue", "Rent", "Rent [Revenue - Exchange Revenue]")]
        [InlineData(1, "ITEM AL", "", "Assets", "Current Assets", "", "")]
        [InlineData(1, "ITEM EX", "", "Expenditure", "Employee Costs", "Salaries", "Employee Costs [Expenditure]")]
        // later versions: the account number prefix IL/IA takes the place of the file test
        [InlineData(2, "ITEM AL", "EX", "Assets", "Current Assets", "Cash", "Current Assets [Assets]")]
        [InlineData(2, "ITEM EX", "IA", "Assets", "Current Assets", "Cash", "Cash [Assets - Current Assets]")]
        [InlineData(3, "", "IL", "Liabilities", "Current Liabilities", "Creditors", "Creditors [Liabilities - Current Liabilities]")]
        public void AccountTypeNameFollowsTheScoaVersionRule(int scoaVersion, string scoaFile, string prefix, string desc0, string desc1, string desc2, string expected)
        {
            var fake = FakeDatabase.Install();
            // The segment is built in memory; these properties are the only inputs to the name.
            var item = new SegmentModelAllVersions(fake.Core)
            {
                SCOAFile = scoaFile,
                AccountNumberPrefix = prefix,
                ShortDesc0 = desc0,
                ShortDesc1 = desc1,
                ShortDesc2 = desc2
            };

            Assert.Equal(expected, new AccountTypeHelper(fake.Core).GetAccountTypeName(scoaVersion, item));
        }

        /// <summary>
        /// The deepest filled level names the item and its path goes in brackets: with all four
        /// levels filled this gives "D [A:B:C:D]". The function combination drops level 0: "B:C:D".
        /// With only two levels filled it gives "B [A]" and "B:", the latter keeping a trailing
        /// colon.
        /// </summary>
        [Theory]
        [InlineData("A", "B", "C", "D", "D [A:B:C:D]", "B:C:D")]
        [InlineData("A", "B", "C", "", "C [A:B:C]", "B:C")]
        [InlineData("A", "B", "", "", "B [A]", "B:")]
        public void ReportingCombinationsUseTheDeepestFilledLevel(string d0, string d1, string d2, string d3, string itemCombi, string functionCombi)
        {
            var fake = FakeDatabase.Install();
            var segment = new SegmentModelAllVersions(fake.Core) { ShortDesc0 = d0, ShortDesc1 = d1, ShortDesc2 = d2, ShortDesc3 = d3 };

            Assert.Equal(itemCombi, AccountExtensionAllVersionsHelper.GetucBCACOSEItemCombi(segment));
            Assert.Equal(functionCombi, AccountExtensionAllVersionsHelper.GetucOSAFunctionCombi(segment));
        }

        /// <summary>
        /// Unknown labels such as "6.4" and the empty label both map to 0.
        /// </summary>
        [Theory]
        [InlineData("6.1", 1)]
        [InlineData("6.3", 3)]
        [InlineData("6.4", 0)]
        [InlineData("", 0)]
        public void ScoaVersionLabelMapsToItsInternalVersion(string label, int expected)
        {
            Assert.Equal(expected, ScoaHelper.GetInternalVersionFromScoaString(label));
        }

        /// <summary>
        /// The start month is the end month minus the period length plus one, wrapped into 1..12.
        /// For example, a quarter ending in 2 gives 2 - 3 + 1 = 0, which wraps to 12. A full year
        /// ending in 6 starts in 7, and one ending in 12 starts in 1.
        /// </summary>
        [Theory]
        [InlineData(9, PeriodType.Quarter, 7)]
        [InlineData(2, PeriodType.Quarter, 12)]    // wraps over the year end
        [InlineData(3, PeriodType.HalfYear, 10)]
        [InlineData(6, PeriodType.FullYear, 7)]    // financial year July to June
        [InlineData(12, PeriodType.FullYear, 1)]
        public void PeriodStartMonthStepsBackWithWrapAround(int endMonth, PeriodType type, int startMonth)
        {
            Assert.Equal(startMonth, PeriodTypeHelper.GetStartMonth(endMonth, type));
        }

        [Fact]
        public void AccountStatusMappingReadsTheSegmentThatValidationLoads()
        {
            var fake = FakeDatabase.Install();
            var segmentTable = new SegmentModel(fake.Core).TableName;
            // A fresh Guid ensures the mapping row answers only when the code passes on the
            // NodeGuid read from segment 11.
            var scoaId = Guid.NewGuid();
            // SCOA 6.1; the project segment (id 11) comes from the database, answered slowly
            fake.Tables = (query, values) =>
                query.Contains("_as_DORDERA_MunicipalSettings") ? FakeDatabase.Table(new[] { "ID", "Name", "Value" }, new object[] { 1L, "CurrentDorderaSCOAVersionId", "1" })
                : query.Contains(segmentTable) && Equals(values.Values.FirstOrDefault(), 11L) ? Slowly(FakeDatabase.Table(new[] { "ID", "NodeGuid" }, new object[] { 11L, scoaId }))
                : query.Contains("_as_DORDERA_V_A1ScheduleMapping") && Equals(values["Scoaid"], scoaId) ? FakeDatabase.Table(new[] { "IudfMappingCode" }, new object[] { "IUDF1" })
                : null;
            // Installs six segment names, ids 0 to 5. Id 0 is Project, which is the level that
            // SegmentModel0Id refers to in this test.
            SegmentSetupTableHelper.SetSegmentSetupTable(FakeDatabase.Table(new[] { "ID", "Name" },
                new object[] { 0, "Project" }, new object[] { 1, "Item" }, new object[] { 2, "Fund" }, new object[] { 3, "Function" }, new object[] { 4, "Regional" }, new object[] { 5, "Costing" }));
            try
            {
                // The account carries only its project segment id, so its SCOA id must be looked
                // up through the segment table.
                var accounts = new MscoaService(fake.Core).GetAccountsStatus(new[] { new AccountExtension(fake.Core) { SegmentModel0Id = 11 } }, new Mock<IUser>().Object, Guid.NewGuid());

                Assert.Equal("IUDF1", accounts.Single().IudfMappingCode);
            }
            finally
            {
                // The setup table is static, so it is reset even when an assertion fails, to keep
                // it out of other tests.
                SegmentSetupTableHelper.ResetSegmentSetupTable();
            }
        }

        /// <summary>
        /// Holds the thread for 300 ms before handing the table back, so the segment lookup answers
        /// late.
        /// </summary>
        private static DataTable Slowly(DataTable table)
        {
            Thread.Sleep(300);
            return table;
        }

        [Fact]
        public void SavedSdbipWithoutGoalsMayChangeItsPeriod()
        {
            var fake = FakeDatabase.Install();
            // no goal rows: MIN and MAX give NULL, which only COALESCE turns into a number
            fake.Scalars = (query, values) => query.Contains("COALESCE(") ? 0 : DBNull.Value;
            var sdbip = new Sdbip(fake.Core) { ID = 5, PeriodYearFromId = 3, PeriodYearToId = 5 };

            // With no goals, any new period range is allowed, so validation yields no results.
            Assert.Empty(sdbip.Validate(new ValidationContext(sdbip)).ToList());
        }

        [Fact]
        public void RefusedSdbipSaveKeepsTheGoalsOutsideItsNewPeriod()
        {
            var fake = FakeDatabase.Install();
            // goals run over years 3 to 5; the SDBIP is to end in year 4, which validation refuses
            fake.Scalars = (query, values) => query.Contains("MIN(YearId)") ? 3 : query.Contains("MAX(YearId)") ? 5 : (object)null;
            var goalsTable = new SdbipGoals(fake.Core).TableName;
            // Period year rows let ids 3 to 5 be described. The goals SELECT returns goal 8 of
            // SDBIP 5 in year 5; any other goal-table statement gets null.
            fake.Tables = (query, values) =>
                query.Contains("_etblPeriodYear") ? FakeDatabase.Table(new[] { "idYear", "cYearDescription", "dYearStartDate" },
                    new object[] { 3, "2023", new DateTime(2022, 7, 1) }, new object[] { 4, "2024", new DateTime(2023, 7, 1) }, new object[] { 5, "2025", new DateTime(2024, 7, 1) })
                : query.Contains(goalsTable) && query.TrimStart().StartsWith("SELECT") ? FakeDatabase.Table(new[] { "ID", "SdbipId", "YearId" }, new object[] { 8L, 5L, 5 })
                : null;

            var result = new SdbipService(fake.Core).Save(new Sdbip(fake.Core) { ID = 5, PeriodYearFromId = 3, PeriodYearToId = 4 });

            Assert.False(result.Valid);
            // Neither a DELETE nor an UPDATE may run, which shows that the goal outside the period
            // was not removed before validation refused the save.
            Assert.DoesNotContain(fake.Executed, e => e.Key.TrimStart().StartsWith("DELETE", StringComparison.OrdinalIgnoreCase) || e.Key.TrimStart().StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase));
        }
    }
}
