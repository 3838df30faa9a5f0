/*
 * Exception type for an invalid license. It carries a message and, optionally, the exception that
 * caused it. The protected constructor lets serialization rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace LicenseV2Models.Exceptions
{
    [Serializable]
    public class InvalidLicenseException : Exception
    {
        protected InvalidLicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public InvalidLicenseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public InvalidLicenseException(string message) : base(message)
        {
        }
    }
}
