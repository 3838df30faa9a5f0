/*
 * Checks that MEF composition over the report module's assembly finds its MefModule as an
 * IMefModule reporting Module.ReportModule. A second test checks that EvoflowController.NextStep
 * answers NotFound for an object with no flow, passing the object ID as the "@objId" SQL
 * parameter.
 */
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net;
using ElriDex.Enums;
using ElriDex.MEF;
using Evoflow.Api.Api;
using Evoflow.Models;
using Lordenix.Helpers;
using Xunit;

namespace Program.Tests.Reports
{
    /// <summary>
    /// The workflow API module (ReportModuleApi.MEF): joined to the program as an IMefModule, and
    /// its controller answering on the in-memory database.
    /// </summary>
    [Collection("Reports")]
    public class EvoflowApiTests
    {
        [Fact]
        public void Module_IsExportedForTheProgramToCompose()
        {
            // The catalog holds only the module's assembly; disposing the container releases the
            // parts it created.
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(ReportModuleApi.MEF.MefModule).Assembly)))
            {
                Assert.Contains(container.GetExportedValues<IMefModule>(), m => m is ReportModuleApi.MEF.MefModule && m.ModuleType == Module.ReportModule);
            }
        }

        [Fact]
        public void NextStep_AnswersNotFoundForAnObjectWithoutAFlow()
        {
            var db = new InMemoryDatabase();
            // CoreFetcher is static; the "Reports" collection keeps this from racing with other
            // classes that set it.
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;

            var response = new EvoflowController().NextStep(new FlowStatusModel { ObjectID = 42, CategoryID = 3 });

            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            // The lookup runs as raw SQL, which InMemoryDatabase records with its parameters and
            // answers with an empty table.
            Assert.Contains("@objId", db.RawQueries.First().Value.Keys);
        }
    }
}
