/*
 * Is raised by DotNetResourceManager when a resource lookup fails in ThrowException mode. It
 * carries the standard constructor set, including the one used for serialization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Lordenix.Data.Resources
{
	[Serializable]
	[ExcludeFromCodeCoverage]
	public class ResourceNotFoundException : Exception
	{
		public ResourceNotFoundException()
		{
		}

		public ResourceNotFoundException(string message) : base(message)
		{
		}

		public ResourceNotFoundException(string message, Exception inner) : base(message, inner)
		{
		}

		protected ResourceNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
