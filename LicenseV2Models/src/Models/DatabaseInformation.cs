/*
 * Value type holding a database server and name, as listed in Packet.DatabaseInformations.
 */
namespace LicenseV2Models.Models
{
    public struct DatabaseInformation
    {
        public string Server { get; set; }
        public string Name { get; set; }
    }
}
