/*
 * Its only public constructor takes both a message and an inner exception, so each throw passes a
 * cause; the protected constructor serves deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace LicenseV2Models.Exceptions
{
    [Serializable]
    public class RetrieveWebSessionFailedException : Exception
    {
        public RetrieveWebSessionFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected RetrieveWebSessionFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
