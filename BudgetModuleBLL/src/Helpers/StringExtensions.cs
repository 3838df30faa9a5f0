/*
 * Adds a Truncate extension that cuts a string to at most maxLength characters.
 */
namespace BudgetModule.BLL.Helpers
{
    public static class StringExtensions
    {
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
