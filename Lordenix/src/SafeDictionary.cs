/*
 * Extends Dictionary with an indexer: reads of a missing key return default(TValue) or throw,
 * depending on Mode, and writes add or replace the value.
 */
using System;
using System.Collections.Generic;

namespace Lordenix
{
    public class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public enum ErrorMode
        {
            Default,
            Exception
        }

        public SafeDictionary()
        {
            Mode = ErrorMode.Default;
        }

        public ErrorMode Mode { get; set; }

        /// <summary>
        /// Declared with new, so it runs only through a SafeDictionary reference; through a
        /// Dictionary or IDictionary reference the base indexer runs instead.
        /// </summary>
        public new TValue this[TKey key]
        {
            get
            {
                if (ContainsKey(key))
                {
                    return base[key];
                }
                // With TValue int, a missing key returns 0 in Default mode; Exception mode throws
                // an ApplicationException naming the key.
                switch (Mode)
                {
                    case ErrorMode.Default:
                        return default(TValue);
                    default:
                        throw new ApplicationException(
                            string.Format("Value ({0}) not found in dictionary.", key));
                }
            }
            set
            {
                lock (this)
                {
                    if (ContainsKey(key))
                    {
                        base[key] = value;
                    }
                    else
                    {
                        Add(key, value);
                    }
                }
            }
        }
    }
}
