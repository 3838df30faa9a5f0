namespace Lordenix.Windows
{
    /// <summary>
    /// Loading bar for methods that notify the user that work is going on.
    /// </summary>
    public interface ILoadingBar
    {
    }
}
