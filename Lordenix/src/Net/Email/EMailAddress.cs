/*
 * Holds an email address with an optional display name and formats it for headers.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Net.Email
{
    [ExcludeFromCodeCoverage]
    public class EMailAddress
    {
        public EMailAddress()
        {
        }
        public EMailAddress(string address)
            : this()
        {
            this.Address = address;
        }
        public EMailAddress(string address, string displayName)
            : this(address)
        {
            this.DisplayName = displayName;
        }

        public string Address { get; set; }
        public string DisplayName { get; set; }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.DisplayName))
            {
                return this.DisplayName + " <" + this.Address + ">";
            }

            return this.Address;
        }
    }
}
