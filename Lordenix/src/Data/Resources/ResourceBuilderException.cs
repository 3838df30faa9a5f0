/*
 * Represents the failure to build a resource manager from files; DotNetResourceManager wraps the
 * original error as the inner exception. The protected constructor supports serialization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Lordenix.Data.Resources
{
	[Serializable]
	[ExcludeFromCodeCoverage]
	public class ResourceBuilderException : Exception
	{
		public ResourceBuilderException()
		{
		}

		public ResourceBuilderException(string message) : base(message)
		{
		}

		public ResourceBuilderException(string message, Exception inner) : base(message, inner)
		{
		}

		protected ResourceBuilderException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
