/*
 * Maps a value-field definition row. Dimension also builds these objects in memory from its XML,
 * filling only name, description, type, lookup table and dimension, with a positional ID.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_DimensionValueField")]
    public class DimensionValueField : DataAwareObject
    {
        public DimensionValueField() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public DimensionValueField(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Kept as an integer because Dimension writes it with ToString and reads it with
        /// int.Parse.
        /// </summary>
        public int Type { get; set; }

        public long SelectedLookupTable { get; set; }

        public long SelectedDimension { get; set; }

        public long? DimensionID { get; set; }

        public long? LocationID { get; set; }

        public long FieldCategoryID { get; set; }

        public long SortOrder { get; set; }

        public bool Required { get; set; }

        public string DefaultValue { get; set; }

    }
}
