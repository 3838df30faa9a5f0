/*
 * Reads the reflected metadata of one property into a struct. It records the names under which the
 * property is shown and stored, and what kind of value it holds: nested data-aware object,
 * collection, lazy reference, blob or XML. It also records options set by attributes, such as
 * size, decimal precision and scale, default value, many-to-many types and auto-numbering. The
 * constructor resets every field and then hands the property to CreateFromPropertyInfo. That
 * method first derives the type flags and then lets each custom attribute switch on or overwrite
 * its setting. Callers read the results through the get-only properties.
 */
using Lordenix.Helpers;
using System;
using System.Reflection;

namespace Lordenix.DataAwareObject
{
    public struct PropertyData
    {
        /// <summary>
        /// The reflected property the data was built from. It stays null until
        /// CreateFromPropertyInfo runs.
        /// </summary>
        private PropertyInfo info;

        private string propertyName;
        private string displayName;
        private string columnName;
        private int size;

        private bool ignore;
        private bool isDataAwareObject;
        private bool isDataAwareCollection;
        private bool isDefaultDisplay;
        private bool isDefaultDescription;
        private bool isBlob;
        private bool isLazyDataAware;
        private bool isManytoMany;
        private bool isNotSaved;
        private bool isDynamic;

        private bool isAutoNumberingString;
        private bool isDate;
        private bool isTime;
        private readonly bool isUnicode;
        private string autoNumberTypeName;
        private bool autoNumberOnlyOnNullWhitespace;
        private object defaultValue;
        private bool isXmlType;
        private Type foreignType;
        private Type parentType;
        private int decimalPrecision;
        private int decimalScale;

        public PropertyData(PropertyInfo property)
        {
            // A struct constructor must assign every field before it may call an instance method.
            // That is why every field gets a neutral value here, even though
            // CreateFromPropertyInfo sets several of them again.
            this.info = null;
            this.displayName = string.Empty;
            this.columnName = string.Empty;
            this.propertyName = string.Empty;
            this.ignore = false;
            this.size = 0;
            this.isUnicode = false;
            this.isDataAwareCollection = false;
            this.isDataAwareObject = false;
            this.isDefaultDisplay = false;
            this.isDefaultDescription = false;
            this.isBlob = false;
            this.isLazyDataAware = false;
            this.isManytoMany = false;
            this.isNotSaved = false;
            this.isDynamic = false;
            this.foreignType = null;
            this.parentType = null;
            this.defaultValue = null;
            this.isAutoNumberingString = false;
            this.autoNumberOnlyOnNullWhitespace = false;
            this.autoNumberTypeName = null;
            this.isXmlType = false;
            this.isDate = false;
            this.isTime = false;
            this.decimalPrecision = 0;
            this.decimalScale = 0;
            // Any exception raised while reading attributes, such as the decimal size error,
            // surfaces from this constructor.
            this.CreateFromPropertyInfo(property);
        }

        public PropertyInfo Info => this.info;
        public string DisplayName => this.displayName;
        public string PropertyName => this.propertyName;
        public bool Ignore => this.ignore;
        public string ColumnName => this.columnName;
        public bool IsBlob => this.isBlob;
        public bool IsDataAware => this.isDataAwareObject;
        public bool IsLazyDataAware => this.isLazyDataAware;
        public bool IsDataAwareCollection => this.isDataAwareCollection;
        public bool IsAutoNumberingString => this.isAutoNumberingString;
        public bool IsDefaultDisplay => this.isDefaultDisplay;
        public bool IsDefaultDescription => this.isDefaultDescription;
        public int Size => this.size;
        public bool IsUnicode => this.isUnicode;
        public bool IsManyToMany => this.isManytoMany;
        public bool IsNotSaved => this.isNotSaved;
        public bool IsDynamic => this.isDynamic;
        public Type ForeignType => this.foreignType;
        public Type ParentType => this.parentType;
        public object DefaultValue => this.defaultValue;
        public bool IsXmlType => this.isXmlType;
        public string AutoNumberTypeName => this.autoNumberTypeName;
        public bool AutoNumberOnlyOnNullWhitespace => this.autoNumberOnlyOnNullWhitespace;
        public bool IsDate => this.isDate;
        public bool IsTime => this.isTime;
        public int DecimalScale => this.decimalScale;
        public int DecimalPrecision => this.decimalPrecision;

