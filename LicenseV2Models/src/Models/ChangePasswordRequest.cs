/*
 * Carries the current password and the new password entered twice for a password change.
 */
namespace LicenseV2Models.Models
{
    public class ChangePasswordRequest
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string NewPasswordConfirmation { get; set; }
    }
}
