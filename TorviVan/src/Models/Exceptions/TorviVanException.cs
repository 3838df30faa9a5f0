/*
 * General application exception with the standard constructors, including the protected
 * serialization constructor that [Serializable] exceptions use when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace TorviVan.Models.Exceptions
{
	[Serializable]
    public class TorviVanException : Exception
    {
		public TorviVanException() { }
		public TorviVanException(string message) : base(message) { }
        public TorviVanException(string message, Exception innerException) : base(message, innerException) { }
        protected TorviVanException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
