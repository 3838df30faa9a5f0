/*
 * Checks the variance between a KPI's target and its achieved value, and whether that variance
 * calls for reasons. It also checks that unreadable numbers are refused and that account links
 * already used by another KPI of the same year are refused. The last tests cover which asset
 * verifications a job lists and how a panel rating is worked out. Each test installs a fresh fake
 * database, and its Tables and Scalars callbacks answer by matching the query text and parameter
 * values. The test then calls one service or model method and checks the result, and, where writes
 * matter, checks that fake.Executed holds no INSERT.
 */
using System.Linq;
using ElriDex.Models.Exceptions;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using Program.Tests.Evoflow;
using Xunit;
using CalcMethod = BudgetModule.BLL.Enums.Enums.CalcMethod;
using KpiValueType = BudgetModule.BLL.Enums.Enums.KpiValueType;

namespace Program.Tests.BudgetModule
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, never in parallel, so tests that
    /// install the fake database do not overlap.
    /// </summary>
    [Collection(FakeDatabase.Collection)]
    public class KpiVarianceTests
    {
        /// <summary>
        /// Variance is the achieved value minus the target: 90 against 100 gives -10, which is
        /// below target under MoreIsGood, so reasons are needed. 7 against 5 gives +2, which is
        /// above target under LessIsGood, so reasons are needed too. For dates the variance is in
        /// seconds, so one day late is 86400. An empty achieved date gives 0 and needs no reasons.
        /// Text values give 0 and never need reasons.
        /// </summary>
        [Theory]
        [InlineData(KpiValueType.Number, CalcMethod.MoreIsGood, "100", "90", -10, true)]
        [InlineData(KpiValueType.Number, CalcMethod.MoreIsGood, "100", "110", 10, false)]
        [InlineData(KpiValueType.Percentage, CalcMethod.LessIsGood, "5", "7", 2, true)]
        [InlineData(KpiValueType.Number, CalcMethod.LessIsGood, "5", "3", -2, false)]
        [InlineData(KpiValueType.Date, CalcMethod.LessIsGood, "2024-03-01", "2024-03-02", 86400, true)] // one day late
        [InlineData(KpiValueType.Date, CalcMethod.LessIsGood, "2024-03-01", "", 0, false)]
        [InlineData(KpiValueType.Text, CalcMethod.MoreIsGood, "done", "not done", 0, false)]
        public void AchievedOnTheWrongSideOfTheTargetNeedsReasons(KpiValueType valueType, CalcMethod method, string target, string achieved, int variance, bool needsReasons)
        {
            var fake = FakeDatabase.Install();
            var header = new KpiHeader(fake.Core) { ValueType = valueType, CalcMethod = method };

            // The achieved value and the target travel on two separate KpiActual objects: the
            // first carries ActualAchieved and the second carries Target, while the header decides
            // how they are read and compared.
            ActualService.CheckIfVarianceRequiresReasons(new KpiActual(fake.Core) { ActualAchieved = achieved }, new KpiActual(fake.Core) { Target = target }, header, out var needs, out var achievedVariance);

            Assert.Equal(needsReasons, needs);
            Assert.Equal(variance, achievedVariance);
        }

        [Fact]
        public void UnreadableNumbersAreRefused()
        {
            var fake = FakeDatabase.Install();
            var header = new KpiHeader(fake.Core) { ValueType = KpiValueType.Number, CalcMethod = CalcMethod.MoreIsGood };

            // "n/a" is not a number under the Number value type, so the call must throw. Single()
            // also requires that exactly one validation error is reported.
            var e = Assert.Throws<ValidationException>(() => ActualService.CheckIfVarianceRequiresReasons(new KpiActual(fake.Core) { ActualAchieved = "n/a" }, new KpiActual(fake.Core) { Target = "100" }, header, out _, out _));
            Assert.Contains("can't be parsed", e.ErrorCollection.Errors.Single().Message);
        }

        [Fact]
        public void AccountLinksAreLeftAsTheyWereWhenALaterAccountIsLinkedElsewhereThatYear()
        {
            var fake = FakeDatabase.Install();
            // The KPI table name is read from the model, so the query match follows the model's
            // table name.
            var kpiTable = new Kpi(fake.Core).TableName;
            // KPI 7 of year 2024 has no links yet; account 2 is linked to another KPI that year
            fake.Tables = (query, values) =>
                query.Contains("SELECT AccountExtensionId") ? null
                : query.Contains(kpiTable) ? FakeDatabase.Table(new[] { "ID", "YearId" }, new object[] { 7L, 2024L })
                : null;
            // The count of existing links comes back as 1 only for account 2, passed as a long, so
            // account 1 looks free and account 2 looks taken. Every other scalar comes back null.
            fake.Scalars = (query, values) => query.Contains("COUNT(KAL.ID)") && Equals(values["@accountExtensionId"], 2L) ? 1 : (object)null;
            var links = new[] { new KpiAccountLink(fake.Core) { KpiId = 7, AccountExtensionId = 1 }, new KpiAccountLink(fake.Core) { KpiId = 7, AccountExtensionId = 2 } };

            // Saving both links together must fail on account 2.
            Assert.Throws<ValidationException>(() => new KpiAccountLinkService(fake.Core).SaveAccountLinks(7, links));
            // The absence of any INSERT shows that account 1, listed first, was not written before
            // the refusal either.
            Assert.DoesNotContain(fake.Executed, e => e.Key.Contains("INSERT"));
        }

        [Fact]
        public void ASingleLinkIsRefusedWhenTheAccountIsLinkedToAnotherKpiThatYear()
        {
            var fake = FakeDatabase.Install();
            // account 2 is already linked to another KPI of KPI 7's year
            fake.Scalars = (query, values) => query.Contains("COUNT(KAL.ID)") && Equals(values["@accountExtensionId"], 2L) ? 1 : (object)null;

            // Save reports the refusal through its result's Valid flag rather than by throwing.
            var result = new KpiAccountLinkService(fake.Core).Save(new KpiAccountLink(fake.Core) { KpiId = 7, AccountExtensionId = 2 });

            Assert.False(result.Valid);
            Assert.DoesNotContain(fake.Executed, e => e.Key.Contains("INSERT"));
        }

        [Fact]
        public void AJobListsOnlyItsOwnVerificationsWhenAnotherJobHasTheSameLocation()
        {
            // The verification row is handed back only when every parameter is job 6 or location 9
            // (as an int or a string). A query that filters by job 5 therefore gets null.
            var fake = FakeDatabase.Install();
            // the only stored verification belongs to job 6, which is also at location 9
            fake.Tables = (query, values) => query.Contains(new AssetVerification(fake.Core).TableName)
                && values.Values.All(v => Equals(v, 6L) || Equals(v, 9) || Equals(v, "9"))
                ? FakeDatabase.Table(new[] { "ID", "JobId", "AssetId", "CurrentLocationId" }, new object[] { 1L, 6L, 0, 9 })
                : null;
            // Job 5 sits at the same location "9" as job 6, so a load that filtered by location
            // alone would pick up job 6's row.
            var job = new VerificationJob(fake.Core) { ID = 5, LocationId = "9" };

            job.LoadAssetVerifications();

            Assert.Empty(job.AssetVerifications);
        }

        [Fact]
        public void PanelRatingIsTheMeanOfTheCurrentPanelMembers()
        {
            var fake = FakeDatabase.Install();
            var ratingTable = new KpiRating(fake.Core).TableName;
            // Lookups of the actual's KPI and of its department answer 7 and 3; everything else
            // gets null.
            fake.Scalars = (query, values) =>
                query.Contains("SELECT KpiId") ? 7L
                : query.Contains("SELECT DepartmentId") ? 3L
                : null;
            // members 1 and 2 rate 4 and 2; user 9, no longer on the panel, rated 3 earlier
            fake.Tables = (query, values) =>
                query.Contains("SELECT PanelUserId") ? FakeDatabase.Table(new[] { "PanelUserId" }, new object[] { 1L }, new object[] { 2L })
                : query.Contains(ratingTable) ? FakeDatabase.Table(new[] { "ID", "KpiActualId", "RatedByUserId", "Rating", "IsOwnRating" },
                    new object[] { 1L, 5L, 1L, 4f, false }, new object[] { 2L, 5L, 2L, 2f, false }, new object[] { 3L, 5L, 9L, 3f, false })
                : null;

            // Members 1 and 2 rated 4 and 2, so their mean is (4 + 2) / 2 = 3. Completed is true
            // because every current panel member has rated.
            var rating = new KpiRatingService(fake.Core).GetPanelRating(5, out var completed);

            Assert.True(completed);
            Assert.Equal(3f, rating);
        }
    }
}
