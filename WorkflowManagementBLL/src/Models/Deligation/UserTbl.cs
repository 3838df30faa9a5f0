/*
 * Holds the user table name that the delegation queries join against.
 */
namespace WorkflowManagement.BLL.Models.Deligation
{
    public class UserTbl
    {
        public static readonly string userTable = "UM_User";
    }
}
