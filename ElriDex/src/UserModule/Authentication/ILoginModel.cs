namespace ElriDex.UserModule.Authentication
{
    /// <summary>
    /// ServerId and DatabaseId select the target the login applies to.
    /// </summary>
    public interface ILoginModel
    {
        string UserName { get; set; }
        string Password { get; set; }
        bool RememberMe { get; set; }
        long ServerId { get; set; }

        /// <summary>
        /// Gets or sets the database identifier.
        /// </summary>
        /// <value>
        /// The database identifier.
        /// </value>
        long DatabaseId { get; set; }
    }
}
