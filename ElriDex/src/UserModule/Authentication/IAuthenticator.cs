using Lordenix;
using ElriDex.UserModule.Enums;
using ElriDex.UserModule.Models;
using System.ComponentModel.Composition;

namespace ElriDex.UserModule.Authentication
{
    /// <summary>
    /// InheritedExport makes every implementing class a MEF export of IAuthenticator, so several
    /// can be discovered. AuthenticationProvider tells them apart.
    /// </summary>
    [InheritedExport]
    public interface IAuthenticator
    {
        /// <summary>
        /// Gets the authentication provider.
        /// </summary>
        /// <value>
        /// The authentication provider.
        /// </value>
        AuthenticationProvider AuthenticationProvider { get; }

        /// <summary>
        /// Logins the specified login model.
        /// </summary>
        /// <param name="lordenixCore">The core.</param>
        /// <param name="loginModel">The login model.</param>
        /// <returns>IUser.</returns>
        IUser Login(LordenixCore lordenixCore, ILoginModel loginModel);

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        bool Logout();

        /// <summary>
        /// Encrypts the password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>string.</returns>
        string EncryptPassword(string password);

        /// <summary>
        /// Decrypts the password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>string.</returns>
        string DecryptPassword(string password);

        /// <summary>
        /// databaseId defaults to 0 when the caller does not supply one.
        /// </summary>
        IChangePasswordResponse ChangePassword(IChangePasswordRequest changePasswordRequest, long databaseId = 0);

        /// <summary>
        /// Forgots the password.
        /// </summary>
        /// <param name="forgotPasswordModel">The forgot password model.</param>
        /// <returns>bool.</returns>
        bool ForgotPassword(IForgotPasswordModel forgotPasswordModel);
    }
}
