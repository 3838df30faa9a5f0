using Lordenix;
using ElriDex;
using ElriDex.UserModule.Models;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Principal;

namespace TorviVan.Models.UserModule
{
    /// <summary>
    /// Request principal that carries the resolved user, the database id and the core used for the
    /// request.
    /// </summary>
    public class UserPrincipal : ClaimsPrincipal, IUserPrincipal
    {
        public string Username { get; private set; }
        public long UserId { get; private set; }

        public IUser User { get; }

        public long DatabaseId { get; }

        public LordenixCore LordenixCore { get; }

        public UserPrincipal(IIdentity identity, IUser user, string username, long databaseId, LordenixCore lordenixCore) : base(identity)
        {
            this.User = user;
            this.DatabaseId = databaseId;
            this.LordenixCore = lordenixCore;
            this.Username = user?.Username ?? username;
            // Without a user, the id comes from the agent table by name. A missing agent gives 0.
            // lordenixCore must be non-null here, or this throws.
            this.UserId = user?.ID ?? System.Convert.ToInt64(lordenixCore.Database.RunScalar("SELECT idAgents FROM _rtblAgents WHERE cAgentName = @Name", new Dictionary<string, object>() { { "@Name", username } }) ?? 0);
        }
    }
}
