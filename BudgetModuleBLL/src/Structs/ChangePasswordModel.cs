/*
 * Carries a user's old and new password for a password change.
 */
namespace BudgetModule.BLL.Structs
{
    public struct ChangePasswordModel
    {
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
    }
}
