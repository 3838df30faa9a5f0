using System.Collections.Generic;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.Workflow
{
    /// <summary>
    /// Additional settings for a workflow member
    /// </summary>
    public class WorkflowMemberExtension : DataAwareObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowMemberExtension"/> class.
        /// </summary>
        public WorkflowMemberExtension() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowMemberExtension"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        public WorkflowMemberExtension(LordenixCore core) : base(core)
        {
        }
        /// <summary>
        /// Gets or sets the workflow member id.
        /// </summary>
        /// <value>The workflow member id.</value>
        public long WorkflowMemberId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is editable.
        /// </summary>
        /// <value><c>true</c> if this instance is editable; otherwise, <c>false</c>.</value>
        public bool IsEditable { get; set; }

        public override void Save(bool saveLinkedData)
        {
            // Looks up by WorkflowMemberId instead of ID, keeping at most one extension row per
            // member when saved through this method.
            if (core.Database.RunScalar<int>($"SELECT COUNT(*) FROM {this.tableName} WHERE WorkflowMemberId = @memberId", new Dictionary<string, object>
                {
                    { "@memberId", this.WorkflowMemberId }
                }) > 0)
            {
                // Only IsEditable is written on update; the instance ID is not set from the
                // existing row.
                core.Database.Run($@"
UPDATE {this.tableName}
SET IsEditable = @isEditable
WHERE WorkflowMemberId = @memberId",
new Dictionary<string, object>
{
    { "@isEditable", IsEditable },
    {"@memberId", WorkflowMemberId}
});
            }
            else
            {
                // Inserts through the base save only when no row exists for the member yet.
                base.Save(saveLinkedData);
            }
        }

    }
}
