/*
 * Holds a strategic objective with descriptive texts, national outcome fields and a total budget,
 * linked to one KPA by KpaId. The Range attribute requires KpaId to be 1 or more when attribute
 * validation runs. The Kpa property lazily loads and caches that KPA on the linked core, so
 * reading Kpa.Department walks from the objective to its department in two lazy loads.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]
    public class StrategicObjective : DataAwareObject
    {
        [JsonIgnore]
        private Kpa kpa;

        public StrategicObjective() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public StrategicObjective(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string ShortDescription { get; set; }
        public string GeneralDescription { get; set; }
        public string ProvincialSo { get; set; }
        public string LongDescription { get; set; }
        public string Output { get; set; }
        public string NationalOutcomeObject { get; set; }
        public string NationalOutcomeText { get; set; }
        public decimal TotalSoBudget { get; set; }
        [Range(1, long.MaxValue, ErrorMessage = "No KPA was specified for this strategic objective")]
        public long KpaId { get; set; }

        /// <summary>
        /// Reloads whenever the cache is null or its ID differs from KpaId. With KpaId 0 or less it
        /// returns the last assigned object unchanged. That lets a Kpa with ID 0 be attached and
        /// read back, but KpaId then stays 0 and fails the range check.
        /// </summary>
        [IgnoreProperty]
        [JsonIgnore]
        public Kpa Kpa
        {
            get
            {
                if (KpaId > 0)
                {
                    if (kpa != null && kpa.ID == KpaId)
                        return kpa;

                    kpa = new Kpa(LinkedLordenixCore);
                    kpa.Load(KpaId);
                    return kpa;
                }

                return kpa;
            }
            set
            {
                KpaId = value?.ID ?? 0;
                kpa = value;
            }
        }

    }
}
