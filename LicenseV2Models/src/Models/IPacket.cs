using LicenseV2Models.Enums;
using System.Collections.Generic;

namespace LicenseV2Models.Models
{
    /// <summary>
    /// The license packet as the helpers and clients read it: the answer and the proxy to reach
    /// the license server through.
    /// </summary>
    public interface IPacket
    {
        Response Response { get; set; }
        string ResponsePhrase { get; set; }

        IEnumerable<DatabaseInformation> DatabaseInformations { get; set; }

        string ProxyIp { get; set; }
        int ProxyPort { get; set; }
        string ProxyUsername { get; set; }
        string ProxyPassword { get; set; }
    }
}
