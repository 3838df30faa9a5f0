/*
 * Maps the condition table to an object holding one Conditions string, bound either to the
 * helper's default core or to a given core.
 */
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.DatabaseTypes;
using Lordenix.Helpers;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_Condition")]
    public class Condition : DataAwareObject
    {
        public Condition() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Condition(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public string Conditions { get; set; }
    }
}
