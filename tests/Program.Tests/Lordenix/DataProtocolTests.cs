/*
 * Checks the SQL text that the MSSQL data protocol produces: select queries with joins, filters,
 * sorting and paging, single filter operators, join strings, deletion conditions and binary
 * parameters. It also checks a connection string round trip and a repeated incident post. Queries
 * come from SQLDatabaseObjectParallel, and each ConstructedQuery carries the text along with a
 * Values map from parameter name to value. The assertions match exact spacing, so a whitespace
 * change in the builders breaks them.
 */
using System;
using System.Linq;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Evolution.Incidents;
using Program.Tests.Evoflow;
using Xunit;

namespace Program.Tests.Lordenix
{
    public class DataProtocolTests
    {
        /// <summary>
        /// Shared base of ID and Name from Orders, which each test extends.
        /// </summary>
        private static SQLQueryOptions NewOptions(SQLDatabaseObjectParallel database)
        {
            var options = new SQLQueryOptions(database);
            options.Select.From = "Orders";
            options.Select.Columns.Add("ID");
            options.Select.Columns.Add("Name");
            return options;
        }

        [Fact]
        public void SelectQueryCarriesJoinFilterSortAndPagingWithParameters()
        {
            var database = new SQLDatabaseObjectParallel(null, "test");
            var options = NewOptions(database);
            options.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = "Customers c", LeftColumn = "CustomerId", RightColumn = "c.ID" });
            options.Filter.AddCondition(new FilterOption("Name", Operators.Contains, "ab"));
            options.Filter.AddCondition(new FilterOption("Status", Operators.Equal, "open", Conjunction.OR));
            options.Sort.AddOption(new SortOption("Name", true));
            options.Skip = 10;
            options.Take = 5;

            ConstructedQuery query = database.CreateSelectQuery(options);

