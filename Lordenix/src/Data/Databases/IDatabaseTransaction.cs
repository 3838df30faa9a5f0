/*
 * Collects queries, given as raw text, as text with parameter values, or as constructed queries,
 * to be run together when Execute is called.
 */
using Lordenix.Data.Databases.LordenixDataProtocol;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Lordenix.Data.Databases
{
    public interface IDatabaseTransaction
    {
        void AddQuery(string query);
        void AddQuery(string query, Dictionary<string, Object> data);
        void AddQuery(ConstructedQuery query);
        void Execute();
    }
}
