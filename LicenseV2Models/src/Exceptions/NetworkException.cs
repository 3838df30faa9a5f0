/*
 * Raised with a fixed message when the license server cannot be reached; the protected constructor
 * restores it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace LicenseV2Models.Exceptions
{
    [Serializable]
    public class NetworkException : Exception
    {
        public NetworkException() : base("The license server could not be reached")
        {
        }

        protected NetworkException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
