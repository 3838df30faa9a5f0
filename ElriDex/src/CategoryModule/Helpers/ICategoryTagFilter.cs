/*
 * Contract for filters that narrow a model or a list by category or by tag for one Type. The
 * target is passed by ref so an implementation can swap in a new object, and isGlobalFilter
 * defaults to false.
 */
using ElriDex.CategoryModule.Models;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;

namespace ElriDex.CategoryModule.Helpers
{
    public interface ICategoryTagFilter
    {
        Type Type { get; }
        void GetFilteredList(ref Object modelToFilter, bool isGlobalFilter = false);
        void GetCategoryFilteredList(ref System.Collections.IList modelToFilter, string objectTableName, bool isGlobalFilter = false);
        void GetTagFilteredList(ref System.Collections.IList modelToFilter, string objectTableName, bool isGlobalFilter = false);
    }
}
