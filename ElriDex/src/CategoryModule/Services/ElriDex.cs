/*
 * Service contracts for the category module. Groups and settings are created, and categories and
 * objects are looked up by name, ID or type. Objects are added to or removed from categories, and
 * tree views are built, checked and turned into JSON. Tags are read, set and used to find object
 * IDs.
 */
using ElriDex.CategoryModule.Models;
using Lordenix.DataAwareObject;
using System;
using System.Collections.Generic;
using System.Data;

namespace ElriDex.CategoryModule.Services
{
    public interface ICategoryGroupService
    {
        ICategoryGroup CreateCategoryGroup(string name, string description);
        /// <summary>
        /// Two forms: one takes a name and description, the other an existing group object.
        /// </summary>
        ICategoryGroup CreateCategoryGroup(ICategoryGroup categoryGroup);
    }
    public interface ICategoryService
    {
        IEnumerable<ICategorySetting> GetCategorySettings();
        ICategorySetting GetCategorySetting(long ID);
        ICategorySetting GetCategorySetting(string objectType);
        /// <summary>
        /// Tree views come from a group, a setting or an object type string.
        /// onlyCategoriesWithObjects defaults to true in all three forms.
        /// </summary>
        ICategoryTreeViewNodeCollection GetTreeView(ICategoryGroup categoryGroup, bool onlyCategoriesWithObjects = true);
        ICategoryTreeViewNodeCollection GetTreeView(ICategorySetting categorySetting, bool onlyCategoriesWithObjects = true);
        ICategoryTreeViewNodeCollection GetTreeView(string objectType, bool onlyCategoriesWithObjects = true);
        void AddObjectToCategory(string objectType, long categoryID, long objectID);
        void RemoveObjectFromCategory(string objectType, long categoryID, long objectID);
        ICategory GetCategory(string categoryName);
        ICategory GetCategory(long ID);
        ICategoryGroup GetCategoryGroup(string categoryGroupName);
        ICategoryGroup GetCategoryGroup(long ID);
        IEnumerable<IDataAwareObject> GetObjects(string categoryName);
        IEnumerable<IDataAwareObject> GetObjects(ICategory category);
        System.Data.DataTable GetNameDescriptionTable(ICategory category);
        IEnumerable<ICategory> GetCategories(ICategorySetting catSetting);
        IEnumerable<ICategory> GetCategories(ICategoryGroup categoryGroup);
        /// <summary>
        /// Category IDs come as a sequence of longs here and as one string in the next overload.
        /// </summary>
        void AddObjectToCategories(ICategorySetting catSetting, long objectID, IEnumerable<long> categoryIDs);
        void AddObjectToCategories(ICategorySetting catSetting, long objectID, string categories);
        /// <summary>
        /// The object ID is a string here, while the add and remove methods take a long.
        /// </summary>
        IEnumerable<ICategory> GetObjectCategories(string objectTableName, string objectID);
        string GetSelectedCategoriesIDs();
        string GetGlobalSelectedCategoriesIDs();
        void RemoveObjectCategories(Type type, long ID);
        void CheckGlobalTreelist(ICategoryTreeViewNodeCollection globalFilterTree);
        void CheckPageFilterTreelist(ICategoryTreeViewNodeCollection globalFilterTree);
        /// <summary>
        /// withColors must be given, and extraActions defaults to an empty string, as it also does
        /// in getChildren.
        /// </summary>
        string GetTreeviewJson(ICategoryTreeViewNodeCollection treeview, bool withColors, string extraActions = "");
        List<IJsonTreelistChild> getChildren(ICategoryTreeViewNodeCollection parentNode, string extraActions = "");
        System.Collections.Generic.Dictionary<string, System.Data.DataTable> GetCategoryObjects(ICategory category);
        ICategoryTreeViewNodeCollection RemoveEmptyCategoryNodes(ICategoryTreeViewNodeCollection treeview);
        System.Collections.Generic.List<long> GetCategoriesObjectIDs(IEnumerable<long> categoryIDs, string objectTableName);
        void CheckTreeList(ICategoryTreeViewNodeCollection globalFilterTree, IEnumerable<object> nodeNamesToCheck);
        /// <summary>
        /// This overload builds the tree from a group plus a given set of objects rather than from
        /// the onlyCategoriesWithObjects flag.
        /// </summary>
        ICategoryTreeViewNodeCollection GetTreeView(ICategoryGroup cg, IEnumerable<IDataAwareObject> objects);
        bool IsColorable(long categoryGroupID);
        ICategorySetting GetCategorySettingByTable(string objectTableName);
    }
    public interface ICategorySettingService
    {
        ICategorySetting CreateCategorySetting(ICategorySetting categorySetting);
        /// <summary>
        /// The long form takes neither FilterColumn nor AllowColors, both of which ICategorySetting
        /// has.
        /// </summary>
        ICategorySetting CreateCategorySetting(string name, string description, string objectTableName, string columnName, bool isTaggable, bool isCategorizable, string objectType, long categoryGroupId);
    }
    public interface IFilterManager
    {
        string getSelectedCategories();
    }
    public interface ITagService
    {
        string GetTagTable();
        string GetTaggedTable();
        IEnumerable<ITag> GetAllTags();
        /// <summary>
        /// Two SetObjectTags forms exist: tags as one string with a column name and an untyped ID,
        /// or as strings on a data-aware object.
        /// </summary>
        void SetObjectTags(string tags, string objColumnName, object objID);
        void RemoveObjectTags(Type type, long ID);
        System.Collections.Generic.List<ITag> GetTagCloudTags(IList<IDataAwareObject> listForFilterViewModel);
        System.Collections.Generic.List<ITag> GetObjectTags(IList<IDataAwareObject> listForFilterViewModel);
        IEnumerable<ITag> GetObjectTags(IDataAwareObject dao);
        void SetSelectedTags(string tagIDs);
        /// <summary>
        /// The only asynchronous member; the object IDs come back inside a Task.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<long>> GetObjectIdsWithTags(string objectTableName, System.Collections.Generic.IEnumerable<long> tagIds);
        void SetObjectTagFilter(string objectTableName, string tags);
        void SetObjectTags(IDataAwareObject dao, IEnumerable<string> tags);
    }
}
