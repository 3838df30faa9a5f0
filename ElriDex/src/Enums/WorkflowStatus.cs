/*
 * Four states numbered 1 to 4; the other names are aliases, so Delegate is stored as Rejected.
 */
namespace ElriDex.Enums
{
    public enum WorkflowStatus
    {
        Draft = 1,
        Pending = 2,
        Rejected = 3,
        Approved = 4,
        Initiated = Draft,
        InApproval = Pending,
        Delegate = Rejected,
        Finished = Approved,
        Completed = Approved,
        Confirmed = Approved
    }
}
