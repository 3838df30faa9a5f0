/*
 * Maps a named location together with the name of the object table it refers to.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_DimensionLocation")]
    public class DimensionLocation : DataAwareObject
    {
        public DimensionLocation() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public DimensionLocation(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public string Name { get; set; }

        public string ObjectTableName { get; set; }
    }
}
