namespace Lordenix.Data.Databases.Pervasive
{
    /// <summary>
    /// Connection settings for a Pervasive database: Server is the engine's host, Database the
    /// database (DBQ) name.
    /// </summary>
    public class PervasiveDatabaseConnection : IDatabaseConnection
    {
        public string Server { get; set; }

        public string Database { get; set; }

        public string GetConnectionString()
        {
            return string.Format("Provider=PervasiveOLEDB;Data Source={0};Location={1};", Database, Server);
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
