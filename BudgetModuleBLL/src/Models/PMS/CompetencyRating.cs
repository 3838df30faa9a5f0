using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Lordenix;
using Lordenix.DataAwareObject;
using ElriDex;
using ElriDex.Models;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using BudgetModule.BLL.Exceptions;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Models.PMS
{
    /// <summary>
    /// The rating for a user for a particular competency
    /// </summary>
    [Audit(DataAwareAudit.AuditType.PerActiveField)]
    public class CompetencyRating : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Initializes a new instance of the CompetencyRating class.
        /// </summary>
        public CompetencyRating() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the CompetencyRating class.
        /// </summary>
        /// <param name="core">The core.</param>
        public CompetencyRating(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public long RatedUserId { get; set; }

        /// <summary>
        /// Gets or sets the competency identifier.
        /// </summary>
        /// <value>The competency identifier.</value>
        public long CompetencyId { get; set; }

        /// <summary>
        /// Gets or sets the PMS period identifier.
        /// </summary>
        /// <value>The PMS period identifier.</value>
        public long PmsPeriodId { get; set; }

        /// <summary>
        /// Gets or sets the rating.
        /// </summary>
        /// <value>The rating.</value>
        public float Rating { get; set; }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>The comments.</value>
        public string Comments { get; set; }

        /// <summary>
        /// Gets or sets the created user identifier.
        /// </summary>
        /// <value>The created user identifier.</value>
        public long CreatedUserId { get; set; }

        /// <summary>
        /// Gets or sets the last modified user identifier.
        /// </summary>
        /// <value>The last modified user identifier.</value>
        public long LastModifiedUserId { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is own rating.
        /// </summary>
        /// <value><c>true</c> if this instance is own rating; otherwise, <c>false</c>.</value>
        public bool IsOwnRating { get; set; }

        /// <summary>
        /// Gets or sets the workflow status.
        /// </summary>
        /// <value>The workflow status.</value>
        [System.Obsolete("This column will no be longer be used because we are removing workflows for ratings")]
        public WorkflowStatus WorkflowStatus { get; set; }


        /// <summary>
        /// Gets the validation errors.
        /// </summary>
        /// <returns>ErrorCollection.</returns>
        public ErrorCollection GetValidationErrors()
        {
            var validationContext = new ValidationContext(this);
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, validationContext, results, true);

            ErrorCollection errors = new ErrorCollection(results);

            // A rating of exactly 3 needs no comment; any other value, such as 2.5 or 4, requires
            // one.
            if (this.Rating != 3 && string.IsNullOrWhiteSpace(this.Comments))
            {
                errors.Add(Severity.Warning, "No comments have been entered for the rating. This is required when rating does not equal 3.");
            }

            // Loads the period from the default core; a missing PmsPeriodId lookup result is not
            // checked for null before reading Blocked.
            if (new PmsPeriod().LoadById<PmsPeriod>(this.PmsPeriodId).Blocked)
            {
                errors.Add(Severity.Warning, "The period for this rating has been blocked.");
            }
            return errors;
        }
    }
}
