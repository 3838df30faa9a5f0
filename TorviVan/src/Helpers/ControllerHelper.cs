using Lordenix;
using System;

namespace TorviVan.Helpers
{
    static class ControllerHelper
    {
        /// <summary>
        /// T needs a public constructor that takes a single LordenixCore. Otherwise Activator
        /// throws MissingMethodException.
        /// </summary>
        public static T GetController<T>(LordenixCore core)
        {
            return (T)Activator.CreateInstance(typeof(T), core);
        }
    }
}
