using Lordenix;
using System.Security.Principal;

namespace ElriDex.UserModule.Models
{
    /// <summary>
    /// Use the interface as a type wider to avoid depending on libraries
    /// </summary>
    public interface IUserPrincipal : IPrincipal
    {
        /// <summary>
        /// Besides the principal, exposes the user, the selected database id and the core used for
        /// the request.
        /// </summary>
        IUser User { get; }

        long DatabaseId { get; }
        LordenixCore LordenixCore { get; }
    }
}
