/*
 * Json.NET converter that writes a string property as a JSON array of its comma-separated parts,
 * and only writes. WriteJson splits the value on commas and writes each piece as an array element.
 * CanRead is false, so the serializer never calls ReadJson.
 */
using System;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lordenix.Data.Serialization
{
    public class CsvJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                // Empty pieces are dropped, so "a,,b" becomes ["a","b"] and "" becomes []; spaces
                // next to commas are kept.
                value.ToString().Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                    .ForEach(s => writer.WriteValue(s));
                writer.WriteEndArray();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }
}
