using LicenseV2Models.Enums;
using System;
using System.Runtime.Serialization;

namespace LicenseV2Models.Exceptions
{
    [Serializable]
    public class LicenseActivationFailedException : Exception
    {
        /// <summary>
        /// The answer of the license server that made the activation fail.
        /// </summary>
        public Response ServerResponse { get; set; }

        public LicenseActivationFailedException(string message) : base(message)
        {
        }

        protected LicenseActivationFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
