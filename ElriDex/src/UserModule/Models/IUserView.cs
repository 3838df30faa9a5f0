namespace ElriDex.UserModule.Models
{
    /// <summary>
    /// Interface IUserView
    /// </summary>
    public interface IUserView
    {
        /// <summary>
        /// Path of the view to render.
        /// </summary>
        string Pathview { get; }
    }
}
