/*
 * Stores a dimension value with a code, a name, and custom fields kept as XML in Records.
 * RecordsJSON carries the same fields as Base64-encoded JSON: LoadCustomFields fills it from
 * Records, and the parameterless SaveCustomFields converts it back. These methods only change
 * properties; none of them saves the row.
 */
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.DatabaseTypes;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_DimensionValue")]
    public class DimensionValue : DataAwareObject
    {
        public DimensionValue() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public DimensionValue(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }


        public long DimensionId { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Holds a CustomFields root with one CustomField element per entry, each with name and
        /// value attributes.
        /// </summary>
        public DataAwareXml Records { get; set; }

        /// <summary>
        /// Base64 of a JSON object such as {"Color":"Red"}, filled by LoadCustomFields and read by
        /// SaveCustomFields.
        /// </summary>
        [IgnoreProperty]
        public string RecordsJSON { get; set; }

        public void SaveCustomFields()
        {
            // An empty or null RecordsJSON leaves Records as it was.
            if (string.IsNullOrEmpty(RecordsJSON))
            {
                return;
            }

            // Encoding.Default is used both here and in LoadCustomFields, so the text must be
            // encoded the same way on both sides. Bad Base64 throws FormatException.
            var customFields = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.Default.GetString(Convert.FromBase64String(RecordsJSON)));

            SaveCustomFields(customFields);
        }

        /// <summary>
        /// Replaces Records with a fresh document built from the dictionary. An empty dictionary
        /// yields an empty CustomFields root.
        /// </summary>
        public void SaveCustomFields(Dictionary<string, string> customFields)
        {
            var xmlDoc = new XmlDocument();
            var xmlRootNode = xmlDoc.CreateElement(string.Empty, "CustomFields", string.Empty);
            xmlDoc.AppendChild(xmlRootNode);

            foreach (KeyValuePair<string, string> entry in customFields)
            {
                XmlElement xmlDimensionNode = xmlDoc.CreateElement(string.Empty, "CustomField", string.Empty);
                xmlDimensionNode.SetAttribute("name", entry.Key);
                xmlDimensionNode.SetAttribute("value", entry.Value);
                xmlRootNode.AppendChild(xmlDimensionNode);
            }
            Records = xmlDoc.OuterXml;
        }

        public void LoadCustomFields()
        {
            RecordsJSON = Convert.ToBase64String(Encoding.Default.GetBytes(JsonConvert.SerializeObject(GetCustomFields())));
        }

        public Dictionary<string, string> GetCustomFields()
        {
            // Returns an empty dictionary rather than null, so LoadCustomFields and DeleteValue
            // can use the result directly.
            if (string.IsNullOrEmpty(Records))
            {
                return new Dictionary<string, string>();
            }

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Records);
            var xmlNodes = xmlDoc.GetElementsByTagName("CustomField");

            var customFields = new Dictionary<string, string>();
            for (var i = 0; i < xmlNodes.Count; i++)
            {
                // Add throws on a repeated name, which the dictionary-based SaveCustomFields
                // cannot produce.
                customFields.Add(xmlNodes[i].Attributes["name"].Value, xmlNodes[i].Attributes["value"].Value);
            }

            return customFields;
        }

        public void DeleteValue(string fieldName)
        {
            var customFields = GetCustomFields();
            // Removing a name that is absent is harmless; Records is still rewritten.
            customFields.Remove(fieldName);
            SaveCustomFields(customFields);
        }
    }
}
