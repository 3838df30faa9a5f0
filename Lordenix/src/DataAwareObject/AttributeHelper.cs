/*
 * Picks the label for validation messages: a display name that differs from the member name wins,
 * otherwise the member name goes through ToSentenceCase.
 */
using System.ComponentModel.DataAnnotations;
using Lordenix.Helpers.Extentions;

namespace Lordenix.DataAwareObject
{
    public static class AttributeHelper
    {
        public static string GetDisplayName(this ValidationContext validationContext)
        {
            return validationContext.DisplayName != validationContext.MemberName
                ? validationContext.DisplayName
                : validationContext.MemberName.ToSentenceCase();
        }
    }
}
