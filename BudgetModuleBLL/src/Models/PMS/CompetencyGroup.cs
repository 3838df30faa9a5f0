using Lordenix;
using ElriDex;
using ElriDex.Enums;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.DataAwareObject;
using System.ComponentModel.DataAnnotations;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.PMS
{
    /// <summary>
    /// competency groups can be Core Managerial Competencies, Core Occupational Competencies, etc...
    /// </summary>
    [Audit(DataAwareAudit.AuditType.PerActiveField)]
    public class CompetencyGroup : DataAwareObject
    {
        /// <summary>
        /// Initializes a new instance of the CompetencyGroup class.
        /// </summary>
        public CompetencyGroup() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the CompetencyGroup class.
        /// </summary>
        /// <param name="core">The core.</param>
        public CompetencyGroup(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        [Required]
        [Unique]
        [SizeConstraint(100)]
        public string Code { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Required]
        [SizeConstraint(255)]
        public string Name { get; set; }

    }
}
