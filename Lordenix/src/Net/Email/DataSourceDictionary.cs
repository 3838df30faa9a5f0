/*
 * Flattens an object graph into a dictionary of dotted property paths, then substitutes %%path%%
 * placeholders in template strings with the matching values. The constructor does the walk once,
 * so values are a snapshot taken at construction time, and TranslateString only reads the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Lordenix.Net.Email
{
    public class DataSourceDictionary
    {
        /// <summary>
        /// The depth limit must be set before the walk starts, because GetDataFromObject reads it.
        /// The root key is the type name: an object of type Order yields keys such as "Order" and
        /// "Order.Id".
        /// </summary>
        public DataSourceDictionary(object data)
        {
            this.DataDictionary = new Dictionary<string, object>();
            this.numberOfLevelsToCheck = 20;
            GetDataFromObject(data.GetType().Name
                                      , data
                                      , 0
                                      ,null //No Recurse Into Same object Type
                                      );
        }

        public Dictionary<string, object> DataDictionary { get; set; }
        public int numberOfLevelsToCheck { get; set; }

        public TranslationResult TranslateString(string template)
        {

            // Matches "%%", then one or more characters that are not %, then "%%". For example,
            // "Dear %%Order.Name%%" gives the match "%%Order.Name%%".
            Regex r = new Regex("\\%%([^%%]+)\\%%");
            MessageCollection messages = new MessageCollection();
            MatchCollection matches = r.Matches(template);
            Dictionary<string, string> newValues = new Dictionary<string, string>();
            string translatedString;

            foreach (Match m in matches)
            {
                // A placeholder repeated in the template is looked up only once. Replace later
                // swaps every occurrence of it.
                if (!newValues.ContainsKey(m.Value))
                {
                    // Strips the two % characters on each side: "%%Order.Id%%" becomes "Order.Id".
                    var name = m.Value.Substring(2, m.Value.Length - 4);
                    if (!this.DataDictionary.ContainsKey(name))
                    {
                        // An unknown key is reported, and its placeholder is left in the text
                        // unchanged.
                        messages.Add(string.Format("Key not found: {0}", name));
                    }
                    else
                    {
                        if (this.DataDictionary[name] == null)
                        {
                            // A null value becomes an empty string instead of the text "null".
                            newValues.Add(m.Value, string.Empty);
                        }
                        else
                        {
                            newValues.Add(m.Value, this.DataDictionary[name].ToString());
                        }
                    }
                }
            }

            translatedString = template;

            foreach (KeyValuePair<string, string> newValue in newValues)
            {
                translatedString = translatedString.Replace(newValue.Key, newValue.Value);
            }

            return new TranslationResult { Messages = messages, TranslatedString = translatedString };
        }

        /// <summary>
        /// Recurse downwards gathering all objects possible.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <param name="level"></param>
        /// <param name="prevValue">Avoid recursion into objects with the same type.</param>
        private void GetDataFromObject(string name
                                      , object data
                                      , int level
                                      , object prevValue)
        {

            // Levels 0 through numberOfLevelsToCheck are stored, so the default of 20 allows 21
            // levels.
            if (level > this.numberOfLevelsToCheck)
            {
                return;
            }
            // The first value stored under a path wins, and later ones are ignored.
            if (this.DataDictionary.ContainsKey(name))
            {
                return;
            }

            // The value is stored before the checks below, so nulls, repeated types and
            // collections still appear as keys. They are just not walked into.
            this.DataDictionary.Add(name, data);

            if (data == null)
            {
                return;
            }

            if ((prevValue != null) && (data.GetType() == prevValue.GetType()))
            {
                return; //If the class is the same, no need to make circular references
            }

            // Strings implement IEnumerable, so they stop here as leaf values, like arrays and
            // lists.
            if (data.GetType().IsArray || (data.GetType().GetInterface("IEnumerable") != null))
            {
                return; //No Recurse into collections
            }

            foreach (PropertyInfo pint in data.GetType().GetProperties(BindingFlags.FlattenHierarchy | (BindingFlags.Instance | BindingFlags.Public)))
            {
                if (pint.GetIndexParameters().Length == 0 || data is string)
                {
                    // Properties typed LordenixCore are neither stored nor walked.
                    if (pint.PropertyType != typeof(LordenixCore))
                    {
                        string name2 = name + "." + pint.Name;
                        try
                        {
                            object val = pint.GetValue(data, null);
                            GetDataFromObject(name2, val, level + 1, data);
                        }
                        catch (Exception ex)
                        {
                            // A property getter that throws aborts the whole walk. That means the
                            // constructor fails with this wrapped exception.
                            throw new Exception(string.Format("{0}-{1}-{2} cannot find.", name, data, pint.Name), ex);
                        }
                    }
                }
            }

        }

    }
}
