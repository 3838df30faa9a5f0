/*
 * How a filter joins the one before it; ParseFilterString assigns AND unless an OR token precedes
 * it.
 */
using Newtonsoft.Json;

namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    public enum Conjunction
    {
        AND, OR
    }
}
