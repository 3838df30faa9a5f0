/*
 * PreProcess and PostProcess both take the query text, the request options and the query options;
 * when each runs is left to the caller.
 */
using Lordenix.Data.Databases.LordenixDataProtocol;

namespace Lordenix.AData
{
    public interface IADataProcessor
    {
        void PreProcess(string query, IADataRequestOptions adataOptions, IQueryOptions options);
        void PostProcess(string query, IADataRequestOptions adataOptions , IQueryOptions options);
    }
}
