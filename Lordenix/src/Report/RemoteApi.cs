/*
 * Persisted record of a remote API with a name, URL and key, each required and limited to 255
 * characters.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System.ComponentModel.DataAnnotations;

namespace Lordenix.Report
{
    public class RemoteApi : DataAwareObject.DataAwareObject
    {
        /// <summary>
        /// Obtains its core from ModelCoreProviderHelper instead of taking one from the caller.
        /// </summary>
        public RemoteApi()
            : base(ModelCoreProviderHelper.CoreFetcher())
        {

        }

        public RemoteApi(LordenixCore core)
            : base(core)
        {

        }


        [Required]
        [SizeConstraint(255)]
        public string Name { get; set; }

        [Required]
        [SizeConstraint(255)]
        public string Url { get; set; }

        [Required]
        [SizeConstraint(255)]
        public string ApiKey { get; set; }
    }
}
