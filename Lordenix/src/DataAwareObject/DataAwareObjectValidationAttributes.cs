/*
 * Declares attributes that describe how data-aware classes and properties map to tables and
 * columns, plus validation attributes checked against property values. Marker attributes carry no
 * logic and only flag a class or property; others carry a name, size or setting. Messages name the
 * property through GetDisplayName, except in Domain, which uses the raw display name.
 * SizeConstraint, Decimal, Unique and Immutable use ErrorMessage when it is set. Unique and
 * Immutable cast the validated object to DataAwareObject and ask it about stored data; the other
 * validators look only at the value.
 */
using Lordenix.Helpers.Extentions;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Lordenix.DataAwareObject
{
    public class AttributeNotSupportedException : Exception
    {
        public AttributeNotSupportedException()
        {
        }

        public AttributeNotSupportedException(string message)
            : base(message)
        {
        }

        public AttributeNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Marker with no data: its presence alone is the signal, at most one per property, and
    /// Inherited = false keeps an overriding property from picking it up from the base.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class IgnorePropertyAttribute : Attribute
    {
        public IgnorePropertyAttribute()
        {
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class NotSavedAttribute : Attribute
    {
        public NotSavedAttribute()
        {
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DatabaseNameAttribute : Attribute
    {
        public DatabaseNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DefaultDisplayNameAttribute : Attribute
    {
        public DefaultDisplayNameAttribute()
        {
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DefaultDescriptionAttribute : Attribute
    {
        public DefaultDescriptionAttribute()
        {
        }
    }

    /// <summary>
    /// Class-level flag; Inherited = false means a subclass does not get it from its base class, so
    /// each class must carry it itself.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class DisableTableBuildAttribute : Attribute
    {
        public DisableTableBuildAttribute()
        {
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class TableSchemaNameAttribute : Attribute
    {
        public TableSchemaNameAttribute(string schemaName)
        {
            SchemaName = schemaName;
        }

        public string SchemaName { get; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class TableNameAttribute : Attribute
    {
        /// <summary>
        /// Only the table name is required; appendPrefix defaults to false and AutoIdentityTable to
        /// true.
        /// </summary>
        public TableNameAttribute(string tableName, bool appendPrefix = false, bool AutoIdentityTable = true)
        {
            TableName = tableName;
            AppendPrefix = appendPrefix;
            this.AutoIdentityTable = AutoIdentityTable;
        }

        public string TableName { get; }

        public bool AppendPrefix { get; }

        /// <summary>
        /// False when the table's ID is not an identity column.
        /// </summary>
        public bool AutoIdentityTable { get; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class SizeConstraintAttribute : ValidationAttribute
    {
        /// <summary>
        /// Maximum length of the value's string form.
        /// </summary>
        public int Size { get; set; }

        public SizeConstraintAttribute(int size)
        {
            Size = size;
        }

        /// <summary>
        /// A null value gives a null length, and comparing null with Size is false, so null passes;
        /// with Size 5, "abcde" passes and "abcdef" fails.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            ValidationResult result = ValidationResult.Success;

            var instance = (DataAwareObject)validationContext.ObjectInstance;
            var valueLength = value?.ToString().Length;

            if (valueLength > Size)
            {
                // The default message repeats the value and its length, e.g. for Size 5 and
                // "abcdef" it reports length 6 against allowed size 5.
                var message = ErrorMessage ?? string.Format("The length of {0} ('{1}') is longer ({2}) then the allowed size ({3}).", validationContext.GetDisplayName(), value, value?.ToString().Length, Size);
                result = new ValidationResult(message);
            }

            return result;
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DecimalAttribute : ValidationAttribute
    {
        public int Precision { get; }

        public int Scale { get; }

        /// <summary>
        /// Bad combinations throw when the attribute is constructed: precision 1 to 38, scale 0 to
        /// 38 and not above precision, so (5, 2) is accepted and (2, 5) throws.
        /// </summary>
        public DecimalAttribute(int precision, int scale)
        {
            if (precision < 1 || precision > 38)
            {
                throw new ArgumentException("precision must be between 1 and 38.");
            }
            if (scale < 0 || scale > 38)
            {
                throw new ArgumentException("scale must be between 0 and 38.");
            }
            if (scale > precision)
            {
                throw new ArgumentException("precision cannot be less then scale.");
            }

            Precision = precision;
            Scale = scale;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var result = ValidationResult.Success;

            if (value == null)
            {
                return result;
            }

            // Splits on the current culture's decimal separator, so the check depends on the
            // thread culture; a null value passes above.
            var splitValue = value.ToString().Split(Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            // Precision minus scale is the room before the separator: with (5, 2) the limit is 3,
            // so "123.45" passes, "1234.5" fails on the left side and "12.345" fails on the
            // decimals.
            var maxLeftSideLenght = Precision - Scale;
            if (splitValue[0].Length > maxLeftSideLenght)
            {
                result = new ValidationResult(ErrorMessage ?? string.Format("The value of {0} ('{1}') has too many numbers on the left side of the seperator. The maximum allowed length is {2}.",
                  validationContext.GetDisplayName(), value, maxLeftSideLenght));
            }
            else if (splitValue.Length > 1 && splitValue[1].Length > Scale)
            {
                result = new ValidationResult(ErrorMessage ?? string.Format("The value of {0} ('{1}') has too many decimals. The maximum allowed number of decimals is {2}.",
                    validationContext.GetDisplayName(), value, Scale));
            }

            return result;
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class UnicodeAttribute : ValidationAttribute
    {
        public UnicodeAttribute(bool isUnicode)
        {
            IsUnicode = isUnicode;
        }

        public bool IsUnicode { get; set; }

        /// <summary>
        /// Always succeeds; the attribute only carries the IsUnicode flag.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            return ValidationResult.Success;
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DynamicPropertyAttribute : Attribute
    {
        public DynamicPropertyAttribute()
        {

        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DefaultValueAttribute : Attribute
    {
        /// <summary>
        /// Stores any object as given; nothing here checks it against the property's type.
        /// </summary>
        public DefaultValueAttribute(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get;  set; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class AuditAttribute : Attribute
    {
        /// <summary>
        /// Writing [Audit] with no argument selects Copy, so the class is audited; only
        /// AuditType.None turns audit writes off.
        /// </summary>
        public AuditAttribute(DataAwareAudit.AuditType type = DataAwareAudit.AuditType.Copy)
        {
            Type = type;
        }

        public DataAwareAudit.AuditType Type { get; set; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class ManyToManyRelationAttribute : Attribute
    {
        private readonly Type parentType;
        private readonly Type foreignType;

        /// <summary>
        /// ParentType and ForeignType are readable only inside this assembly, while the constructor
        /// is public so the attribute can be placed on properties.
        /// </summary>
        internal Type ParentType
        {
            get { return parentType; }
        }

        internal Type ForeignType
        {
            get { return foreignType; }
        }

        public ManyToManyRelationAttribute(Type parentType, Type foreignType)
        {
            this.parentType = parentType;
            this.foreignType = foreignType;
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class AutoNumberingAttribute : Attribute
    {
        public AutoNumberingAttribute(string lookupName, bool onlyAutogenerateOnNullOrWhitespaceString = true)
        {
            LookupName = lookupName;
            OnlyAutogenerateOnNullOrWhitespaceString = onlyAutogenerateOnNullOrWhitespaceString;
        }

        /// <summary>
        ///     Need to enter the lookup used for getting the next value.
        /// </summary>
        public string LookupName { get; set; }

        /// <summary>
        ///     If used, the autogenerated number will only be saved when the string is null or consists only of whitespaces.
        ///     By default it is true.
        /// </summary>
        public bool OnlyAutogenerateOnNullOrWhitespaceString { get; set; }
    }


    /// <summary>
    /// Checks if the value of the property is unique amongst the database.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class UniqueAttribute : ValidationAttribute
    {
        /// <summary>
        /// The cast throws InvalidCastException on a class that does not derive from
        /// DataAwareObject; the failure result lists the member name as its only member.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (((DataAwareObject)validationContext.ObjectInstance).IsUnique(validationContext.MemberName, value))
            {
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult(ErrorMessage ?? string.Format("The value of {0} is already in use. ({1})",
                    validationContext.GetDisplayName(), value), new[] { validationContext.MemberName });
            }
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DateAttribute : Attribute
    {
        public DateAttribute()
        {
        }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class TimeAttribute : Attribute
    {
        public TimeAttribute()
        {
        }
    }

    public sealed class ImmutableAttribute : ValidationAttribute
    {
        /// <summary>
        /// Passed unchanged to IsPropertyUnchanged together with the member name and the new value,
        /// which decides whether the value may differ.
        /// </summary>
        public bool CanOverrideNull { get; set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (((DataAwareObject)validationContext.ObjectInstance).IsPropertyUnchanged(validationContext.MemberName, value, CanOverrideNull))
            {
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult((ErrorMessage ?? validationContext.GetDisplayName() + " has changed but is not allowed to"), new[] { validationContext.MemberName });
            }
        }
    }

    public sealed class RequireNonDefaultAttribute : ValidationAttribute
    {
        /// <summary>
        /// Null fails first; then a value type fails when it equals a new default instance of its
        /// type, so 0, false and Guid.Empty fail while 5 passes; reference types such as an empty
        /// string pass once non-null. These messages do not use ErrorMessage.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value == null)
            {
                return new ValidationResult("The " + validationContext.GetDisplayName() + " field is null", new[] { validationContext.MemberName });
            }

            var type = value.GetType();

            if (type.IsValueType && object.Equals(value, Activator.CreateInstance(Nullable.GetUnderlyingType(type) ?? type)))
            {
                return new ValidationResult("The " + validationContext.GetDisplayName() + " field requires a non-default value", new[] { validationContext.MemberName });
            }

            return ValidationResult.Success;
        }
    }

    public sealed class DomainAttribute : ValidationAttribute
    {
        /// <summary>
        /// When true a null value passes; when false null fails with its own message before the
        /// domain checks run.
        /// </summary>
        private readonly bool AllowNull;

        public DomainAttribute(bool AllowNull = false)
        {
            this.AllowNull = AllowNull;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (AllowNull && value == null)
            {
                return ValidationResult.Success;
            }

            if (!AllowNull && value == null)
            {
                return new ValidationResult("The " + validationContext.DisplayName + " field is null while not allowed to be null", new[] { validationContext.MemberName });
            }

            // The text is lower-cased and Uri.CheckHostName gets its host type before the shape
            // checks below.
            string url = value?.ToString();
            url = url.ToLower();
            UriHostNameType hostType = Uri.CheckHostName(url);


            if (url.Contains("www.") && url.Contains("."))
            {
                var res = url.Split(new[] { "www." }, StringSplitOptions.None);
                if (res.Length == 2 && res[0].Length == 0)
                {
                    if (res[1].Contains("."))
                    {
                        // Splitting on '.' and taking the last part isolates the final label, e.g.
                        // "com" from "example.com".
                        var domainExtentionSplit = res[1].Split('.');
                        var domainContent = domainExtentionSplit[domainExtentionSplit.Length - 1];
                        // An empty last part, from text ending in a dot, gets '/' as its last
                        // character so it fails the next test.
                        var lastChar = domainContent.Length > 0 ? domainContent[domainContent.Length - 1] : '/';

                        if (domainContent.Length >= 2 && lastChar != '/')
                        {
                            
                            // CheckHostName sees the whole lower-cased text, so a character not
                            // allowed in a host name, such as a space, gives Unknown and fails.
                            if (hostType == UriHostNameType.Dns || hostType == UriHostNameType.Basic)
                            {
                                
                                return ValidationResult.Success;
                            }
                        }
                    }
                }
            }

            // Every path that misses the success return ends in this single failure, which does
            // not use ErrorMessage.
            return new ValidationResult("The " + validationContext.DisplayName + " field is not a valid domain", new[] { validationContext.MemberName });
        }
    }
}
