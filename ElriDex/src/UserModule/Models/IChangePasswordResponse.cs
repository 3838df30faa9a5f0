/*
 * Password change result: a success flag and a new token string.
 */
namespace ElriDex.UserModule.Models
{
    public interface IChangePasswordResponse
    {
        bool Success { get; set; }
        string NewToken { get; set; }
    }
}
