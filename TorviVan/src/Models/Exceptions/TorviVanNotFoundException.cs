/*
 * Not-found exception derived from ArgumentNullException, so handlers catching
 * ArgumentNullException or ArgumentException also catch it.
 */
using System;
using System.Runtime.Serialization;

namespace TorviVan.Models.Exceptions
{
	[Serializable]
    public class TorviVanNotFoundException : ArgumentNullException
    {
		public TorviVanNotFoundException() : base() { }
		public TorviVanNotFoundException(string paramName) : base(paramName) { }
		/// <summary>
		/// Example: ("Comment", 5) sets ParamName to "Comment" and the message to "Could not find
		/// Comment with id 5".
		/// </summary>
		public TorviVanNotFoundException(string paramName, long id) : base(paramName, $"Could not find {paramName} with id {id}") { }
		public TorviVanNotFoundException(string message, Exception innerException) : base(message, innerException) { }
		public TorviVanNotFoundException(string paramName, string message) : base(paramName, message) { }
		protected TorviVanNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
