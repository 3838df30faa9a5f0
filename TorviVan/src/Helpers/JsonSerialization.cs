/*
 * Builds Json.NET settings for serializing data-aware objects. Both methods configure an
 * IgnorableSerializerContractResolver to hide the table, core-link and password properties
 * declared on DataAwareObject or on classes derived directly from it. They skip reference loops
 * and indent output only when the web API core has debugging enabled; the Evo variant also hides
 * Tags.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using TorviVan;
using Newtonsoft.Json;
using System.Web;

namespace TorviVan.Helpers
{
    public static class JsonSerialization
    {
        public static JsonSerializerSettings GetDataAwareSettings()
        {

            // A new resolver is built on each call, so settings returned by separate calls share
            // no ignore list.
            var ignoreResolver = new IgnorableSerializerContractResolver();
            ignoreResolver.Ignore(
                typeof(Lordenix.DataAwareObject.DataAwareObject),
                "TableName",
                "LinkedLordenixCore",
                "Password"
            );
            ignoreResolver.Ignore(
            typeof(DataAwareObject),
                "TableName",
                "LinkedLordenixCore",
                "Password"
            );
            // ReferenceLoopHandling.Ignore leaves out a reference that would loop back to an
            // object already being written, instead of throwing.
            return new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = ignoreResolver,
                Formatting = WebApiCore.GetInstance().EnableDebug ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None
            };
        }

        public static JsonSerializerSettings GetDataAwareSettingsEvo()
        {

            var ignoreResolver = new IgnorableSerializerContractResolver();
            ignoreResolver.Ignore(
                typeof(Lordenix.DataAwareObject.DataAwareObject),
                "TableName",
                "LinkedLordenixCore",
                "Password", "Tags"
            );
            ignoreResolver.Ignore(
            typeof(DataAwareObject),
                "TableName",
                "LinkedLordenixCore",
                "Password", "Tags"
            );
            return new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = ignoreResolver,
                Formatting = WebApiCore.GetInstance().EnableDebug ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None
            };
        }
    }
}
