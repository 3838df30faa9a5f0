/*
 * Pairs an IUser with an Employee record, using lowercase property names.
 */
using ElriDex.UserModule.Models;
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Structs
{
    public struct UserEmployee
    {
        public IUser user { get; set; }
        public Employee employee { get; set; }
    }
}
