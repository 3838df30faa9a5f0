/*
 * Defines the base exception type with the four standard constructors, each passing its arguments
 * unchanged to Exception, including the serialization one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Lordenix
{
	[Serializable]
	[ExcludeFromCodeCoverage]
	public class CoreException : Exception
	{
		public CoreException() { }
		public CoreException(string message) : base(message) { }
		public CoreException(string message, Exception inner) : base(message, inner) { }
		protected CoreException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
