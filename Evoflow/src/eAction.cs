using System;
namespace Evoflow
{
    /// <summary>
    /// Ten actions numbered one to ten; the default value zero is not one of them.
    /// </summary>
    public enum eAction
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
        Reject = 10,
    }
}
