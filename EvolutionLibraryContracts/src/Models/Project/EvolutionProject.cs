/*
 * Maps a project to the Project table, keyed by ProjectLink, and carries data annotations for
 * validation. Validate returns an empty sequence, so only the attributes add checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using EvolutionLibrary.Contracts.Attributes;

namespace EvolutionLibrary.Contracts.Models.Project
{
    public class EvolutionProject : BaseEvolutionModel, IValidatableObject
    {
        public override string TableName => "Project";

        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
        {
            {nameof(ProjectLink), ProjectLink}
        };

        /// <summary>
        /// Editable(false) marks the key as not editable. Range rejects negative values, for
        /// example -1.
        /// </summary>
        [Editable(false)]
        [Range(0, int.MaxValue)]
        public int ProjectLink { get; set; }

        [Range(0, int.MaxValue)]
        public int ProjectLevel { get; set; }

        [Range(0, int.MaxValue)]
        public int SubProjectOfLink { get; set; }

        [Range(0, int.MaxValue)]
        public int Project_iBranchID { get; set; }

        public DateTime Project_dCreatedDate { get; set; }

        public DateTime Project_dModifiedDate { get; set; }

        [Range(0, int.MaxValue)]
        public int Project_iCreatedBranchID { get; set; }

        [Range(0, int.MaxValue)]
        public int Project_iModifiedBranchID { get; set; }

        [Range(0, int.MaxValue)]
        public int Project_iCreatedAgentID { get; set; }

        [Range(0, int.MaxValue)]
        public int Project_iModifiedAgentID { get; set; }

        [Range(0, int.MaxValue)]
        public int Project_iChangeSetID { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            return Enumerable.Empty<ValidationResult>();
        }

        /// <summary>
        /// Returns true for a ProjectLink of 0 or less, so a ProjectLink of 0 gives true and 15
        /// gives false. RequiredIf names this field by string, so renaming it breaks that link.
        /// </summary>
        private readonly Predicate<int> ProjectCodePredicate = (projectLink) => projectLink <= 0;
        [MaxLength(100)]
        [RequiredIf(nameof(ProjectLink), "ProjectCodePredicate")]
        public string ProjectCode { get; set; } = "";

        [MaxLength(255)]
        public string ProjectName { get; set; } = "";

        /// <summary>
        /// A new project is active unless this is set otherwise.
        /// </summary>
        public bool ActiveProject { get; set; } = true;

        [MaxLength(255)]
        public string ProjectDescription { get; set; } = "";

        /// <summary>
        /// Not editable, and limited to 201 characters by MaxLength.
        /// </summary>
        [Editable(false)]
        [MaxLength(201)]
        public string MasterSubProject { get; set; } = "";
    }
}