        /// <summary>
        /// Flags are only ever switched on here, never reset. Calling this again on an existing
        /// value with another property therefore keeps any flags the earlier property set. The
        /// constructor avoids this by zeroing every field first.
        /// </summary>
        public void CreateFromPropertyInfo(PropertyInfo property)
        {
            this.info = property;

            var attributes = property.GetCustomAttributes(true);
            // All three names start as the property name, and the DatabaseName and DisplayName
            // attributes below replace the column and display names independently. For example, a
            // property Total whose DatabaseNameAttribute has Name TOTAL_AMT keeps the display name
            // Total but maps to column TOTAL_AMT.
            this.columnName = this.displayName = this.propertyName = property.Name;
            // True for DataAwareObject itself or for any subclass of it. An unrelated type, such
            // as an interface, does not count.
            this.isDataAwareObject = typeof(DataAwareObject) == this.info.PropertyType || property.PropertyType.IsSubclassOf(typeof(DataAwareObject));
            // Delegates the generic check to ReflectionHelpers.IsTypeDerivedFromGeneric against
            // the open DataAwareCollection<> type. The lazy check on the next line does the same
            // for LazyDataAware<>.
            this.isDataAwareCollection = ReflectionHelpers.IsTypeDerivedFromGeneric(typeof(DataAwareCollection<>), property.PropertyType);
            this.isLazyDataAware = ReflectionHelpers.IsTypeDerivedFromGeneric(typeof(LazyDataAware<>), property.PropertyType);
            // Only an exact byte[] counts as a blob. Other byte collections are not flagged.
            this.isBlob = this.info.PropertyType == typeof(byte[]);
            // Applies the same exact-or-subclass test used for data-aware objects, here against
            // DataAwareXml.
            this.isXmlType = this.info.PropertyType == typeof(Lordenix.DataAwareObject.DatabaseTypes.DataAwareXml) 
                             || this.info.PropertyType.IsSubclassOf(typeof(Lordenix.DataAwareObject.DatabaseTypes.DataAwareXml));

            // Each attribute is tested against every kind independently. When several attributes
            // set the same field, the one enumerated last wins.
            foreach (object attribute in attributes)
            {
                if (attribute is IgnorePropertyAttribute)
                {
                    this.ignore = true;
                }

                if (attribute is DatabaseNameAttribute)
                {
                    this.columnName = ((DatabaseNameAttribute)attribute).Name;
                }

                if (attribute is DisplayNameAttribute)
                {
                    this.displayName = ((DisplayNameAttribute)attribute).Name;
                }

                if (attribute is DefaultDisplayNameAttribute)
                {
                    this.isDefaultDisplay = true;
                }

                if (attribute is DefaultDescriptionAttribute)
                {
                    this.isDefaultDescription = true;
                }

                if (attribute is SizeConstraintAttribute)
                {
                    // Decimal sizes must come from DecimalAttribute. A SizeConstraintAttribute on
                    // a decimal property aborts construction with AttributeNotSupportedException
                    // instead of being ignored.
                    if (property.PropertyType == typeof(decimal))
                    {
                        throw new AttributeNotSupportedException(
                            "The SizeConstraintAttribute is not supported on decimals anymore. " +
                            "Please use the DecimalAttribute instead.");
                    }

                    this.size = ((SizeConstraintAttribute)attribute).Size;
                }

                if (attribute is NotSavedAttribute)
                {
                    this.isNotSaved = true;
                }

                if (attribute is DynamicPropertyAttribute)
                {
                    this.isDynamic = true;
                }

                // Precision and scale stay 0 unless this attribute is present, in which case both
                // are copied from it as given.
                var decimalAttr = attribute as DecimalAttribute;
                if (decimalAttr != null)
                {
                    this.decimalPrecision = decimalAttr.Precision;
                    this.decimalScale = decimalAttr.Scale;
                }

                // The default value is stored as an object of whatever type the attribute holds.
                // It is not converted to the property's type here.
                if (attribute is DefaultValueAttribute)
                {
                    this.defaultValue = ((DefaultValueAttribute)attribute).DefaultValue;
                }

                // Marks the property as one side of a many-to-many relation and records both the
                // parent type and the foreign type named by the attribute.
                if (attribute is ManyToManyRelationAttribute)
                {
                    var m2m = attribute as ManyToManyRelationAttribute;
                    this.isManytoMany = true;
                    this.parentType = m2m.ParentType;
                    this.foreignType = m2m.ForeignType;
                }

                if (attribute is TimeAttribute)
                {
                    this.isTime = true;
                }

                if (attribute is DateAttribute)
                {
                    this.isDate = true;
                }

                // Records the lookup name and whether a number is generated only when the string
                // is null or whitespace. This struct only records these settings; it does not
                // generate anything.
                if (attribute is AutoNumberingAttribute)
                {
                    var autoNumber = attribute as AutoNumberingAttribute;
                    this.isAutoNumberingString = true;
                    this.autoNumberTypeName = autoNumber.LookupName;
                    this.autoNumberOnlyOnNullWhitespace = autoNumber.OnlyAutogenerateOnNullOrWhitespaceString;
                }
            }
        }
    }
}
