/*
 * Holds a login name paired with a ServerInfoId.
 */
namespace BudgetModule.BLL.Structs
{
    public struct LoginModel
    {
        public long ServerInfoId { get; set; }
        public string LoginName { get; set; }
    }
}
