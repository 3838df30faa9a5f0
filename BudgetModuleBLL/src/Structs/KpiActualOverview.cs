/*
 * Gathers what belongs to one KPI in one PMS period: its descriptive text, calculation method and
 * value type, the department, plan and objective models it sits under, the current actual with its
 * statuses, and the own and panel ratings with the batches they were recorded in.
 */
using System.Collections.Generic;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;

namespace BudgetModule.BLL.Structs
{
    public struct KpiActualOverview
    {
        public long KpiId { get; set; }
        public string IdpReferenceNo { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string UnitOfMeasure { get; set; }
        public Enums.Enums.CalcMethod CalcMethod { get; set; }
        public Enums.Enums.KpiValueType ValueType { get; set; }
        /// <summary>
        /// Demand, Baseline, Backlog and AnnualTarget are strings, not numbers, so any arithmetic
        /// on them needs parsing first.
        /// </summary>
        public string Demand { get; set; }
        public string Baseline { get; set; }
        public string Backlog { get; set; }
        public string AnnualTarget { get; set; }
        public string PortfolioOfEvidence { get; set; }
        public string ResponsiblePerson { get; set; }
        public ICollection<Enums.Enums.ActualsStatus> Statuses { get; set; }
        public PmsPeriod PmsPeriod { get; set; }
        public Department Department { get; set; }
        public KpiActual Actual { get; set; }
        public KpiClassification Classification { get; set; }
        public Kpa Kpa { get; set; }
        public Models.Budgeting.Sdbip Sdbip { get; set; }
        public StrategicObjective StrategicObjective { get; set; }

        /// <summary>
        /// OwnRatingGiven and PanelRatingCompleted are separate flags; a float rating of 0 is also
        /// the default, so the rating alone does not show whether one exists.
        /// </summary>
        public float OwnRating { get; set; }
        public float PanelRating { get; set; }
        public bool OwnRatingGiven { get; set; }
        public bool PanelRatingCompleted { get; set; }
        public Idp Idp { get; set; }
        public B2B B2b { get; set; }
        public Area Area { get; set; }
        public KpiRating Rating { get; set; }
        /// <summary>
        /// Three separate batches are kept: one for the actual, one for the own rating and one for
        /// the panel rating.
        /// </summary>
        public Batch ActualBatch { get; set; }
        public Batch OwnRatingBatch { get; set; }
        public Batch PanelRatingBatch { get; set; }
    }
}