            // The inner select holds the columns and the join and is wrapped as adatatable, so
            // WHERE and ORDER BY apply to the outer query.
            Assert.StartsWith("SELECT * FROM (  SELECT ID, Name FROM [dbo].[Orders] LEFT JOIN Customers c ON CustomerId = c.ID ", query.Query);
            // Contains becomes LIKE with a numbered parameter, while Equal names its parameter
            // after the column; the second condition's OR joins the two.
            Assert.Contains("c.ID  ) adatatable WHERE  ( [Name] LIKE @Param0  )  OR  ( [Status] = @ConditionStatus )  ORDER BY", query.Query);
            // SortOption with true gives DESC, and Skip 10 with Take 5 gives OFFSET 10 ROWS FETCH
            // NEXT 5 ROWS ONLY.
            Assert.EndsWith("ORDER BY  [Name] DESC OFFSET 10 ROWS FETCH NEXT 5 ROWS ONLY;", query.Query);
            // The wildcards go into the parameter value, not into the SQL text: ab becomes %ab%.
            Assert.Equal("%ab%", query.Values["@Param0"]);
            Assert.Equal("open", query.Values["@ConditionStatus"]);
        }

        [Fact]
        public void PagingWithoutSortStillOrdersTheRows()
        {
            var database = new SQLDatabaseObjectParallel(null, "test");
            var options = NewOptions(database);
            options.Take = 5;

            ConstructedQuery query = database.CreateSelectQuery(options);

            // SQL Server needs an ORDER BY for OFFSET and FETCH, so ORDER BY (SELECT NULL) is
            // written when no sort is set, and an unset Skip gives OFFSET 0.
            Assert.EndsWith("ORDER BY (SELECT NULL) OFFSET 0 ROWS FETCH NEXT 5 ROWS ONLY;", query.Query);
        }

        [Fact]
        public void SecondFilterOnABracketedColumnGetsAPlainParameterName()
        {
            var database = new SQLDatabaseObjectParallel(null, "test");
            var options = NewOptions(database);
            options.Filter.AddCondition(new FilterOption("[Name]", Operators.Equal, "a"));
            options.Filter.AddCondition(new FilterOption("[Name]", Operators.Equal, "b", Conjunction.OR));

            ConstructedQuery query = database.CreateSelectQuery(options);

            // The value b of the second condition on the bracketed column is stored under
            // @Condition0Name, a name without brackets.
            Assert.Contains("[Name] = @Condition0Name", query.Query);
            Assert.Equal("b", query.Values["@Condition0Name"]);
        }

        [Theory]
        [InlineData(Operators.StartsWith, "ab", "LIKE @Param0", "ab%")]
        [InlineData(Operators.EndsWith, "ab", "LIKE @Param0", "%ab")]
        [InlineData(Operators.DoesNotContain, "ab", "NOT LIKE @Param0", "%ab%")]
        [InlineData(Operators.In, "'a,b','it''s', c ", "IN (@Param0, @Param1, @Param2)", "a,b|it's|c")]
        [InlineData(Operators.NotIn, "1,2", "NOT IN (@Param0, @Param1)", "1|2")]
        [InlineData(Operators.NotInQuery, "(SELECT ID FROM Runs)", "NOT IN (SELECT ID FROM Runs)", "")]
        [InlineData(Operators.LesserOrEqual, "3", "<=", "")]
        public void OperatorsBecomeSqlWithTheirValuesAsParameters(Operators op, string right, string expectedSql, string expectedValues)
        {
            var query = new ConstructedQuery();
            var filter = new FilterOption("Col", op, right);

            // GetOperator returns the SQL fragment and adds its parameters to the query. For In,
            // the text "'a,b','it''s', c " must split on commas outside quotes, drop the quotes,
            // turn the doubled quote into one and trim, giving the three values a,b then it's then
            // c. NotInQuery and LesserOrEqual add no values, so the joined string is empty.
            Assert.Equal(expectedSql, filter.GetOperator(query));
            Assert.Equal(expectedValues, string.Join("|", query.Values.Values));
        }

        [Fact]
        public void UnsafeLiteralInListIsWrittenVerbatim()
        {
            var query = new ConstructedQuery();
            var filter = new FilterOption("Col", Operators.In, "SELECT ID FROM T") { UseUnsafeLiteral = true };

            // With UseUnsafeLiteral the right side goes inside IN () as written, and no parameter
            // is added.
            Assert.Equal("IN (SELECT ID FROM T)", filter.GetOperator(query));
            Assert.Empty(query.Values);
        }

        [Theory]
        [InlineData(JoinType.Left, "LEFT JOIN T t ON a = t.b")]
        [InlineData(JoinType.INNER, "INNER JOIN T t ON a = t.b")]
        [InlineData(JoinType.Right, "RIGHT JOIN T t ON a = t.b")]
        [InlineData(JoinType.Outer, "FULL OUTER JOIN T t ON a = t.b")]
        public void JoinsAreWrittenByType(JoinType join, string expected)
        {
            var option = new SQLJoinType { Join = join, TableName = "T t", LeftColumn = "a", RightColumn = "t.b" };

            Assert.Equal(expected, option.GetJoinString());
        }

        [Fact]
        public void AndClauseTakesEnumerablesAsInListAndEscapesIdentifiers()
        {
            var database = new SQLDatabaseObjectParallel(null, "test");

            ConstructedQuery query = database.CreateDeletionQuery("dbo", "Or]ders", new System.Collections.Generic.Dictionary<string, object>
            {
                { "ID", new[] { 1L, 2L } },
                { "Name", "x" },
            });

            // The ] in the table name is doubled inside brackets, the array becomes an IN list
            // with one numbered parameter per element, and the string becomes a single equality,
            // with AND joining the two.
            Assert.Equal("DELETE FROM [dbo].[Or]]ders] WHERE [ID] IN (@ConditionID0, @ConditionID1) AND [Name] = @ConditionName;;", query.Query);
            Assert.Equal(new object[] { 1L, 2L, "x" }, query.Values.Values);
        }

        [Fact]
        public void ByteArrayValueStaysOneBinaryParameter()
        {
            var database = new SQLDatabaseObjectParallel(null, "test");
            var data = new byte[] { 1, 2, 3 };

            ConstructedQuery query = database.CreateDeletionQuery("dbo", "Files", new System.Collections.Generic.Dictionary<string, object> { { "Data", data } });
            var command = new System.Data.SqlClient.SqlCommand(query.Query);
            database.AddParameterToCommand(command, new System.Collections.Generic.KeyValuePair<string, object>("@ConditionData", data));

            Assert.Equal("DELETE FROM [dbo].[Files] WHERE [Data] = @ConditionData;;", query.Query);
            // Although a byte array is enumerable, it stays a single equality parameter, and the
            // command gets the same array instance as its only parameter value.
            Assert.Same(data, Assert.Single(command.Parameters.Cast<System.Data.SqlClient.SqlParameter>()).Value);
            Assert.Equal(query.Query, command.CommandText);
        }

        [Fact]
        public void TrustServerCertificateSurvivesAConnectionStringRoundTrip()
        {
            var connection = SqlDatabaseConnection.GetFromConnectionString("Server=db;Database=app;TrustServerCertificate=true;");

            // Parsing the rebuilt string again must keep TrustServerCertificate true.
            var reread = SqlDatabaseConnection.GetFromConnectionString(connection.GetConnectionString());

            Assert.True(reread.TrustServerCertificate);
        }

        [Fact]
        public void NewIncidentPostedAgainKeepsAValidStatus()
        {
            var fake = FakeDatabase.Install();
            // Every scalar query answers 12.
            fake.Scalars = (q, v) => 12;
            var incident = new IncidentHeader(fake.Core, new DateTime(2024, 5, 1), 3);

            incident.PostIncident(1, 0, 3);
            incident.PostIncident(2, 0, 3);

            // The last statement, written by the second post, must set the status id to 1.
            Assert.Contains("SELECT @triIncidentStatusID  = 1 ", fake.Executed.Last().Key);
        }
    }
}
