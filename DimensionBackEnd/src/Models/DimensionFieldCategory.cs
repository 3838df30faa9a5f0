/*
 * Maps a named field category that can point at a dimension and a location, both nullable. The
 * controller lists categories by DimensionID and sets it from the route.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_DimensionFieldCategory")]
    public class DimensionFieldCategory : DataAwareObject
    {
        public DimensionFieldCategory() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public DimensionFieldCategory(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public long? DimensionID { get; set; }

        public long? LocationID { get; set; }

        public string Name { get; set; }
    }
}
