using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.PMS
{
    /// <summary>
    /// Competency in the context of a KPA
    /// </summary>
    [Audit(DataAwareAudit.AuditType.PerActiveField)]
    public class Competency : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Initializes a new instance of the Competency class.
        /// </summary>
        public Competency() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the Competency class.
        /// </summary>
        /// <param name="core">The core.</param>
        public Competency(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        [SizeConstraint(255)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [SizeConstraint(255)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the short definition.
        /// </summary>
        /// <value>The short definition.</value>
        public string ShortDefinition { get; set; }

        /// <summary>
        /// Gets or sets the long definition.
        /// </summary>
        /// <value>The long definition.</value>
        public string LongDefinition { get; set; }

        /// <summary>
        /// Gets or sets the achievement levels.
        /// </summary>
        /// <value>The achievement levels.</value>
        public string AchievementLevels { get; set; }

        /// <summary>
        /// Gets or sets the competency group id.
        /// </summary>
        /// <value>The competency group id.</value>
        public long CompetencyGroupId { get; set; }

        /// <summary>
        /// Determines whether this instance can delete.
        /// </summary>
        /// <returns>ErrorCollection.</returns>
        public ErrorCollection CanDelete()
        {
            // Always returns an empty collection, so deletion is never refused here.
            ErrorCollection errors = new ErrorCollection();
            return errors;
        }

        /// <summary>
        /// Gets the validation errors.
        /// </summary>
        /// <returns>ErrorCollection.</returns>
        public ErrorCollection GetValidationErrors()
        {
            var validationContext = new ValidationContext(this);
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, validationContext, results, true);

            // Only the SizeConstraint attributes, if they take part in validation, can add errors;
            // no custom checks follow.
            ErrorCollection errors = new ErrorCollection(results);


            return errors;
        }
    }

}
