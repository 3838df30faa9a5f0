/*
 * Maps a named record type together with the table its records live in and the id of its location.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_RecordType")]
    public class RecordType : DataAwareObject
    {
        public RecordType() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public RecordType(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public string Name { get; set; }

        public string RecordTableName { get; set; }

        public long LocationId { get; set; }
    }
}
