/*
 * Holds the PMS settings as a settings object, with these initial values: a rating step of 0.5,
 * the manual achieved method, 15 submission days before due, mail 5 days before the due date and a
 * mail interval of 2. SubmissionDaysBeforeDue is unsigned, so it cannot go below zero, unlike the
 * two signed mail values.
 */
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.SettingsObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.PMS
{
    #region

    using Enums = BudgetModule.BLL.Enums.Enums;

    #endregion

    [Audit(DataAwareAudit.AuditType.AllAuditTypes)]
    public class PmsSettings : DataAwareSettingsObject
    {
        public float RatingStepSize { get; set; } = 0.5f;
        public Enums.AchievedMethod AchievedMethod { get; set; } = Enums.AchievedMethod.Manual;

        public uint SubmissionDaysBeforeDue { get; set; } = 15;
        public int MailDaysBeforeDueDate { get; set; } = 5;
        public int MailInterval { get; set; } = 2;

        public PmsSettings() : base(ModelCoreProviderHelper.CoreFetcher.Invoke(), "") { }

        public PmsSettings(LordenixCore core) : base(core, "") { }

        public Enums.ActualExpenditureMethod ActualExpenditureMethod { get; set; }

        public bool PmsEmailNotificationsEnabled { get; set; }
    }
}
