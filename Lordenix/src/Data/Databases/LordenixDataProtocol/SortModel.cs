/*
 * A sort instruction read from JSON: the "selector" field names what to sort by, and "desc" set to
 * true requests descending order.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    [ExcludeFromCodeCoverage]
    [Obfuscation(Feature = "-rename", Exclude = false)]
    public class SortModel
    {
        [JsonProperty(PropertyName = "selector")]
        [Obfuscation(Feature = "-rename", Exclude = false)]
        public string selector { get; set; }
        [JsonProperty(PropertyName = "desc")]
        [Obfuscation(Feature = "-rename", Exclude = false)]
        public Boolean desc { get; set; }
    }
}
