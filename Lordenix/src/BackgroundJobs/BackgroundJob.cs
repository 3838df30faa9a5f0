/*
 * A data-aware record for one scheduled background job: a code of up to 8 characters, a
 * description, a cron expression of up to 32 characters, and an enabled flag.
 */
using System.ComponentModel.DataAnnotations;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace Lordenix.BackgroundJobs
{
    public class BackgroundJob : Lordenix.DataAwareObject.DataAwareObject
    {
        public BackgroundJob(LordenixCore core) : base(core) {}

        /// <summary>
        /// BackgroundJobService.GetByCodeAsync calls this constructor, which gets the core from
        /// ModelCoreProviderHelper.CoreFetcher.
        /// </summary>
        public BackgroundJob() : this(ModelCoreProviderHelper.CoreFetcher()) {}

        [Required]
        [MaxLength(8)]
        public string Code { get; set; }

        [Required]
        [MaxLength(512)]
        public string Description { get; set; }

        [Required]
        [MaxLength(32)]
        public string CronExpression { get; set; }

        public bool IsEnabled { get; set; }
    }
}
