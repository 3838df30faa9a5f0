/*
 * Lenient decimal parsing with the current culture: blank or unparsable text becomes 0, and
 * CanParseToDecimal accepts blank text because ToDecimal maps it to 0.
 */
namespace Lordenix.Helpers.Extentions
{
    public static class TextToDecimal
    {
        public static decimal ToDecimal(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return 0;

            decimal.TryParse(text, out decimal result);

            return result;
        }

        public static bool CanParseToDecimal(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return true;

            return decimal.TryParse(text, out decimal _);
        }
    }
}
