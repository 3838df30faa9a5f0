namespace EvolutionLibrary.Contracts.Models.IncidentType
{
	/// <summary>
	/// Plain data holder for incident types with no table name or key of its own; it is read
	/// through the EvolutionIncidentType store.
	/// </summary>
	public class EvolutionIncidentType
	{
        /// <summary>
        /// Incident Type Value
        /// </summary>
        public int idIncidentType { get; set; }

        /// <summary>
        /// Incident Type Description
        /// </summary>
        public string cDescription { get; set; }

        /// <summary>
        /// Escalation Group Id
        /// </summary>
        public int iEscGroupID { get; set; }

        /// <summary>
        /// Allow Override, This affects the Outline description. True will mean the Outline is overridden by the user.
        /// </summary>
        public bool bAllowOverride { get; set; }
                
        /// <summary>
        /// Incident Type Group Id
        /// </summary>
        public int iIncidentTypeGroupID { get; set; }

        /// <summary>
        /// Work Flow Id
        /// </summary>
        public int iWorkflowID { get; set; }

        /// <summary>
        /// Default Outline
        /// </summary>
        public string cDefaultOutline { get; set; }

        /// <summary>
        /// Incident Type is active from backend
        /// </summary>
        public bool bActive { get; set; }
    }
}
