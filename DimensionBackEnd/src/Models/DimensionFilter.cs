/*
 * Maps a filter row: the name of a field, a Soft or Hard type, an enabled flag, and the id of the
 * dimension it belongs to.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_DimensionFilter")]
    public class DimensionFilter : DataAwareObject
    {
        public DimensionFilter() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public DimensionFilter(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public string Field { get; set; }

        public DimensionFilterType Type { get; set; }

        public bool Enabled { get; set; }

        public long DimensionId { get; set; }

        /// <summary>
        /// Stored as int: Soft is 0 and Hard is 1.
        /// </summary>
        public enum DimensionFilterType : int
        {
            Soft,
            Hard
        }
    }
}
