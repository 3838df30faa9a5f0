using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using Lordenix.Udfs;
using Newtonsoft.Json.Linq;
using Program.Tests.Evoflow;
using TorviVan.Api;
using Xunit;

namespace Program.Tests.TorviVan
{
    /// <summary>
    /// User-defined fields through the program's controller and the Lordenix UDF service, on the
    /// fake database: a field created for a table is listed for that table.
    /// </summary>
    [Collection("TorviVan")]
    public class UserDefinedFieldTests : IDisposable
    {
        public void Dispose()
        {
            HttpContext.Current = null;
        }

        [Fact]
        public void AFieldCreatedForATableIsListedForThatTable()
        {
            var fake = FakeDatabase.Install();
            // The list query is answered with the visible fields that the create inserted for the table asked about.
            fake.Tables = (q, v) => !q.Contains("FROM dbo._as_UserDefinedFields rud") ? null : FakeDatabase.Table(new[] { "FieldName", "DataBaseTableName", "IsVisible" },
                fake.Executed.Where(e => e.Key.Contains("INSERT INTO [dbo].[_as_UserDefinedFields]") && Equals(e.Value["@DataBaseTableName"], v["@TableName"]) && Equals(e.Value["@IsVisible"], true))
                    .Select(e => new[] { e.Value["@FieldName"], e.Value["@DataBaseTableName"], e.Value["@IsVisible"] }).ToArray());
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/userdefinedfield", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Items["LordenixCore"] = fake.Core;

            var created = new UserDefinedFieldController().Post(new UserDefinedField(fake.Core) { FieldName = "Region", DataBaseTableName = "Project", DataType = UdfDataType.String, FieldSize = 50, IsVisible = true });
            var listed = JArray.Parse(new UserDefinedFieldController().Get("Project").Content.ReadAsStringAsync().Result);

            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            Assert.Contains(fake.Executed, e => e.Key.Contains("ALTER TABLE [Project]") && e.Key.Contains("ADD [ucRegion] VarChar(50) NULL"));
            var field = Assert.Single(listed);
            Assert.Equal("Region", (string)field["fieldName"]);
            Assert.Equal("Project", (string)field["dataBaseTableName"]);
        }
    }
}
