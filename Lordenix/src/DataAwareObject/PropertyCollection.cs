using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lordenix.DataAwareObject
{
    /// <summary>
    /// A class to keep data of all the properties of a DataAwareObjectGuid.
    /// </summary>
    public class PropertyCollection : IEnumerable<PropertyData>
    {
        /// <summary>
        /// Null only until GetFromType runs in the constructor.
        /// </summary>
        private List<PropertyData> properties;

        public PropertyCollection(Type type)
        {
            properties = null;
            GetFromType(type);
        }

        /// <summary>
        /// The property used for the default name of an object
        /// </summary>
        public PropertyData DefaultNameProperty { get; set; }

        /// <summary>
        /// All the settable properties cached by column name.
        /// </summary>
        public Dictionary<string, PropertyData> SettablePropertiesByColumnName { get; private set;}

        /// <summary>
        /// The property used for the default description of the object
        /// </summary>
        public PropertyData DefaultDescriptionProperty { get; set; }

        /// <summary>
        /// Get all the property information from a type and stores it.
        /// </summary>
        /// <param name="type"></param>
        public void GetFromType(Type type)
        {
            // Only public instance properties are collected, including those marked as ignored.
            PropertyInfo[] allProperties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            properties = new List<PropertyData>();

            Array.ForEach(allProperties, property =>
            {
                properties.Add(new PropertyData(property));
            });

            DefaultDescriptionProperty = properties.Where(prop => prop.IsDefaultDescription).FirstOrDefault();
            DefaultNameProperty = properties.Where(prop => prop.IsDefaultDisplay).FirstOrDefault();

            // ToDictionary throws when two settable properties share a column name.
            SettablePropertiesByColumnName = properties.Where(prop => !prop.Ignore && prop.Info.CanWrite).ToDictionary(prop => prop.ColumnName, prop => prop);
        }

        /// <summary>
        /// Set the properties defined with this collection.
        /// </summary>
        public void SetProperties(List<PropertyData> properties)
        {
            // Replaces the list but not SettablePropertiesByColumnName, which still reflects the
            // original type.
            this.properties = properties;

            // Verify if the name and description properties are contained within this collection.
            if (!properties.Contains(DefaultDescriptionProperty))
            {
                // The default name or description property is cleared when the new list no longer
                // contains it.
                DefaultDescriptionProperty = default(PropertyData);
            }

            if (!properties.Contains(DefaultNameProperty))
            {
                DefaultNameProperty = default(PropertyData);
            }
        }

        public IEnumerator<PropertyData> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return properties.GetEnumerator();
        }
    }
}
