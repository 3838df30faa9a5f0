/*
 * Password change input: current password, new password and its confirmation.
 */
namespace ElriDex.UserModule.Models
{
    public interface IChangePasswordRequest
    {
        string CurrentPassword { get; set; }
        string NewPassword { get; set; }
        string NewPasswordConfirmation { get; set; }
    }
}
