/*
 * Defines numbered states for risk mitigation and imports, and kinds of email.
 */
namespace BudgetModule.BLL.Enums
{
    public enum RiskMitigationStatus
    {
        //Id		Status
        //1		Open
        //2		Mitigated
        //3		Mitigation Confirmed
        //4		Cancelled
        Open = 1,
        Mitigated = 2,
        MitigationConfirmed = 3,
        Cancelled = 4
    }

    /// <summary>
    /// Starts at 1, so 0 is no named status; Pushed is 4 here as in ImportBatchStatus.
    /// </summary>
    public enum ImportStatus
    {
        New = 1,
        Processed = 2,
        Duplicate = 3,
        Pushed = 4,
        AlreadyExists = 5
    }

    public enum EmailType
    {
        KpiActualApproval = 1,
        KpiActualRejection = 2,
        Signature = 3,
        KpiActualsDue = 4,
        ForgotPassword = 5
    }
}
