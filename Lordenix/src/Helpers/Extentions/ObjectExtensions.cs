using System;
using System.Reflection;

namespace Lordenix.Helpers.Extentions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The attribute of type T on the object's class (inherited ones included), or null.
        /// </summary>
        public static T GetAttributeValue<T>(this object obj) where T : Attribute
        {
            return obj?.GetType().GetCustomAttribute<T>(true);
        }
    }
}
