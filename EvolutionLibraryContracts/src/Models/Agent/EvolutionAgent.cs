namespace EvolutionLibrary.Contracts.Models.Agent
{
	/// <summary>
	/// Evolution Agent/Users for Sage.
	/// </summary>
    public class EvolutionAgent
	{
        /// <summary>
        /// Id for agent.
        /// </summary>
        public long IdAgents { get; set; }

        /// <summary>
        /// Name/Username of agent.
        /// </summary>
        public string CAgentName { get; set; }

        /// <summary>
        /// Password of the agent.
        /// </summary>
        public string CPassword { get; set; }

        /// <summary>
        /// First name of agent.
        /// </summary>
        public string CFirstName { get; set; }

        /// <summary>
        /// Initials of the agents.
        /// </summary>
        public string CInitials { get; set; }

        /// <summary>
        /// Last name of agent.
        /// </summary>
        public string CLastName { get; set; }

        /// <summary>
        /// Description for the agent.
        /// </summary>
        public string CDescription { get; set; }

        /// <summary>
        /// Work telephone of agent.
        /// </summary>
        public string CTelWork { get; set; }

        /// <summary>
        /// E-Mail of agent.
        /// </summary>
        public string CEmail { get; set; }

        /// <summary>
        /// Active status of agent.
        /// </summary>
        public bool BAgentActive { get; set; }
	}
}
