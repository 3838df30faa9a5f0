using System;
using System.Collections.Generic;
using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using System.ComponentModel.DataAnnotations;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Models
{
    /// <summary>
    /// This object details what an employees delegates are at a certain period in time
    /// </summary>
    public class Delegation : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Initializes a new instance of the Delegation class.
        /// </summary>
        public Delegation() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the Delegation class.
        /// </summary>
        /// <param name="core"></param>
        public Delegation(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// The delegator that is unavailable
        /// </summary>
        [Range(1, Int64.MaxValue, ErrorMessage = "No delegator has been specified")]
        public long DelegatorUserId { get; set; }

        /// <summary>
        /// Delegator's username (LordenixUsers)
        /// </summary>
        [IgnoreProperty]
        public string DelegatorUserName { get; set; }

        /// <summary>
        /// The delegatee taking over
        /// </summary>
        [Range(1, Int64.MaxValue, ErrorMessage = "No delegator has been specified")]
        public long DelegateeUserId { get; set; }

        /// <summary>
        /// Delegatee's username (LordenixUsers)
        /// </summary>
        [IgnoreProperty]
        public string DelegateeUserName { get; set; }

        /// <summary>
        /// If the back-end job that back-saves all the tasks and calls the delegator to wake up has run
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// This states where the assignee is taken from... the employee or manager from the Employee table or the compound manager left blank
        /// </summary>
        public Enums.Enums.DelegationAssignType AssignType { get; set; }

        /// <summary>
        /// Which task was assigned
        /// </summary>
        public long TaskId { get; set; }

        /// <summary>
        /// This method is used to validate the object.
        /// </summary>
        /// <returns>The error collection.</returns>
        public ErrorCollection GetValidationErrors()
        {
            // The final true argument makes the validator check every data annotation, including
            // the Range checks on both user ids, not only Required ones.
            ValidationContext validationContext = new ValidationContext(this);
            ICollection<ValidationResult> results = new List<ValidationResult>();
            // The boolean result is discarded; failures are carried only through the results list
            // passed to ErrorCollection.
            Validator.TryValidateObject(this, validationContext, results, true);

            // An id of zero or below on either side ends up here as an error; TaskId and
            // AssignType are not range checked.
            return new ErrorCollection(results);
        }
    }
}
