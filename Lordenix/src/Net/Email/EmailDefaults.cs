/*
 * Holds sender details and default CC and BCC address lists. The lists are created once in the
 * constructor and exposed without setters, so callers fill them in place.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Net.Email
{
    [ExcludeFromCodeCoverage]
    public class EmailDefaults
    {
        public EmailDefaults()
        {
            this.defaultCC = new List<string>();
            this.defaultBCC = new List<string>();
        }

        public string DefaultSenderAddress { get; set; }
        public string DefaultSenderDisplayName { get; set; }

        private readonly List<string> defaultCC;
        public List<string> DefaultCCAddresses
        {
            get { return this.defaultCC; }
        }

        private readonly List<string> defaultBCC;
        public List<string> DefaultBCCAddresses
        {
            get { return this.defaultBCC; }
        }

    }
}
