namespace EvolutionLibrary.Contracts.Models.Branch
{
    /// <summary>
    /// Evolution/Sage branch.
    /// </summary>
	public class EvolutionBranch
    {
        /// <summary>
        /// Branch id.
        /// </summary>
        public long IdBranch { get; set; }

		/// <summary>
		/// Code for branch.
		/// </summary>
		public string CBranchCode { get; set; }

        /// <summary>
        /// Description for barnch.
        /// </summary>
        public string CBranchDescription { get; set; }

        /// <summary>
        /// Branch active status.
        /// </summary>
        public bool BBranchActive { get; set; }
	}
}
