/*
 * Stores a dimension row whose value-field definitions are kept as XML in ValueFieldDefinitions.
 * GetValueFields parses that XML into DimensionValueField objects numbered by position. The add,
 * update and remove methods rebuild the whole document from that list, then save the row at once.
 * As a result, a field's ID is its position, not a stored key, and it shifts after a removal.
 * DeleteAll clears the links and values that point at this dimension before deleting the row
 * itself.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.DatabaseTypes;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_Dimension")]
    public class Dimension : DataAwareObject
    {
        public Dimension() : base(ModelCoreProviderHelper.CoreFetcher())
        {
            // Dimension is the enum's zero value, so the core-taking constructor ends with the
            // same Type by default.
            Type = DimensionType.Dimension;
        }

        public Dimension(LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public DimensionType Type { get; set; }

        public string Icon { get; set; }

        public long CategoryID { get; set; }

        public DataAwareXml FieldDefinitions { get; set; }
    
        /// <summary>
        /// Holds a ValueFields root with one ValueField element per field. The methods below only
        /// ever replace it as a whole.
        /// </summary>
        public DataAwareXml ValueFieldDefinitions { get; set; }

        /// <summary>
        /// Stored as int: Dimension is 0, and UDF_Text through UDF_Lookup are 1 to 4.
        /// </summary>
        public enum DimensionType : int
        {
            Dimension,
            UDF_Text,
            UDF_Memo,
            UDF_Number,
            UDF_Lookup
        }

        /// <summary>
        /// Only five attributes are written. Other DimensionValueField properties such as Required,
        /// SortOrder or DefaultValue are dropped on every rebuild.
        /// </summary>
        private void AddDimensionValueFieldToElement(DimensionValueField dimensionValueField, XmlDocument xmlDoc, XmlElement xmlElement)
        {
            XmlElement xmlValueFieldNode = xmlDoc.CreateElement(string.Empty, "ValueField", string.Empty);

            xmlValueFieldNode.SetAttribute("name", dimensionValueField.Name);
            xmlValueFieldNode.SetAttribute("description", dimensionValueField.Description);
            // Type is written as integer text because GetValueFields reads it back with int.Parse.
            xmlValueFieldNode.SetAttribute("type", dimensionValueField.Type.ToString());
            xmlValueFieldNode.SetAttribute("selectedlookuptable", dimensionValueField.SelectedLookupTable.ToString());
            xmlValueFieldNode.SetAttribute("selecteddimension", dimensionValueField.SelectedDimension.ToString());

            xmlElement.AppendChild(xmlValueFieldNode);
        }

        public List<DimensionValueField> GetValueFields()
        {
            // With no XML this returns null rather than an empty list, and the callers below check
            // for null.
            if (string.IsNullOrEmpty(ValueFieldDefinitions))
            {
                return null;
            }

            var dimensionValueFields = new List<DimensionValueField>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(ValueFieldDefinitions);

            var xmlNodes = xmlDoc.GetElementsByTagName("ValueField");

            for (var i = 0; i < xmlNodes.Count; i++)
            {
                var dimensionValueField = new DimensionValueField();
                // The ID is the 1-based position, so the third ValueField gets ID 3.
                // UpdateValueField and RemoveValueField match on this number.
                dimensionValueField.ID = i + 1;
                // A missing attribute makes .Value throw, and a non-numeric type or id throws in
                // Parse.
                dimensionValueField.Name = xmlNodes[i].Attributes["name"].Value;
                dimensionValueField.Description = xmlNodes[i].Attributes["description"].Value;
                dimensionValueField.Type = int.Parse(xmlNodes[i].Attributes["type"].Value);
                dimensionValueField.SelectedLookupTable = long.Parse(xmlNodes[i].Attributes["selectedlookuptable"].Value);
                dimensionValueField.SelectedDimension = long.Parse(xmlNodes[i].Attributes["selecteddimension"].Value);

                dimensionValueFields.Add(dimensionValueField);
            }

            return dimensionValueFields;
        }

        /// <summary>
        /// Rewrites the existing fields and appends the new one last, so on the next read it gets
        /// ID Count + 1. The row is saved immediately.
        /// </summary>
        public void AddValueField(DimensionValueField dimensionValueField)
        {
            var xmlDoc = new XmlDocument();
            var xmlRootNode = xmlDoc.CreateElement(string.Empty, "ValueFields", string.Empty);
            xmlDoc.AppendChild(xmlRootNode);

            var dimensionValueFields = GetValueFields();

            if (dimensionValueFields != null)
            {
                for (var i = 0; i < dimensionValueFields.Count; i++)
                {
                    AddDimensionValueFieldToElement(dimensionValueFields[i], xmlDoc, xmlRootNode);
                }
            }

            AddDimensionValueFieldToElement(dimensionValueField, xmlDoc, xmlRootNode);

            ValueFieldDefinitions = xmlDoc.OuterXml;

            Save(false);
        }

        public void UpdateValueField(long dimensionValueFieldId, DimensionValueField dimensionValueField)
        {
            var dimensionValueFields = GetValueFields();

            // Ids outside 1..Count change nothing. For example, with two fields, id 3 returns at
            // once without saving.
            if (dimensionValueFields == null || dimensionValueFieldId < 1 || dimensionValueFields.Count < dimensionValueFieldId)
            {
                return;
            }

            // The replacement's own ID is irrelevant, because IDs are reassigned by position on
            // the next read.
            dimensionValueFields[(int)dimensionValueFieldId - 1] = dimensionValueField;

            var xmlDoc = new XmlDocument();
            var xmlRootNode = xmlDoc.CreateElement(string.Empty, "ValueFields", string.Empty);
            xmlDoc.AppendChild(xmlRootNode);

            for (var i = 0; i < dimensionValueFields.Count; i++)
            {
                AddDimensionValueFieldToElement(dimensionValueFields[i], xmlDoc, xmlRootNode);
            }

            ValueFieldDefinitions = xmlDoc.OuterXml;

            Save(false);
        }

        /// <summary>
        /// Keeps every field whose positional ID differs. With three fields, removing ID 2 turns
        /// the old field 3 into ID 2. An unknown id rewrites the same list and still saves.
        /// Removing the last field leaves an empty root element, so later reads return an empty
        /// list, not null.
        /// </summary>
        public void RemoveValueField(long dimensionValueFieldId)
        {
            var xmlDoc = new XmlDocument();
            var xmlRootNode = xmlDoc.CreateElement(string.Empty, "ValueFields", string.Empty);
            xmlDoc.AppendChild(xmlRootNode);

            var dimensionValueFields = GetValueFields();

            if (dimensionValueFields == null)
            {
                return;
            }

            for (var i = 0; i < dimensionValueFields.Count; i++)
            {
                if (dimensionValueFieldId != dimensionValueFields[i].ID)
                {
                    AddDimensionValueFieldToElement(dimensionValueFields[i], xmlDoc, xmlRootNode);
                }
            }

            ValueFieldDefinitions = xmlDoc.OuterXml;

            Save(false);
        }

        public void DeleteAll()
        {
            // Dependent links and values are deleted by DimensionId before the row. Each table
            // name comes from a fresh model instance, and ID is a number placed into the SQL text.
            core.Database.Run($"DELETE FROM [{new DimensionLink().TableName}] WHERE [DimensionId] = {ID}");
            core.Database.Run($"DELETE FROM [{new DimensionValue().TableName}] WHERE [DimensionId] = {ID}");
            Delete();
        }
    }
}
