/*
 * Contracts for the category module. Categories form a tree through their parent and belong to
 * groups, and settings bind an object table and column to a group. Filter and tag contracts narrow
 * lists, and tree-list node types describe JSON output. File manager contracts cover folders,
 * files and a provider that copies, moves, renames, uploads and reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Lordenix.DataAwareObject;

namespace ElriDex.CategoryModule.Models
{
    /// <summary>
    /// A category points to its parent both by ParentCategoryID and by the ParentCategory object.
    /// GetChildCategorieIDs takes includeSelf, which defaults to true.
    /// </summary>
    public interface ICategory : IDataAwareObject
    {
        string Name { get; set; }
        string Description { get; set; }
        string HtmlColorCode { get; set; }
        long ParentCategoryID { get; set; }
        long CategoryGroupID { get; set; }
        ICategory ParentCategory { get; set; }

        IEnumerable<long> GetChildCategorieIDs(bool includeSelf = true);
        ICategoryGroup CategoryGroup { get; set; }
    }

    public interface ICategoryGroup
    {
        long ID { get; }
        string Name { get; set; }
        string Description { get; set; }

        DataAwareCollection<ICategory> Categories { get; }
    }

    /// <summary>
    /// Link record that joins one group and one category by their IDs, with both objects available
    /// as navigation properties.
    /// </summary>
    public interface ICategoryGroupCategories : IDataAwareObject
    {
        long CategoryGroupID { get; set; }
        long CategoryID { get; set; }

        ICategory Category { get; set; }
        ICategoryGroup CategoryGroup { get; set; }
    }

    /// <summary>
    /// Binds an object type, its table and its column to a category group. It adds a filter column
    /// and flags for tagging, categorizing and colors.
    /// </summary>
    public interface ICategorySetting : IDataAwareObject
    {
        string Name { get; set; }
        string Description { get; set; }
        string ObjectTableName { get; set; }
        string ColumnName { get; set; }
        string FilterColumn { get; set; }
        string ObjectType { get; set; }
        bool IsTaggable { get; set; }
        bool IsCategorizable { get; set; }
        long CategoryGroupID { get; set; }
        bool AllowColors { get; set; }  
        ICategoryGroup CategoryGroup { get; set; }
    }

    public interface ICategoryTreeViewNode
    {
        string Name { get; set; }
    }

    /// <summary>
    /// Search over tree nodes by a predicate, returning the matches as a sequence.
    /// </summary>
    public interface ICategoryTreeViewNodeCollection
    {
        IEnumerable<ICategoryTreeViewNode> FindAllRecursive(Predicate<ICategoryTreeViewNode> match);
    }

    public interface IFileManagerFile
    {
        long ID { get; }

        string Extension { get; }

        IFileManagerFolder Folder { get; }

        DateTime LastWriteTime { get; }

        long Length { get; }

        bool Equals(IFileManagerFile other);

        string GetName();

        string FullName { get; set; }

        string Name { get; set; }

        string RelativeName { get; set; }

        string ToString();
    }

    public interface IFileManagerFolder
    {
        long ID { get; }
        string FullName { get; set; }

        string Name { get; set; }

        string GetName();

        bool IsExpanded { get; set; }

        IFileManagerFolder Parent { get; set; }

        IFileManagerFolder[] GetFolders();

        IFileManagerFile[] GetFiles();

        bool Equals(IFileManagerFolder other);
    }

    /// <summary>
    /// File operations take file and folder objects, not path strings. Only GetRelativeFolderPath
    /// also takes an ASP.NET URL resolution service.
    /// </summary>
    public interface IFileSystemProvider
    {
        IFileManagerFolder RootFolder { get; set; }

        string RootFolderDisplayName { get; }

        void CopyFile(IFileManagerFile file, IFileManagerFolder newParentFolder);

        void CopyFolder(IFileManagerFolder folder, IFileManagerFolder newParentFolder);

        void CreateFolder(IFileManagerFolder parent, string name);

        void DeleteFile(IFileManagerFile file);

        void DeleteFolder(IFileManagerFolder folder);

        bool Exists(IFileManagerFile file);

        bool Exists(IFileManagerFolder folder);

        IEnumerable<IFileManagerFile> GetFiles(IFileManagerFolder folder);

        IEnumerable<IFileManagerFolder> GetFolders(IFileManagerFolder parentFolder);

        DateTime GetLastWriteTime(IFileManagerFile file);

        long GetLength(IFileManagerFile file);

        string GetRelativeFolderPath(IFileManagerFolder folder, System.Web.UI.IUrlResolutionService rs);

        void MoveFile(IFileManagerFile file, IFileManagerFolder newParentFolder);

        void MoveFolder(IFileManagerFolder folder, IFileManagerFolder newParentFolder);

        System.IO.Stream ReadFile(IFileManagerFile file);

        void RenameFile(IFileManagerFile file, string name);

        void RenameFolder(IFileManagerFolder folder, string name);

        void UploadFile(IFileManagerFolder folder, string fileName, System.IO.Stream content);
    }

    /// <summary>
    /// Object IDs are held as untyped objects and paired with a category setting.
    /// </summary>
    public interface IFilterInfo
    {
        List<object> IDsInCategories { get; set; }
        ICategorySetting CategorySettings { get; set; }
    }

    /// <summary>
    /// PropertyNames lists property names, and InfoPerProperty maps a property name to its filter
    /// info.
    /// </summary>
    public interface IFilterModelInfo
    {
        string[] PropertyNames { get; set; }
        Dictionary<string, IFilterInfo> InfoPerProperty { get; set; }
    }

    /// <summary>
    /// The non-generic form returns an untyped object built from filter info and the named
    /// properties. The generic form below filters a typed list with one IFilterInfo.
    /// </summary>
    public interface IFilterable
    {
        object Filter(IFilterModelInfo filterInfo, params string[] propertyNames);
    }

    public interface IFilterable<T>
    {
        IEnumerable<T> FilterList(IEnumerable<T> currentList, IFilterInfo filterInfo);
    }

    /// <summary>
    /// Tree-list node with the lowercase property names id, parent, text, icon, state and data. A
    /// serializer that keeps property names writes these as the JSON keys.
    /// </summary>
    public interface IJsonTreelistChild
    {
        string id { get; set; }
        string parent { get; set; }
        string text { get; set; }
        string icon { get; set; }
        IJsonTreelistStateChild state { get; set; }
        IJsonTreelistDataChild data { get; set; }
    }

    public interface IJsonTreelistDataChild
    {
        string Actions { get; set; }
    }

    public interface IJsonTreelistStateChild
    {
        bool opened { get; set; }
        bool selected { get; set; }
    }

    public interface ITag : IDataAwareObject
    {
        string Value { get; set; }
    }

    /// <summary>
    /// Load takes the data-aware objects to work on, and PartialView returns a string.
    /// </summary>
    public interface ITagSearch
    {
        string PartialView();
        void Load(System.Collections.Generic.IEnumerable<IDataAwareObject> modelToFilter);
    }

    /// <summary>
    /// Internal contract that exposes only a read-only ID.
    /// </summary>
    internal interface ITaggable
    {
        long ID { get; }
    }
}
