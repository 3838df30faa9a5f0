/*
 * Ties a dimension to a record type at a location, with sort order, condition id, column index,
 * required flag and enabled flag. DimensionQuery selects dimensions through this table's
 * LocationId, and Dimension.DeleteAll removes rows by DimensionId.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_DimensionLink")]
    public class DimensionLink : DataAwareObject
    {
        public DimensionLink() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public DimensionLink(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public long DimensionId { get; set; }

        public long RecordTypeId { get; set; }

        public int SortOrder { get; set; }

        public long DimConditionId { get; set; }

        public int DimensionColumnIndex { get; set; }

        public bool Required { get; set; }

        public bool Enabled { get; set; }

        public int LocationId { get; set; }
    }
}
