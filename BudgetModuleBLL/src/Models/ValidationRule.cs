using Lordenix;
using ElriDex;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.DataAwareObject;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using BudgetModule.BLL.Enums;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Models
{
    /// <summary>
    /// A group that determines validation rules for an object.
    /// </summary>
    public class ValidationRule : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationRule"/> class.
        /// </summary>
        public ValidationRule() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationRule"/> class.
        /// </summary>
        /// <param name="core">The lordenix core.</param>
        public ValidationRule(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationRule"/> class.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <param name="description">The description.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public ValidationRule(Enums.Enums.ValidationRule rule, string description, bool enabled) : base(ModelCoreProviderHelper.CoreFetcher())
        {
            Rule = rule;
            Description = description;
            Enabled = enabled;
        }

        /// <summary>
        /// Gets or sets the rule.
        /// </summary>
        /// <value>The rule.</value>
        public Enums.Enums.ValidationRule Rule { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ValidationRule"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }
        
        /// <summary>
        /// This method is used to validate the object.
        /// </summary>
        /// <returns>The error collection.</returns>
        public ErrorCollection GetValidationErrors()
        {
            ValidationContext validationContext = new ValidationContext(this);
            List<ValidationResult> results = new List<ValidationResult>();

            Validator.TryValidateObject(this, validationContext, results, true);

            ErrorCollection errors = new ErrorCollection(results);

            // Only existing rows are compared; a new rule may be saved with any rule and
            // description.
            if (this.ID > 0)
            {
                // Reloads the stored row to compare; only Enabled may differ from what is in the
                // database.
                ValidationRule current = new ValidationRule().LoadById<ValidationRule>(this.ID);
                if (current.Rule != this.Rule || current.Description != this.Description)
                {
                    errors.Add(ElriDex.Enums.Severity.Warning, "There are unallowed changes to the rule or its description. Saving is blocked.");
                }
            }
            return errors;
        }


        /// <summary>
        /// Save this instance
        /// </summary>
        /// <param name="saveLinkedData">if set to <c>true</c> on save linked data will be committed, otherwise not.</param>
        public override void Save(bool saveLinkedData)
        {
            // Validation runs before every save, so a changed rule or description stops the save
            // with an exception.
            ErrorCollection errors = GetValidationErrors();
            // Whether the warning above counts depends on HasErrors treating warning severity as
            // an error.
            if (errors.HasErrors())
            {
                throw new ElriDex.Models.Exceptions.ValidationException(errors);
            }

            base.Save(saveLinkedData);
        }
    }
}
