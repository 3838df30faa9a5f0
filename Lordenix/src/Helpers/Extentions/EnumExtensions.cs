using System;
using System.ComponentModel;
using System.Reflection;

namespace Lordenix.Helpers.Extentions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member's [Description] attribute, or the member name without one.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            DescriptionAttribute description = field?.GetCustomAttribute<DescriptionAttribute>(false);

            return description?.Description ?? name;
        }
    }
}
