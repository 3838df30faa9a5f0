/*
 * Forgot-password request: a login name plus a server info id.
 */
namespace ElriDex.UserModule.Authentication
{
    public interface IForgotPasswordModel
    {
        long ServerInfoId { get; set; }
        string LoginName { get; set; }
    }
}
