/*
 * Dictionary that XmlSerializer can write to and read from XML through IXmlSerializable. For each
 * entry, WriteXml emits an Item element holding a Key element and a value element. Each of these
 * is tagged with the runtime type's assembly-qualified name and contains that object serialized by
 * a fresh XmlSerializer. ReadXml walks the same layout back, resolving each type name and checking
 * it against KT or VT before it deserializes. The serialization constructor passes binary
 * serialization data on to Dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Lordenix.Helpers {
    [ExcludeFromCodeCoverage]
    [Serializable()]
    [XmlRoot("Dictionary")]
    public class SerializableDictionary<KT, VT> : Dictionary<KT, VT>, IXmlSerializable {
        #region Constructors

        public SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        public SerializableDictionary() { }

        #endregion Constructors

        #region IXmlSerializable Members

        public XmlSchema GetSchema() {
            return null;
        }

        public void ReadXml(XmlReader reader) {
            var wasEmpty = reader.IsEmptyElement;
            // The Read consumes the wrapper's start tag; for an empty wrapper there is nothing
            // more, and the reader is already past it.
            reader.Read();

            if (wasEmpty)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.Name == "Item")
                {
                    // Moves from Item onto its Key element so that the type attribute can be read
                    // from it.
                    reader.Read();
                    KT key;
                    var type = ResolveType(reader.GetAttribute("type"), typeof(KT));
                    if (type != null)
                    {
                        reader.Read();
                        key = (KT)new XmlSerializer(type).Deserialize(reader);
                        reader.ReadEndElement();

                        // A value element without attributes is what WriteXml produces for a null
                        // value, so it becomes default(VT) and is skipped.
                        var valueType = reader.HasAttributes ? ResolveType(reader.GetAttribute("type"), typeof(VT)) : null;
                        if (valueType != null)
                        {
                            reader.Read();
                            Add(key, (VT)new XmlSerializer(valueType).Deserialize(reader));
                            reader.ReadEndElement();
                        }
                        else
                        {
                            Add(key, default(VT));
                            reader.Skip();
                        }
                    }

                    // Closes the Item element; MoveToContent then steps over whitespace so that
                    // the loop test sees the next element or the wrapper's end tag.
                    reader.ReadEndElement();
                    reader.MoveToContent();
                }
                else
                {
                    // Elements other than Item are skipped whole.
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        private static Type ResolveType(string typeName, Type expectedType) {
            // Returns null when the name cannot be resolved, and throws when it resolves to a type
            // incompatible with KT or VT, for example System.String as the key type of an
            // int-keyed dictionary.
            var type = Type.GetType(typeName);
            if (type != null && !expectedType.IsAssignableFrom(type))
            {
                throw new InvalidCastException($"Type '{typeName}' is not assignable to '{expectedType.FullName}'.");
            }

            return type;
        }

        public void WriteXml(XmlWriter writer) {
            for (var keyIndex = 0; keyIndex < Keys.Count; keyIndex++)
            {
                // Keys and the dictionary itself enumerate in the same order, so the same index
                // pairs each key with its own value.
                KT key = Keys.ElementAt(keyIndex);
                VT value = this.ElementAt(keyIndex).Value;
                writer.WriteStartElement("Item");
                writer.WriteStartElement("Key");
                writer.WriteAttributeString(string.Empty, "type", string.Empty, key.GetType().AssemblyQualifiedName);
                new XmlSerializer(key.GetType()).Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                // A null value leaves an empty value element with no type attribute, which ReadXml
                // reads back as default(VT).
                if (value != null)
                {
                    writer.WriteAttributeString(string.Empty, "type", string.Empty, value.GetType().AssemblyQualifiedName);
                    new XmlSerializer(value.GetType()).Serialize(writer, value);
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        #endregion IXmlSerializable Members
    }
}
