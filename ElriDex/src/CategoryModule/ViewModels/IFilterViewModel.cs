/*
 * Filter view state: the category tree shown, the full tree, and the category setting behind them.
 */
using ElriDex.CategoryModule.Models;
using Lordenix.DataAwareObject;
using System.Web;


namespace ElriDex.CategoryModule.ViewModels
{
    public interface IFilterViewModel
    {
        ICategoryTreeViewNodeCollection CategoryNodes { get; set; }
        ICategoryTreeViewNodeCollection AllCategoryNodes { get; set; }
        ICategorySetting CatSetting { get; set; }
    }
}
