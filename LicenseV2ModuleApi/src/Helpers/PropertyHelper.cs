/*
 * Keeps one process-wide dictionary of named values and fills its default keys from an assembly's
 * attributes. The product code comes from the Guid attribute, the version from the assembly name,
 * and the product name from the product attribute.
 */
using Lordenix.Helpers.Extentions;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LicenseV2ModuleApi.Helpers
{
    public static class PropertyHelper
    {
        public static Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        ////// DefaultProperties ///////
        public const string AppVersion = "AppVersion";          //(Set by LoadAssemblyConfig)
        public const string ProductCode = "ProductCode";        //(Set by LoadAssemblyConfig)
        public const string ProductName = "ProductName";        //(Set by LoadAssemblyConfig)
        public const string DatabaseVersion = "DatabaseVersion";//(Manual)

        internal static void LoadAssemblyConfig(Assembly assembly)
        {
            // A ProductCode that is already present is kept. Otherwise the assembly must carry a
            // GuidAttribute, or indexing the empty attribute array throws.
            if (!Properties.ContainsKey(ProductCode))
            {
                GuidAttribute guid = (GuidAttribute)assembly.GetCustomAttributes(typeof(GuidAttribute), true)[0];
                Properties.Add(ProductCode, guid.Value);
            }

            var attri = (AssemblyProductAttribute)assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true)[0];
            Dictionary<string, object> defaultDictionary = new Dictionary<string, object>()
            {
                { AppVersion, assembly.GetName().Version.ToString() },
                { ProductName, attri.Product }
            };

            Properties.AddRange(defaultDictionary);
        }
    }
}
