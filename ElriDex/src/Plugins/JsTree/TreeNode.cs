/*
 * Models for a JSON category tree: each node holds an id, a parent id, text and an icon, plus a
 * state object and a data object. JsonTreelistDataChild turns a category node into an HTML block
 * of action icons for add, rename and delete. The category name is HTML-encoded before it is
 * placed in any attribute.
 */
using System.Net;
using ElriDex.CategoryModule.Models;

namespace ElriDex.Plugins.JsTree
{
    public class JsonTreelistChild : IJsonTreelistChild
    {
        public JsonTreelistChild()
        {
        }

        #region IJsonTreelistChild Members
        public string id { get; set; }
        public string parent { get; set; }
        public string text { get; set; }
        public string icon { get; set; }
        public string iconColor { get; set; }
        public IJsonTreelistStateChild state { get; set; }
        public IJsonTreelistDataChild data { get; set; }
        #endregion
    }
    public class JsonTreelistDataChild : IJsonTreelistDataChild
    {
        public JsonTreelistDataChild(ICategoryTreeViewNode tvNode, string extraActions = "")
        {
            // Grey is the default; callers can overwrite it through the setter.
            IconColor = "#666";
            var encodedName = WebUtility.HtmlEncode(tvNode.Name);
            // The wrapper emits {3} first, so extra actions come before add, rename and delete. If
            // extraActions contains "{0}", it is used as a format string and gets the encoded
            // name; otherwise it is inserted unchanged. For example, with extraActions "<i
            // data-id='{0}'></i>" and the name "A&B", the output is data-id='A&amp;B'.
            Actions = string.Format("<div class='tvNodeActions'>{3}{0}{1}{2}</div>"
                , string.Format(@"<i class=""fa fa-plus fa-lg fa-fw"" title=""Add subcategory"" data-action='AddSubCategory' data-parent-id='{0}' ""></i>"
                    , encodedName)
                , string.Format(@"<i class=""fa fa-pencil fa-lg fa-fw"" title=""Rename category"" data-action='RenameCategory' data-category-id='{0}' ""></i>"
                    , encodedName)
                , string.Format(@"<i class=""fa fa-times fa-lg fa-fw"" title=""Delete category""  data-action='DeleteCategory' data-category-id='{0}'""></i>"
                    , encodedName)
                , (extraActions.Contains("{0}") ? string.Format(extraActions, encodedName) : extraActions));
        }

        #region IJsonTreelistDataChild Members

        public string Actions { get; set; }
        public string IconColor { get; set; }
        #endregion IJsonTreelistDataChild Members
    }
    public class JsonTreelistStateChild : IJsonTreelistStateChild
    {
        public JsonTreelistStateChild(bool opened, bool selected)
        {
            this.opened = opened;
            this.selected = selected;
        }

        #region IJsonTreelistStateChild Members

        public bool opened { get; set; }

        public bool selected { get; set; }

        #endregion
    }
}
