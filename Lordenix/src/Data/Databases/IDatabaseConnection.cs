/*
 * Cloneable connection settings: server, database name and a method returning the connection
 * string.
 */
using System;

namespace Lordenix.Data.Databases
{
    public interface IDatabaseConnection : ICloneable
    {
        string Server { get; set; }
        string Database { get; set; }
        string GetConnectionString();
    }
}
