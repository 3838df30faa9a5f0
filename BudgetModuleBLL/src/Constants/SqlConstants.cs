/*
 * Holds the query timeout value shared by data-access code.
 */
namespace BudgetModule.BLL.Constants
{
    public static class SqlConstants
    {
        public const int QueryTimeout = 3000;
    }
}
