/*
 * Tests how EvolutionFactoryHelper.GetFactory picks a factory. The test sets static state first: a
 * module path, common connection strings for 7.20 and 7.0, and a core whose mocked database
 * answers the Ver_App query. A supported version must not throw NotImplementedException. It must
 * also record its full version and create database functions, while an unsupported version throws
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lordenix;
using Lordenix.Data.Databases;
using Moq;
using Xunit;
using EvolutionLibrary._7._00.Factories;
using EvolutionLibrary._7._20.Factories;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Helpers;

namespace Program.Tests.EvolutionLibrary
{
    public class EvolutionFactoryHelperTests
    {
        /// <summary>
        /// The {0} placeholder takes the catalog name of each connection.
        /// </summary>
        private const string ConnectionString = "Data Source=127.0.0.1;Initial Catalog={0};User ID=sa;Password=x";

        /// <summary>
        /// The factory is picked by the major and minor number of the database's Ver_App; a
        /// supported version is initialised (the SDK stand-in then refuses its licence), an
        /// unsupported one is reported as not implemented.
        /// </summary>
        [Theory]
        [InlineData("7.20.4", true)]
        [InlineData("7.0.9", true)]
        [InlineData("10.0.1", false)]
        public void GetFactory_PicksFactoryByMajorAndMinorVersion(string appVersion, bool supported)
        {
            // Loads both factory assemblies, which the helper finds among the loaded assemblies.
            Assert.NotNull(typeof(Evolution700Factory).Assembly);
            Assert.NotNull(typeof(Evolution720Factory).Assembly);

            // CreateDirectory does nothing if the folder already exists, so repeated runs reuse
            // it.
            var modulePath = Path.Combine(Path.GetTempPath(), "evolibtests");
            Directory.CreateDirectory(Path.Combine(modulePath, "EvolutionLibrary"));
            EvolutionFactoryHelper.SetModulePath(modulePath);
            // Connection strings are keyed by major and minor number. For example, 7.20.4 maps to
            // 7.20 and 7.0.9 maps to 7.0.
            EvolutionFactoryHelper.AddEvolutionCommonConnectionString(new Version(7, 20), string.Format(ConnectionString, "Common720"));
            EvolutionFactoryHelper.AddEvolutionCommonConnectionString(new Version(7, 0), string.Format(ConnectionString, "Common700"));

            var connection = new Mock<IDatabaseConnection>();
            connection.Setup(c => c.GetConnectionString()).Returns(string.Format(ConnectionString, "Business"));
            var database = new Mock<IDatabaseObject>();
            database.Setup(d => d.Connection).Returns(connection.Object);
            // This matches only the single-argument RunScalar whose SQL mentions Ver_App. The
            // two-argument overload answers "" for any query.
            database.Setup(d => d.RunScalar<string>(It.Is<string>(sql => sql.Contains("Ver_App")))).Returns(appVersion);
            database.Setup(d => d.RunScalar<string>(It.IsAny<string>(), It.IsAny<Dictionary<string, object>>())).Returns("");
            database.Setup(d => d.CheckandCreateDatabaseFunctions(It.IsAny<Dictionary<string, string>>())).Returns(true);
            var core = new LordenixCore("test") { Database = database.Object };
            EvolutionCoreProvider.CoreFetcher = () => core;

            // Record.Exception returns whatever GetFactory throws, or null if nothing is thrown.
            var error = Record.Exception(() => EvolutionFactoryHelper.GetFactory());

            if (supported)
            {
                // Any other outcome, including no exception, passes this check.
                Assert.IsNotType<NotImplementedException>(error);
                // The recorded version keeps all three parts, so 7.20.4 rather than 7.20.
                Assert.Equal(Version.Parse(appVersion), EvolutionFactoryHelper.LastInitializedVersion);
                database.Verify(d => d.CheckandCreateDatabaseFunctions(It.IsAny<Dictionary<string, string>>()), Times.AtLeastOnce());
            }
            else
            {
                Assert.IsType<NotImplementedException>(error);
            }
        }
    }
}
