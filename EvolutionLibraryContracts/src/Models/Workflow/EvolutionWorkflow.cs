/*
 * Plain record of one workflow: its long id, name and description.
 */
using System;

namespace EvolutionLibrary.Contracts.Models.Workflow
{
    [Serializable()]
    public class EvolutionWorkflow
    {
        public long IdWorkflow { get; set; }
        public string CName { get; set; }
        public string CDescription { get; set; }
    }
}
