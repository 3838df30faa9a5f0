using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Lordenix.Helpers {
    public static class XML {
        /// <summary>
        /// Gets a xml document based upon an exception.
        /// </summary>
        /// <param name="exc">The exception to return as xml document.</param>
        /// <returns>XML document from an exception.</returns>
        public static XDocument GetExceptionDocument(this Exception exc) {
            var xdoc = new XDocument();
            var exception = new XElement("Exception");

            if (exc != null)
            {
                exception.Add(GetExceptionElement(exc));
            }
            xdoc.Add(exception);
            return xdoc;
        }

        /// <summary>
        /// Creates an xml element based upon an exception.
        /// </summary>
        /// <param name="ex">Exception to create an xml element from.</param>
        /// <returns>XML element based upon an exception.</returns>
        private static XElement GetExceptionElement(Exception ex) {
            // The full type name becomes the element name, e.g. System.InvalidOperationException;
            // generic exception types whose names contain backticks or brackets make this element
            // constructor throw.
            var exceptionElement = new XElement(ex.GetType().ToString());
            exceptionElement.Add(new XAttribute("Message", ex.Message));
            if (!string.IsNullOrWhiteSpace(ex.StackTrace))
            {
                exceptionElement.Add(new XElement("Stack", ex.StackTrace));
            }

            if (ex.Data.Count > 0)
            {
                // Data keys become element names with spaces changed to underscores, so a key like
                // "user id" gives <user_id>; other characters that are invalid in XML names throw.
                // Null values are written as the text "null".
                exceptionElement.Add(new XElement("Data"),
                    from entry in ex.Data.Cast<DictionaryEntry>()
                    let exElement = new {entry, key = entry.Key.ToString()}
                    let value = new {exElement, value = exElement.entry.Value?.ToString() ?? "null"}
                    select new XElement(value.exElement.key.Replace(' ', '_'), value.value));
            }

            // Inner exceptions are nested recursively inside their outer exception element.
            if (ex.InnerException != null)
            {
                exceptionElement.Add(GetExceptionElement(ex.InnerException));
            }

            return exceptionElement;
        }

        /// <summary>
        /// Creates an xml element based upon an exception.
        /// </summary>
        /// <param name="ex">Exception to create an xml element from.</param>
        /// <returns>XML element based upon an exception.</returns>
        public static XElement GetException(Exception ex) {
            // Same layout as GetExceptionElement, but public and without the Exception root
            // wrapper.
            var exceptionElement = new XElement(ex.GetType().ToString());
            exceptionElement.Add(new XAttribute("Message", ex.Message));
            if (!string.IsNullOrWhiteSpace(ex.StackTrace))
            {
                exceptionElement.Add(new XElement("Stack", ex.StackTrace));
            }

            if (ex.Data.Count > 0)
            {
                exceptionElement.Add(new XElement("Data"),
                    from entry in ex.Data.Cast<DictionaryEntry>()
                    let exElement = new {entry, key = entry.Key.ToString()}
                    let value = new {exElement, value = exElement.entry.Value?.ToString() ?? "null"}
                    select new XElement(value.exElement.key.Replace(' ', '_'), value.value));
            }

            if (ex.InnerException != null)
            {
                exceptionElement.Add(GetException(ex.InnerException));
            }

            return exceptionElement;
        }

        public static XElement GetData(object x) {
            var result = new XElement("Value");

            // A string is also IEnumerable, but it is written as text rather than as one Value
            // element per character.
            if(x is IEnumerable enumerable && !(x is string))
            {
                foreach(object e in enumerable)
                {
                    result.Add(GetData(e));
                }
            }
            else if (x is Exception)
            {
                result.Add(GetException((Exception)x));
            }
            else
            {
                // A null x throws here.
                result.Add(x.ToString());
            }

            return result;
        }

        public static string GetXMLDocumentStringFromXElement(XElement xml) {
            return xml.ToString();
        }

        public static Stream GetXmlStreamFromXElement(XElement xml) {
            var xmlDocString = GetXMLDocumentStringFromXElement(xml);
            // The stream starts at position 0 and is not disposed here, so the caller owns it.
            return new MemoryStream(Encoding.UTF8.GetBytes(xmlDocString));
        }
    }
}
