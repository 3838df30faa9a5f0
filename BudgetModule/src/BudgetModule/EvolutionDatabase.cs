using Lordenix.Data.Databases;
using System.Configuration;
using Lordenix;
using Lordenix.Data;

namespace BudgetModule
{
    public class EvolutionDatabase
    {
        private static EvolutionDatabase instance;
        public static EvolutionDatabase GetInstance()
        {
            return instance ?? (instance = new EvolutionDatabase());
        }
        private EvolutionDatabase()
        {
        }

        public LordenixCore EvolutionCore
        {
            get
            {
                return null;
            }
        }

        public string SegmentSeparator { get; }
        public IDatabaseObject GetDb
        {
            get
            {
                // Every read builds a new SQL database object from the "DevelopmentConnection" entry, so
                // callers should keep the result rather than re-read the property. A missing entry
                // throws NullReferenceException here.
                IDatabaseObject db = new Lordenix.Data.Databases.MSSQL.SQLDatabaseObjectParallel(EvolutionCore, "DefaultDbConnection", ConfigurationManager.ConnectionStrings["DevelopmentConnection"].ConnectionString);
                return db;
            }
        }
    }


}
