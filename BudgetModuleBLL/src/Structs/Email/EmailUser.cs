/*
 * Holds a user's id, user name and email address; the constructor sets all three.
 */
namespace BudgetModule.BLL.Structs.Email
{
    public struct EmailUser
    {
        public EmailUser(long userId, string userName, string email)
        {
            UserId = userId;
            UserName = userName;
            this.Email = email;
        }

        public long UserId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
    }
}
