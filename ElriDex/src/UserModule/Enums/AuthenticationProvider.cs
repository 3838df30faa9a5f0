using ElriDex.UserModule.Models;

namespace ElriDex.UserModule.Enums
{
    /// <summary>
    /// Values start at 1, so 0 names no provider.
    /// </summary>
    public enum AuthenticationProvider
    {
        /// <summary>
        /// For <see cref="IUser"/>
        /// </summary>
        UserModule = 1,

        /// <summary>
        /// For Sales Server asn Kit <see cref="ITempUser"/>
        /// </summary>
        Evolution = 2
    }
}
