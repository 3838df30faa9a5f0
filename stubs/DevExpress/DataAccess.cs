// Stand-in for DevExpress DataAccess (not served by NuGet): SQL Server connection parameters,
// the connection-strings provider the data source wizard asks, and a SQL data source holding
// custom queries that saves to and loads from XML and reads each query's result schema from the
// database. Only the members the program calls.
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DataAccess.ConnectionParameters;

namespace DevExpress.DataAccess.ConnectionParameters
{
    public abstract class DataConnectionParametersBase
    {
        internal abstract string ConnectionString { get; }

        internal abstract XElement SaveToXml();

        internal static DataConnectionParametersBase LoadFromXml(XElement element)
        {
            if (element == null)
                return null;
            return new MsSqlConnectionParameters((string)element.Attribute("Server"), (string)element.Attribute("Database"),
                (string)element.Attribute("UserName"), null,
                (string)element.Attribute("Authorization") == MsSqlAuthorizationType.Windows.ToString() ? MsSqlAuthorizationType.Windows : MsSqlAuthorizationType.SqlServer);
        }
    }

    public enum MsSqlAuthorizationType
    {
        Windows,
        SqlServer
    }

    public class MsSqlConnectionParameters : DataConnectionParametersBase
    {
        public MsSqlConnectionParameters(string serverName, string databaseName, string userName, string password, MsSqlAuthorizationType authorizationType)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
            UserName = userName;
            Password = password;
            AuthorizationType = authorizationType;
        }

        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public MsSqlAuthorizationType AuthorizationType { get; set; }

        internal override string ConnectionString
        {
            get
            {
                var builder = new SqlConnectionStringBuilder { DataSource = ServerName, InitialCatalog = DatabaseName };
                if (AuthorizationType == MsSqlAuthorizationType.Windows)
                    builder.IntegratedSecurity = true;
                else
                {
                    builder.UserID = UserName ?? "";
                    builder.Password = Password ?? "";
                }
                return builder.ConnectionString;
            }
        }

        /// <summary>The password is not written out.</summary>
        internal override XElement SaveToXml()
        {
            return new XElement("Connection",
                new XAttribute("Server", ServerName ?? ""),
                new XAttribute("Database", DatabaseName ?? ""),
                new XAttribute("UserName", UserName ?? ""),
                new XAttribute("Authorization", AuthorizationType.ToString()));
        }
    }
}

namespace DevExpress.DataAccess.Web
{
    public interface IDataSourceWizardConnectionStringsProvider
    {
        Dictionary<string, string> GetConnectionDescriptions();

        DataConnectionParametersBase GetDataConnectionParameters(string name);
    }
}

namespace DevExpress.DataAccess.Sql
{
    public abstract class SqlQuery
    {
        public string Name { get; set; }
    }

    public class CustomSqlQuery : SqlQuery
    {
        public string Sql { get; set; }
    }

    public class SqlDataSource
    {
        public SqlDataSource()
        {
        }

        public SqlDataSource(DataConnectionParametersBase connectionParameters)
        {
            ConnectionParameters = connectionParameters;
        }

        public SqlDataSource(string name, DataConnectionParametersBase connectionParameters) : this(connectionParameters)
        {
            Name = name;
        }

        public string Name { get; set; }
        public DataConnectionParametersBase ConnectionParameters { get; set; }
        public List<SqlQuery> Queries { get; } = new List<SqlQuery>();

        /// <summary>Column names and types of each query's result, by query name.</summary>
        public Dictionary<string, List<KeyValuePair<string, string>>> ResultSchema { get; } = new Dictionary<string, List<KeyValuePair<string, string>>>();

        /// <summary>
        /// Runs each custom query against the connection for its schema only and keeps its columns.
        /// </summary>
        public void RebuildResultSchema()
        {
            ResultSchema.Clear();
            using (var connection = new SqlConnection(ConnectionParameters.ConnectionString))
            {
                connection.Open();
                // Only custom SQL queries get a schema here. The DevExpress SqlDataSource also
                // rebuilds the result schema of its other query kinds, such as select and stored
                // procedure queries.
                foreach (var query in Queries.OfType<CustomSqlQuery>())
                {
                    using (var command = new SqlCommand(query.Sql, connection))
                    using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                    {
                        var columns = new List<KeyValuePair<string, string>>();
                        for (var i = 0; i < reader.FieldCount; i++)
                            columns.Add(new KeyValuePair<string, string>(reader.GetName(i), reader.GetFieldType(i)?.Name));
                        ResultSchema[query.Name] = columns;
                    }
                }
            }
        }

        public virtual XElement SaveToXml()
        {
            var element = new XElement("DataSource", new XAttribute("Name", Name ?? ""));
            if (ConnectionParameters != null)
                element.Add(ConnectionParameters.SaveToXml());
            foreach (var query in Queries.OfType<CustomSqlQuery>())
                element.Add(new XElement("Query", new XAttribute("Name", query.Name ?? ""), new XElement("Sql", query.Sql)));
            if (ResultSchema.Count > 0)
                element.Add(new XElement("ResultSchema", ResultSchema.Select(s => new XElement("View", new XAttribute("Name", s.Key),
                    s.Value.Select(c => new XElement("Field", new XAttribute("Name", c.Key), new XAttribute("Type", c.Value ?? "")))))));
            return element;
        }

        public virtual void LoadFromXml(XElement element)
        {
            Name = (string)element.Attribute("Name");
            ConnectionParameters = DataConnectionParametersBase.LoadFromXml(element.Element("Connection"));
            Queries.Clear();
            foreach (var query in element.Elements("Query"))
                Queries.Add(new CustomSqlQuery { Name = (string)query.Attribute("Name"), Sql = (string)query.Element("Sql") });
            ResultSchema.Clear();
            foreach (var view in element.Elements("ResultSchema").Elements("View"))
                ResultSchema[(string)view.Attribute("Name")] = view.Elements("Field")
                    .Select(f => new KeyValuePair<string, string>((string)f.Attribute("Name"), (string)f.Attribute("Type"))).ToList();
        }
    }
}
