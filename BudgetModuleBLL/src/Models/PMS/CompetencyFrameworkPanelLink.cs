using Lordenix;
using Lordenix.DataAwareObject;
using ElriDex;
using ElriDex.Models;
using ElriDex.Enums;
using System.Collections.Generic;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.PMS
{
    /// <summary>
    /// This link determined what panel members were assigned to a user
    /// </summary>
    public class CompetencyFrameworkPanelLink : DataAwareObject, System.ComponentModel.DataAnnotations.IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the CompetencyFrameworkPanelLink class.
        /// </summary>
        public CompetencyFrameworkPanelLink() : base(ModelCoreProviderHelper.CoreFetcher())
        {

        }

        /// <summary>
        /// Initializes a new instance of the CompetencyFrameworkPanelLink class.
        /// </summary>
        /// <param name="core">The core.</param>
        public CompetencyFrameworkPanelLink(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// The user being rated
        /// </summary>
        public long RatedUserId { get; set; }

        /// <summary>
        /// The user responsible for rating
        /// </summary>
        public long PanelMemberId { get; set; }

        /// <summary>
        /// Validates the specified validation context.
        /// </summary>
        /// <param name="validationContext">The validation context.</param>
        /// <returns>IEnumerable&lt;ValidationResult&gt;.</returns>
        public IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // Excludes this row by ID so a saved link does not count itself; the same rater may
            // still be linked to many rated users.
            if (this.LinkedLordenixCore.Database.RunScalar<int>($"SELECT COUNT(ID) FROM {TableName} WHERE RatedUserId = @userId AND PanelMemberId = @panelMemberId AND ID <> @id", new Dictionary<string, object>
            {
                {"@userId", RatedUserId },
                {"@panelMemberId", PanelMemberId },
                {"@id", ID }
            }) > 0)
            {
                // A duplicate pair of rated user and panel member yields one error; an empty
                // sequence means valid.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("This user already has a manager assigned to him.");
            }
        }
    }
}
