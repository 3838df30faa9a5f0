/*
 * Describes one identified risk: its code, description and impact, the responsible person, the
 * suggested mitigation, its due date and outcome, a status and cancellation details. The text
 * fields carry SizeConstraint limits of 64 for Code and 512 for the rest, and RiskKpiLink attaches
 * risks to KPIs.
 */
#region

using System;
using Lordenix;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Enums;
using Enums = BudgetModule.BLL.Enums.Enums;

#endregion

namespace BudgetModule.BLL.Models.PMS
{
    public class Risk : DataAwareObject
    {
        public Risk() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }
        public Risk(LordenixCore core) : base(core) { }

        [SizeConstraint(64)]
        public string Code { get; set; }

        [SizeConstraint(512)]
        public string Description { get; set; }

        public DateTimeOffset IdentificationDate { get; set; }

        [SizeConstraint(512)]
        public string ImpactDescription { get; set; }

        public long ResponsiblePersonId { get; set; }

        /// <summary>
        /// MitigationDate is nullable, so a risk can be stored before any mitigation date exists,
        /// while MitigationDueDate always holds a value.
        /// </summary>
        public DateTimeOffset? MitigationDate { get; set; }

        public DateTimeOffset MitigationDueDate { get; set; }

        [SizeConstraint(512)]
        public string SuggestedMitigation { get; set; }

        [SizeConstraint(512)]
        public string Mitigation { get; set; }

        public RiskMitigationStatus Status { get; set; }

        [SizeConstraint(512)]
        public string CancelReason { get; set; }

        public long CreatedById { get; set; }

        public long CancelledById { get; set; }

        public long MitigatorId { get; set; }
    }
}
