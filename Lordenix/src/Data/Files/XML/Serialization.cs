/*
 * Wraps XmlSerializer to write objects to and read them from files, streams and strings. Each
 * serializer is built from the runtime type of an instance. That instance is the value passed in,
 * or a new T made with Activator for loads that get no instance. Loads given a ref argument need a
 * non-null value whose type decides the XML shape, and the value is replaced by the loaded object.
 * The file methods open and close their own streams, while the stream methods leave the caller's
 * stream open.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Lordenix.Data.Files.XML
{
    public static class Serialization
    {
        public static void SaveToXml(object data, string fileName)
        {
            // Creates the target folder and any missing parents before the file is opened.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));

            XmlSerializer serializer = new XmlSerializer(data.GetType());

            // FileMode.Create truncates an existing file, so the XML replaces its old contents.
            Stream ws = File.Open(fileName, FileMode.Create, FileAccess.Write);

            serializer.Serialize(ws, data);

            ws.Close();
        }

        public static void SaveToXml<T>(T a_data, string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));

            // Uses the runtime type rather than T, so a derived object passed as its base type is
            // written with its own properties.
            XmlSerializer serializer = new XmlSerializer(a_data.GetType());

            Stream ws = File.Open(fileName, FileMode.Create, FileAccess.Write);

            serializer.Serialize(ws, a_data);

            ws.Close();
        }

        public static T LoadFromXML<T>(string fileName)
        {
            // The new instance is used only for its type, so T needs a public parameterless
            // constructor.
            XmlSerializer deserializer = new XmlSerializer(Activator.CreateInstance(typeof(T)).GetType());

            Stream ws = File.Open(fileName, FileMode.Open, FileAccess.Read);

            object data = (T)deserializer.Deserialize(ws);

            ws.Close();

            return (T)data;
        }

        public static void LoadFromXml<T>(ref T a_data, string fileName)
        {
            // a_data must be non-null because its runtime type chooses the serializer; the loaded
            // object then replaces it.
            XmlSerializer deserializer = new XmlSerializer(a_data.GetType());

            Stream ws = File.Open(fileName, FileMode.Open, FileAccess.Read);

            a_data = (T)deserializer.Deserialize(ws);

            ws.Close();
        }

        /// <summary>
        /// Returns true on success; errors are rethrown unchanged, so none of the stream methods
        /// ever returns false.
        /// </summary>
        public static bool SaveToStream<T>(T value, ref Stream stream)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(value.GetType());

                serializer.Serialize(stream, value);

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        [Obsolete("Use the generic version where possible")]
        public static bool LoadFromStream(ref object value, ref Stream stream)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(value.GetType());

                value = serializer.Deserialize(stream);

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static bool LoadFromStream<T>(ref T value, ref Stream stream)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(value.GetType());

                value = (T)serializer.Deserialize(stream);

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Serializes into an in-memory StringWriter and returns the XML text.
        /// </summary>
        public static String SaveToString(object value)
        {
            XmlSerializer serializer = new XmlSerializer(value.GetType());
            using (StringWriter textWriter = new StringWriter())
            {
                serializer.Serialize(textWriter, value);
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// Creates a blank T only to give the non-generic overload a type to deserialize into.
        /// </summary>
        public static T LoadFromString<T>(string xml)
        {
            object data = Activator.CreateInstance<T>();

            return (T)LoadFromString(xml, ref data);
        }

        /// <summary>
        /// The loaded object both replaces data and is returned.
        /// </summary>
        public static object LoadFromString(string xml, ref object data)
        {
            XmlSerializer serializer = new XmlSerializer(data.GetType());

            using (StringReader textReader = new StringReader(xml))
            {
                data = serializer.Deserialize(textReader);

                return data;
            }
        }

        public static T LoadFromString<T>(string xml, ref T data)
        {
            XmlSerializer serializer = new XmlSerializer(data.GetType());

            using (StringReader textReader = new StringReader(xml))
            {
                data = (T)serializer.Deserialize(textReader);

                return data;
            }
        }
    }
}
