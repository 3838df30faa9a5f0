/*
 * Tests ActionResultHelpers and ErrorCollection. A valid result converts to bool and to its data.
 * An exception result is invalid, lists the exception's message and stays invalid when copied to
 * another data type. A collection result fails only on ERROR or FATAL entries, and line numbers
 * prefix only the messages already held.
 */
using System;
using ElriDex.Enums;
using ElriDex.Helpers;
using ElriDex.Models;
using Xunit;

namespace Program.Tests.ElriDex
{
    public class ActionResultTests
    {
        [Fact]
        public void AValidResultCarriesItsData()
        {
            var result = ActionResultHelpers.ReturnValid(42);

            // The result converts implicitly to bool from its validity, and to int from its data.
            Assert.True(result);
            Assert.Equal(42, (int)result);
        }

        [Fact]
        public void AFailureMessageMakesTheResultInvalidAndIsListed()
        {
            var result = ActionResultHelpers.ReturnFailedException("data", new InvalidOperationException("boom"));

            Assert.False(result.Valid);
            Assert.Equal("boom", Assert.Single(result.Messages.Errors).Message);
            // CopyTo changes the data type but keeps the invalid state.
            Assert.False(result.CopyTo<long>().Valid);
        }

        [Theory]
        [InlineData(Severity.FATAL, false)]
        [InlineData(Severity.ERROR, false)]
        [InlineData(Severity.WARNING, true)]
        [InlineData(Severity.INFO, true)]
        public void OnlyErrorsAndFatalsFailACollectionResult(Severity severity, bool valid)
        {
            var errors = new ErrorCollection();
            errors.Add(severity, "line problem");

            Assert.Equal(valid, ActionResultHelpers.ReturnFailedErrorCollection("data", errors).Valid);
        }

        [Fact]
        public void LineNumbersPrefixTheMessagesHeldSoFar()
        {
            var line = new ErrorCollection();
            line.Add(Severity.ERROR, "bad amount");
            // This prefixes only "bad amount". The "later" message added after the merge stays
            // bare, as the expected list shows.
            line.AddLineNumber(3);
            var all = new ErrorCollection();
            all.Merge(line);
            all.Add(Severity.WARNING, "later");

            Assert.Equal(new[] { "Line 3: bad amount", "later" }, all.Errors.ConvertAll(e => e.Message));
            // HasErrors is true because of the merged ERROR entry, even though the last entry is a
            // warning.
            Assert.True(all.HasErrors());
        }
    }
}
