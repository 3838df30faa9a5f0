/*
 * Pairs a module code with a name, and turns a dictionary of codes to names into a sequence of
 * such pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace LicenseV2ModuleApi.Models
{
    public struct ModuleInfo
    {
        public string Code { get; set; }
        public string Name { get; set; }

        public ModuleInfo(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public static IEnumerable<ModuleInfo> FromModuleDictionary(IDictionary<string, string> dictionary)
        {
            if (dictionary == null)
                return Enumerable.Empty<ModuleInfo>();

            // Select is lazy, so the dictionary is read each time the result is enumerated. A null
            // dictionary yields an empty sequence instead.
            return dictionary.Select(kvp => new ModuleInfo(kvp.Key, kvp.Value));
        }
    }
}
