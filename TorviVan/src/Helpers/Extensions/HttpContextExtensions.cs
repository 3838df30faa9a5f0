using System.Web;
using Lordenix;

namespace TorviVan.Helpers.Extensions
{
    public static class HttpContextExtensions
    {
        public static string LordenixCore => "LordenixCore";

        /// <summary>
        /// Gets the Lordenix Core from the HTTP context items. We set it up in the JWT route so it's not necessary in
        /// every route.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A data structure that stores the core useful fields where LordenixCoreApi can operate on our data.</returns>
        public static LordenixCore GetLordenixCore(this HttpContext context)
        {
            // Returns null when the item is missing or not a LordenixCore; needs a non-null
            // context.
            return context.Items[LordenixCore] as LordenixCore;
        }

        public static string EvoCore => "EvoCore";

        /// <summary>
        /// Gets the Evo Core from the HTTP context items. We set it up in the JWT route so it's not necessary in
        /// every route.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A data structure that stores the core useful fields where LordenixCoreApi can operate on our data.</returns>
        public static LordenixCore GetEvoCore(this HttpContext context)
        {
            // Reads the "EvoCore" key but casts to LordenixCore, so other item types give null.
            return context.Items[EvoCore] as LordenixCore;
        }
    }
}
