/*
 * Response shape pairing a result DataTable with an optional total row count, written by Json.NET
 * under the fixed names Results and Count.
 */
using Newtonsoft.Json;
using System.Data;
using System.Reflection;

namespace Lordenix.AData.Models
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class ODataMetadata
    {
        [JsonProperty(PropertyName = "Results")]
        [Obfuscation(Exclude = false, Feature = "-rename")]
        public DataTable Results { get; set; }
        [JsonProperty(PropertyName = "Count")]
        [Obfuscation(Exclude = false, Feature = "-rename")]
        public long? Count { get; set; }
    }
}
