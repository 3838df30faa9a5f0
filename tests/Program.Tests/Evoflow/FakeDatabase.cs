// Test double: an IDatabaseObject that builds its SQL with the real SQL Server query builder
// (SQLDatabaseObjectParallel) but runs nothing: every executed statement is recorded and answered
// by the test (Tables / Scalars), so the program's own data code runs without a SQL Server.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers;

namespace Program.Tests.Evoflow
{
    public class FakeDatabase : RealProxy
    {
        /// <summary>
        /// The core is handed out through the static ModelCoreProviderHelper, so the test classes
        /// that install a fake database run one after the other in this collection.
        /// </summary>
        public const string Collection = "ModelCoreProviderHelper";

        private readonly SQLDatabaseObjectParallel builder;
        private readonly SqlDatabaseConnection connection;

        public LordenixCore Core { get; }
        public IDatabaseObject Database { get; }

        /// <summary>Each executed statement with its parameter values, in order.</summary>
        public List<KeyValuePair<string, Dictionary<string, object>>> Executed { get; } =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>The tables that the program asked to create, by name.</summary>
        public List<string> CreatedTables { get; } = new List<string>();

        /// <summary>
        /// Answers a FillTable. When it returns null: an INSERT gets its new ID back, any other
        /// query an empty table.
        /// </summary>
        public Func<string, Dictionary<string, object>, DataTable> Tables { get; set; } = (q, v) => null;

        /// <summary>Answers a RunScalar; the type's default when it returns null.</summary>
        public Func<string, Dictionary<string, object>, object> Scalars { get; set; } = (q, v) => null;

        /// <summary>
        /// A core on a fake database, made the one that ModelCoreProviderHelper hands out. Each
        /// call uses its own database name, so the DataAwareObject layout cache starts empty.
        /// </summary>
        public static FakeDatabase Install()
        {
            var fake = new FakeDatabase();
            ModelCoreProviderHelper.CoreFetcher = () => fake.Core;
            return fake;
        }

        private FakeDatabase() : base(typeof(IDatabaseObject))
        {
            Core = new LordenixCore("Tests") { CanShowForms = false };
            connection = new SqlDatabaseConnection("Fake" + Guid.NewGuid().ToString("N"), "FakeServer");
            builder = new SQLDatabaseObjectParallel(Core, "Fake");
            Database = (IDatabaseObject)GetTransparentProxy();
            Core.Database = Database;
        }

        public static DataTable Table(string[] columns, params object[][] rows)
        {
            var table = new DataTable();
            foreach (var column in columns)
                table.Columns.Add(column, typeof(object));
            foreach (var row in rows)
                table.Rows.Add(row);
            return table;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var args = call.Args;
            object result = null;
            switch (method.Name)
            {
                case "get_Connection": result = connection; break;
                case "get_Core": result = Core; break;
                case "get_DatabaseName": result = "Fake"; break;
                case "get_IsActive": result = true; break;
                case "get_GetSqlMinDate": result = new DateTime(1753, 1, 1); break;
                case "CheckIfTableExists":
                case "TestDatabase":
                case "CheckAndCreateDatabaseTables":
                case "CheckandCreateDatabaseFunctions":
                case "CheckandCreateDatabaseProcedures":
                case "CheckandCreateDatabaseViews":
                    result = true; break;
                case "CreateTable":
                    CreatedTables.Add(((TableMapper)args[0]).Name); break;
                case "Dispose":
                case "RebuildConnection":
                    break;
                case "CreateTableAsync":
                    result = Task.FromResult(0); break;
                case "Clone":
                case "CloneConnection":
                    result = Database; break;
                case "FillTable":
                case "FillTableAsTransaction":
                    result = Fill(args); break;
                case "FillTableAsync":
                    result = Task.FromResult(Fill(args)); break;
                case "Run":
                case "RunAsTransaction":
                    Record(args); break;
                case "RunAsync":
                    Record(args); result = Task.FromResult(0); break;
                case "RunScalar":
                    result = Scalar(method.ReturnType, args); break;
                default:
                    if (method.Name.StartsWith("Create") || method.Name == "SafeString" || method.Name.StartsWith("GetLastInsertPrimaryKeyQuery"))
                    {
                        result = method.Invoke(builder, args);
                        break;
                    }
                    throw new NotSupportedException("FakeDatabase: " + method.Name);
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        private KeyValuePair<string, Dictionary<string, object>> Record(object[] args)
        {
            string query;
            Dictionary<string, object> values;
            if (args[0] is ConstructedQuery constructed)
            {
                query = constructed.Query;
                values = constructed.Values;
            }
            else if (args[0] is SqlCommand command)
            {
                query = command.CommandText;
                values = new Dictionary<string, object>();
                foreach (SqlParameter parameter in command.Parameters)
                    values[parameter.ParameterName] = parameter.Value;
            }
            else
            {
                query = (string)args[0];
                values = args.Length > 1 ? args[1] as Dictionary<string, object> : null;
            }
            var entry = new KeyValuePair<string, Dictionary<string, object>>(query, values ?? new Dictionary<string, object>());
            Executed.Add(entry);
            return entry;
        }

        private DataTable Fill(object[] args)
        {
            var entry = Record(args);
            var table = Tables(entry.Key, entry.Value);
            if (table == null && entry.Key.TrimStart().StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
                table = Table(new[] { "ID" }, new object[] { (long)Executed.Count });
            return table ?? new DataTable();
        }

        private object Scalar(Type type, object[] args)
        {
            var entry = Record(args);
            var value = Scalars(entry.Key, entry.Value);
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            return type == typeof(object) ? value : Convert.ChangeType(value, type);
        }
    }
}
