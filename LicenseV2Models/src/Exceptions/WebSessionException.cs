/*
 * Carries only a message, with no inner exception; the protected constructor rebuilds the
 * exception from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace LicenseV2Models.Exceptions
{
    [Serializable]
    public class WebSessionException : Exception
    {
        public WebSessionException(string message) : base(message)
        {
        }

        protected WebSessionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
