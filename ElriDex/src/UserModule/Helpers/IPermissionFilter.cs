/*
 * Filters a model in place through a ref argument, for the Type it reports.
 */
using System;

namespace ElriDex.UserModule.Helpers
{
    public interface IPermissionFilter
    {
        Type Type { get; }

        void GetFilteredList(ref object modelToFilter);
    }
}
