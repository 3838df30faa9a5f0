/*
 * Wraps XML text in its own type so it can be told apart from an ordinary string, converting
 * implicitly to and from string. Its IConvertible implementation succeeds only when converting to
 * string. PropertyData compares a property's type against this class to set its XML flag.
 */
using System;

namespace Lordenix.DataAwareObject.DatabaseTypes
{
    public class DataAwareXml : IConvertible
    {
        /// <summary>
        /// Holds the XML text. When the parameterless constructor is used it stays null, so
        /// ToString and the string conversion then return null.
        /// </summary>
        private readonly string xmlData;

        public DataAwareXml()
        { }

        public DataAwareXml(string xmlData)
        {
            this.xmlData = xmlData;
        }

        public static implicit operator string(DataAwareXml xml)
        {
            return xml.xmlData;
        }

        /// <summary>
        /// Lets a plain string be assigned directly to a DataAwareXml property. A null string gives
        /// an instance whose text is null.
        /// </summary>
        public static implicit operator DataAwareXml(string data)
        {
            return new DataAwareXml(data);
        }

        public override string ToString()
        {
            return this.xmlData;
        }

        /// <summary>
        /// Reports Object rather than String, so code that switches on the type code does not treat
        /// this value as a plain string.
        /// </summary>
        public System.TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Each numeric, boolean, char and date conversion in this class throws
        /// InvalidCastException, so callers have to go through string instead.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public byte ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public short ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public int ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public long ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public float ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public double ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public string ToString(IFormatProvider provider)
        {
            return this.xmlData;
        }

        /// <summary>
        /// Only a string target succeeds, and it returns the raw text. Every other target throws
        /// InvalidCastException, including object and this class itself.
        /// </summary>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == typeof(string))
                return this.xmlData;
            throw new InvalidCastException();
        }
    }
}
