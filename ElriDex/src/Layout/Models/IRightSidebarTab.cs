namespace ElriDex.Layout.Models
{
    /// <summary>
    /// One right sidebar tab: a header view and a body view that share one view model.
    /// </summary>
    public interface IRightSidebarTab
    {
        /// <summary>
        /// The view path of the tab header
        /// </summary>
        string TabHeaderViewPath { get; }

        /// <summary>
        /// The view path of the tab
        /// </summary>
        string TabViewPath { get; }

        /// <summary>
        /// The view model of the tab
        /// </summary>
        object ViewModel { get; }
    }
}
