namespace EvolutionLibrary.Contracts.Models.EscalateGroup
{
    /// <summary>
    /// Escalation Group
    /// </summary>
	public class EvolutionEscalateGroup
	{
        /// <summary>
        /// Id
        /// </summary>
        public long IdEscalateGrp { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string CDescription { get; set; }
	}
}
