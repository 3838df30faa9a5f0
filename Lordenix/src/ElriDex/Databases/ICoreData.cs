/*
 * Exposes two SQL Server connections, a business one and a common one, as settable properties.
 */
using Lordenix.Data.Databases.MSSQL;
namespace ElriDex.Databases
{
    public interface ICoreData
    {
        SqlDatabaseConnection businessDatabase { get; set; }
        SqlDatabaseConnection evolutionCommonConnection { get; set; }
    }
}
