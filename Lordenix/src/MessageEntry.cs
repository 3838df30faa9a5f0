/*
 * Holds one message with its severity, text, details and exception, and turns it into XML.
 * GetXMLElement writes severity and text as attributes and adds a Details child only when the
 * details hold non-blank text. It then appends the exception tree built by GetException, which
 * recurses through inner exceptions so each nested exception becomes a child of the one that wraps
 * it.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Lordenix
{
    public class MessageEntry
    {
        public Severity Severity { get; set; }
        public string Message { get; set; }
        public string Details { get; set; }
        public Exception Exception { get; set; }

        public static XDocument GetXMLDocument(MessageEntry message)
        {
            XDocument doc = new XDocument();
            doc.Add(GetXMLElement(message));
            return doc;
        }

        public static XElement GetXMLElement(MessageEntry message)
        {
            // The element name is the full type name, for example "Lordenix.MessageEntry", which
            // is a valid XML name because it holds only letters and dots.
            XElement element = new XElement(message.GetType().ToString());

            element.Add(new XAttribute(nameof(message.Severity), message.Severity));
            element.Add(new XAttribute("Description", message.Message));
            if (!string.IsNullOrWhiteSpace(message.Details))
            {
                element.Add(new XElement("Details", message.Details));
            }
            if (message.Exception != null)
            {
                element.Add(GetException(message.Exception));
            }
            return element;
        }

        /// <summary>
        /// Writes the exception's Message attribute and a Stack child when a stack trace exists; an
        /// exception that was never thrown has none. It also writes a Data child with one element
        /// per Data entry, named by the key's text, where null values are written as the text null.
        /// </summary>
        private static XElement GetException(Exception ex)
        {
            XElement element = new XElement(ex.GetType().ToString());
            element.Add(new XAttribute("Message", ex.Message));
            if (!string.IsNullOrWhiteSpace(ex.StackTrace))
            {
                element.Add(new XElement("Stack", ex.StackTrace));
            }
            if (ex.Data.Count > 0)
            {
                element.Add(new XElement("Data",
                       ex.Data.Cast<System.Collections.DictionaryEntry>()
                           .Select(entry => new { entry, key = entry.Key.ToString() })
                           .Select(a => new { a, value = a.entry.Value == null ? "null" : a.entry.Value.ToString() })
                           .Select(a => new XElement(a.a.key, a.value))));
            }
            if (ex.InnerException != null)
            {
                element.Add(GetException(ex.InnerException));
            }
            return element;
        }
    }
}
