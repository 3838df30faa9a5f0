using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Models
{

    /// <summary>
    /// This object records constantly what the back-up situation is
    /// It is the log for the Delegation object
    /// </summary>
    public class DelegationLog : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Initializes a new instance of the DelegationLog class.
        /// </summary>
        public DelegationLog() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the DelegationLog class.
        /// </summary>
        /// <param name="core"></param>
        public DelegationLog(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// The delegator that is unavailable
        /// </summary>
        public long DelegatorUserId { get; set; }

        /// <summary>
        /// Delegator's username (LordenixUsers)
        /// </summary>
        [IgnoreProperty]
        public string DelegatorUserName { get; set; }

        /// <summary>
        /// The delegatee taking over
        /// </summary>
        public long DelegateeUserId { get; set; }

        /// <summary>
        /// Delegatee's username (LordenixUsers)
        /// </summary>
        [IgnoreProperty]
        public string DelegateeUserName { get; set; }

        /// <summary>
        /// The date the user was set as available
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// What the operation on the log row was
        /// </summary>
        public Enums.Enums.DelegationActionType ActionType { get; set; }

        /// <summary>
        /// Who assigned the action
        /// </summary>
        public long AssignedBy { get; set; }

        /// <summary>
        /// AssignedBy userName
        /// </summary>
        [IgnoreProperty]
        public string AssignedByUserName { get; set; }
        
        /// <summary>
        /// This method is used to validate the object.
        /// </summary>
        /// <returns>The error collection.</returns>
        public ErrorCollection GetValidationErrors()
        {
            // This class carries no data annotations, so attribute validation alone reports
            // nothing for a log row.
            ValidationContext validationContext = new ValidationContext(this);
            ICollection<ValidationResult> results = new List<ValidationResult>();
            // With the final true argument every attribute is evaluated, which matters only if
            // annotations are added later.
            Validator.TryValidateObject(this, validationContext, results, true);

            // An empty collection means the row may be saved with any ids and any date, including
            // a default date.
            return new ErrorCollection(results);
        }
    }
}
