/*
 * Collects messages, each with a severity, optional details and an optional exception, in a
 * ConcurrentBag and exports them as XML. Every Add overload ends in either the four-argument Add,
 * which builds a MessageEntry, or the MessageEntry Add, which stores it; the collection Adds copy
 * each entry of another collection. The counts and flags are recomputed over the bag on every
 * read. Enumeration and GetXML return entries in the bag's own order, not the order they were
 * added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Concurrent;

namespace Lordenix
{
    public class MessageCollection : IEnumerable<MessageEntry>
    {
        public IEnumerable<MessageEntry> Messages { get { return messages; } }
        private readonly ConcurrentBag<MessageEntry> messages;
        public MessageCollection()
        {
            messages = new ConcurrentBag<MessageEntry>();
        }
        public MessageCollection(IEnumerable<MessageEntry> messages)
        {
            this.messages = new ConcurrentBag<MessageEntry>(messages);
        }


        /// <summary>
        /// Fatal counts as an error too, so a collection holding one Fatal and one Warning gives
        /// NumberOfErrors 1, with HasErrors and HasWarnings both true.
        /// </summary>
        public int NumberOfErrors { get { return messages.Count(e => e.Severity == Severity.Error || e.Severity == Severity.Fatal); } }
        public int NumberOfWarnigns { get { return messages.Count(e => e.Severity == Severity.Warning); } }
        public int NumberOfMessages { get { return messages.Count; } }
        public bool HasErrors { get { return NumberOfErrors > 0; } }
        public bool HasWarnings { get { return NumberOfWarnigns > 0; } }
        public bool HasErrorsOrWarnings { get { return HasErrors || HasWarnings; } }


        /// <summary>
        /// Without a severity, a message is recorded as Error.
        /// </summary>
        public void Add(string message)
        {
            Add(message, Severity.Error, null, null);
        }

        /// <summary>
        /// The exception's Message becomes the entry text, and the exception itself is kept so
        /// GetXML can write its details.
        /// </summary>
        public void Add(Exception ex)
        {
            Add(ex.Message, Severity.Error, null, ex);
        }

        public void Add(string message, Severity severity)
        {
            Add(message, severity, null, null);
        }

        public void Add(string message, Exception ex)
        {
            Add(message, Severity.Error, null, ex);
        }

        public void Add(string message, Severity severity, string details)
        {
            Add(message, severity, details, null);
        }

        public void Add(string message, Severity severity, Exception ex)
        {
            Add(message, severity, null, ex);
        }

        public void Add(string message, Severity severity, string details, Exception ex)
        {
            messages.Add(new MessageEntry()
            {
                Message = message,
                Details = details,
                Severity = severity,
                Exception = ex
            });
        }

        public void Add(MessageEntry message)
        {
            messages.Add(message);
        }

        public void Add(MessageCollection collection)
        {
            foreach (var c in collection)
            {
                Add(c);
            }
        }

        /// <summary>
        /// Flattens the input: each collection's entries are added one by one, so collections of 2
        /// and 3 entries add 5.
        /// </summary>
        public void AddRange(IEnumerable<MessageCollection> collections)
        {
            foreach (var c in collections)
            {
                Add(c);
            }
        }

        public static XDocument GetXML(MessageCollection collection)
        {
            XDocument d = new XDocument();
            XElement root = new XElement("Collection");
            foreach (var m in collection.messages)
            {
                root.Add(MessageEntry.GetXMLElement(m));
            }
            d.Add(root);
            return d;
        }

        IEnumerator<MessageEntry> IEnumerable<MessageEntry>.GetEnumerator()
        {
            foreach (var m in Messages)
            {
                yield return m;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var m in Messages)
            {
                yield return m;
            }
        }
    }
}
