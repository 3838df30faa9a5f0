using ElriDex.UserModule.Authentication;
using ElriDex.UserModule.Enums;
using ElriDex.UserModule.Models;
using Lordenix;
using Lordenix.Helpers.Extentions;
using System;
using System.Text;

namespace TorviVan.Helpers.UserModule
{
    /// <summary>
    /// The user module's authenticator (an IAuthenticator export, see its InheritedExport). Stored
    /// passwords are compared by their stored text in SQL, so EncryptPassword gives the same text for
    /// the same password every time: the MD5 checksum of its UTF-8 bytes, as Lordenix's helper gives it.
    /// Signing in and the other members are the user module's work; nothing in the program calls them.
    /// </summary>
    public class UserModuleAuthenticator : IAuthenticator
    {
        public AuthenticationProvider AuthenticationProvider => AuthenticationProvider.UserModule;

        public string EncryptPassword(string password)
        {
            return Encoding.UTF8.GetBytes(password).GetMd5Checksum();
        }

        public IUser Login(LordenixCore lordenixCore, ILoginModel loginModel) => throw NotServed();
        public bool Logout() => throw NotServed();
        public string DecryptPassword(string password) => throw NotServed();
        public IChangePasswordResponse ChangePassword(IChangePasswordRequest changePasswordRequest, long databaseId = 0) => throw NotServed();
        public bool ForgotPassword(IForgotPasswordModel forgotPasswordModel) => throw NotServed();

        private static NotSupportedException NotServed()
        {
            return new NotSupportedException("Nothing in the program calls this; signing in is the user module's work.");
        }
    }
}
