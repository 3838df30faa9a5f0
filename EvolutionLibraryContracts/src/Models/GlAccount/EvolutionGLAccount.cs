/*
 * Plain sealed holder for a general ledger account row. It has no table name or key declarations.
 */
namespace EvolutionLibrary.Contracts.Models.GlAccount
{
    public sealed class EvolutionGLAccount
    {
        public long AccountLink { get; set; }

        public string Master_Sub_Account { get; set; }

        public int AccountLevel { get; set; }

        public string Account { get; set; }

        public string Description { get; set; }

        public int IAccountType { get; set; }

        public bool ActiveAccount { get; set; }
    }
}
