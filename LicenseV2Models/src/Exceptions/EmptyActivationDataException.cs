/*
 * Exception type for activation data that is empty. The parameterless constructor supplies a
 * default message, and the protected constructor lets serialization rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace LicenseV2Models.Exceptions
{
    [Serializable]
    public class EmptyActivationDataException : Exception
    {
        public EmptyActivationDataException() : base("Empty Activation Data")
        {
        }

        public EmptyActivationDataException(string message) : base(message)
        {
        }

        protected EmptyActivationDataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
