/*
 * Keeps a record's dimension values in two forms: an XML property stored with the record, and a
 * Base64-encoded JSON dictionary. After Load or LoadFromDataRow, the XML is turned into the JSON
 * form. Save turns the JSON back into XML before the base save, so edits made to the JSON reach
 * storage. Two XML shapes are handled, Value elements with dimensionid and value attributes or
 * with key and value attributes, and the text dimensionid in the current XML picks which one
 * applies.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.DatabaseTypes;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

namespace DimensionBackEnd.Models
{
    public class DimensionBaseModel : DataAwareObject
    {
        public DimensionBaseModel() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public DimensionBaseModel(LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        /// <summary>
        /// XML form of the values, rebuilt from DimensionValuesJSON during Save whenever that
        /// property is non-empty.
        /// </summary>
        [JsonProperty(PropertyName = "DimensionValues")]
        public DataAwareXml DimensionValues { get; set; }

        /// <summary>
        /// Marked IgnoreProperty; Save copies its content into DimensionValues before the base save
        /// runs.
        /// </summary>
        [IgnoreProperty]
        public string DimensionValuesJSON { get; set; }

        /// <summary>
        /// Builds the JSON form from dimensionid XML; for example, a Value with dimensionid 3 and
        /// value 7 gives {"3":"7"}, which is then Base64-encoded. Returns false on null or
        /// unparsable XML and leaves DimensionValuesJSON unchanged in that case.
        /// </summary>
        public bool ParseDimensionValuesToJSON()
        {
            if (DimensionValues == null)
            {
                return false;
            }

            var xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.LoadXml(DimensionValues);
            }
            catch
            {
                return false;
            }

            var recordDimensionValues = new Dictionary<string, string>();

            var valueNodes = xmlDoc.GetElementsByTagName("Value");

            foreach (XmlNode xmlNode in valueNodes)
            {
                // Add throws on a repeated dimensionid, and a missing attribute throws as well;
                // neither is caught, because the try only guards parsing.
                recordDimensionValues.Add(xmlNode.Attributes["dimensionid"].Value, xmlNode.Attributes["value"].Value);
            }

            DimensionValuesJSON = Convert.ToBase64String(Encoding.Default.GetBytes(JsonConvert.SerializeObject(recordDimensionValues)));

            return true;
        }

        /// <summary>
        /// Rebuilds dimensionid XML from the JSON with keys and values read as long, so {"3":"7"}
        /// becomes one Value with dimensionid 3 and value 7 under a Values root, replacing any
        /// earlier XML.
        /// </summary>
        public bool LoadDimensionValuesFromJSON()
        {
            if (DimensionValuesJSON == null)
            {
                return false;
            }

            var recordDimensionValues = JsonConvert.DeserializeObject<Dictionary<long, long>>(Encoding.Default.GetString(Convert.FromBase64String(DimensionValuesJSON)));

            var xmlDoc = new XmlDocument();
            var xmlRootNode = xmlDoc.CreateElement(string.Empty, "Values", string.Empty);
            xmlDoc.AppendChild(xmlRootNode);

            foreach (KeyValuePair<long, long> entry in recordDimensionValues)
            {
                XmlElement xmlDimensionNode = xmlDoc.CreateElement(string.Empty, "Value", string.Empty);
                xmlDimensionNode.SetAttribute("dimensionid", entry.Key.ToString());
                xmlDimensionNode.SetAttribute("value", entry.Value.ToString());
                xmlRootNode.AppendChild(xmlDimensionNode);
            }

            DimensionValues = xmlDoc.OuterXml;

            return true;
        }

        /// <summary>
        /// Reads key and value XML into a dictionary, or returns null when the XML is null or
        /// cannot be parsed; a repeated key throws from Add.
        /// </summary>
        public Dictionary<string, string> LoadUserDefinedFieldsFromXML()
        {
            if (DimensionValues == null)
            {
                return null;
            }

            var recordDimensionValues = new Dictionary<string, string>();

            var xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.LoadXml(DimensionValues);
            }
            catch
            {
                return null;
            }

            var valueNodes = xmlDoc.GetElementsByTagName("Value");

            foreach (XmlNode xmlNode in valueNodes)
            {
                recordDimensionValues.Add(xmlNode.Attributes["key"].Value, xmlNode.Attributes["value"].Value);
            }

            return recordDimensionValues;
        }

        /// <summary>
        /// Always assigns DimensionValuesJSON, because a null dictionary is serialized as JSON null
        /// and then encoded.
        /// </summary>
        public void LoadUserDefinedFieldsToJSON()
        {
            DimensionValuesJSON = Convert.ToBase64String(Encoding.Default.GetBytes(JsonConvert.SerializeObject(LoadUserDefinedFieldsFromXML())));
        }

        /// <summary>
        /// Mirrors LoadDimensionValuesFromJSON for the key attribute shape and keeps keys and
        /// values as strings.
        /// </summary>
        public bool LoadUserDefinedFieldsFromJSON()
        {
            if (DimensionValuesJSON == null)
            {
                return false;
            }

            var recordDimensionValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.Default.GetString(Convert.FromBase64String(DimensionValuesJSON)));

            var xmlDoc = new XmlDocument();
            var xmlRootNode = xmlDoc.CreateElement(string.Empty, "Values", string.Empty);
            xmlDoc.AppendChild(xmlRootNode);

            foreach (KeyValuePair<string, string> entry in recordDimensionValues)
            {
                XmlElement xmlValueNode = xmlDoc.CreateElement(string.Empty, "Value", string.Empty);
                xmlValueNode.SetAttribute("key", entry.Key);
                xmlValueNode.SetAttribute("value", entry.Value);
                xmlRootNode.AppendChild(xmlValueNode);
            }

            DimensionValues = xmlDoc.OuterXml;

            return true;
        }

        /// <summary>
        /// The shape is picked from the XML as it stood before this call, so the JSON has to match
        /// the shape that was loaded. The conversion must run before base.Save, or the old XML
        /// would be written.
        /// </summary>
        public override void Save(bool saveLinkedData)
        {
            if (!string.IsNullOrEmpty(DimensionValuesJSON))
            {
                if (DimensionValues?.ToString()?.Contains("dimensionid") == true)
                {
                    LoadDimensionValuesFromJSON();
                }
                else
                {
                    LoadUserDefinedFieldsFromJSON();
                }
            }

            base.Save(saveLinkedData);
        }

        public override void Load(long id)
        {
            // The base load runs first so the JSON is built from the freshly loaded XML.
            base.Load(id);

            ParseDimensionValues();
        }

        public override void LoadFromDataRow(DataRow row, bool withPastelData = true)
        {
            // Same ordering as Load: the row must fill DimensionValues before it is parsed.
            base.LoadFromDataRow(row, withPastelData);

            ParseDimensionValues();
        }

        private void ParseDimensionValues()
        {
            if (DimensionValues != null)
            {
                string dimensionValue = DimensionValues.ToString();
                // Empty XML text leaves DimensionValuesJSON as it was.
                if (!string.IsNullOrEmpty(dimensionValue))
                {
                    if (dimensionValue.Contains("dimensionid"))
                    {
                        ParseDimensionValuesToJSON();
                    }
                    else
                    {
                        LoadUserDefinedFieldsToJSON();
                    }
                }
            }
        }
    }
}
