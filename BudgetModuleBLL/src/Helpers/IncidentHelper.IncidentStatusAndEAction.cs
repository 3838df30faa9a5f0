/*
 * Defines the three progress states of an incident and the ten actions that can be taken on one,
 * each numbered from 1.
 */
namespace BudgetModule.BLL.Helpers
{
    public enum IncidentStatus
    {
        NotStarted = 1,
        InProgress = 2,
        Completed = 3
    }

    public enum EAction
    {
        Assign = 1,
        Action = 2,
        Acknowledge = 3,
        Close = 4,
        Reroute = 5,
        Reopen = 6,
        Escalate = 7,
        Email = 8,
        Approve = 9,
        Reject = 10
    }
}
