namespace Lordenix.Windows
{
    /// <summary>
    /// Progress bar for methods that notify the user of their progress.
    /// </summary>
    public interface IProgressBar
    {
    }
}
