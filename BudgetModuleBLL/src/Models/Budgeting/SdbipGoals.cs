/*
 * Holds one year's figures for an SDBIP record, keyed by SdbipId and YearId, with the year's
 * description and start date read from the period-year table on demand.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class SdbipGoals : DataAwareObject
    {
        private Settings settings;
        private DataRow year;
        private decimal actual;

        public SdbipGoals() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public SdbipGoals(Lordenix.LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Required, and Immutable blocks moving a saved goal to another SDBIP.
        /// </summary>
        [Immutable(ErrorMessage = "Cannot change the SDBIP id of the SDBIP Goals"), Required]
        public long SdbipId { get; set; }
        /// <summary>
        /// Matches idYear in _etblPeriodYear and is the value Sdbip sums by and range-checks
        /// against its period years.
        /// </summary>
        public int YearId { get; set; }
        [IgnoreProperty, JsonIgnore]
        public DataRow Year
        {
            get
            {
                // A found row is cached for later reads; when YearId matches no row the field
                // stays null, so each read queries again.
                if (year != null) return year;
                var dt = LinkedLordenixCore.Database.FillTable("SELECT cYearDescription, dYearStartDate FROM _etblPeriodYear WHERE idYear = @yearId", new System.Collections.Generic.Dictionary<string, object> { { "@yearId", YearId } });
                year = dt.Rows.Count > 0 ? dt.Rows[0] : null;
                return year;

            }
        }
        /// <summary>
        /// Fall back to an empty string and DateTime.MinValue when the year row is missing.
        /// </summary>
        public string YearDescription => Year?.FieldOrDefault<string>("cYearDescription") ?? string.Empty;
        public DateTime YearStartDate => Year?.FieldOrDefault<DateTime>("dYearStartDate") ?? DateTime.MinValue;
        public decimal Actual
        {
            get
            {
                if (settings == null) settings = new Settings(LinkedLordenixCore);
                return actual;
            }
            set => actual = value;
        }
        public decimal Target { get; set; }
        public decimal EstimatedCost { get; set; }
        public decimal ActualCost { get; set; }
        public decimal Demand { get; set; }
        public decimal Backlog { get; set; }
        public decimal Baseline { get; set; }
    }
}
