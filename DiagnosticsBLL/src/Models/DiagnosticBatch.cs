/*
 * Persisted group of diagnostics that run together, with its own report recipients and
 * notification rule. Schedule stores an interval in ticks, and zero means unscheduled; the two
 * derived properties are not stored.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Diagnostics.BLL.Enums;
using System;

namespace Diagnostics.BLL.Models
{
    public class DiagnosticBatch : DataAwareObject
    {
        public DiagnosticBatch() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public DiagnosticBatch(Lordenix.LordenixCore lordenixCore) : base(lordenixCore) { }

        [SizeConstraint(256)]
        public string Name { get; set; }
        [SizeConstraint(256)]
        public string EmailAddresses { get; set; }

        public DateTime NextRunDate { get; set; }

        /// <summary>
        /// For example, 36000000000 ticks is one hour, so each finished run sets NextRunDate one
        /// hour ahead.
        /// </summary>
        public long Schedule { get; set; }

        [IgnoreProperty]
        public TimeSpan ScheduleTimeSpan { get { return TimeSpan.FromTicks(Schedule); } }

        [IgnoreProperty]
        public bool IsScheduled { get { return Schedule != 0; } }

        public NotificationType NotificationType { get; set; }
    }
}
