/*
 * Models a data-aware record for the _as_UserDefinedLayouts table that pairs a database table name
 * with a layout string.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace Lordenix.Udfs
{
    [TableName("_as_UserDefinedLayouts", false)]
    public class UserDefinedLayouts : DataAwareObject.DataAwareObject
    {
        /// <summary>
        /// Gets its core by invoking ModelCoreProviderHelper.CoreFetcher at construction time.
        /// </summary>
        public UserDefinedLayouts() : base(ModelCoreProviderHelper.CoreFetcher.Invoke())
        {

        }
        public UserDefinedLayouts(LordenixCore core) : base(core)
        {
        }

        public string DatabaseTableName { get; set; }

        public string Layout { get; set; }
    }
}
