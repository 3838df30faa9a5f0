/*
 * Gathers the numeric codes used across budgeting, performance and asset-verification logic for
 * statuses, categories, rules and options, nested in one class so callers write Enums.Name.Member.
 * Each member carries an explicit number. Most sets start at 1, so default(T), which is 0, matches
 * no named member in them; the few sets that start at 0 make their first member the default.
 */
namespace BudgetModule.BLL.Enums
{
    public class Enums
    {
        public enum CalcMethod
        {
            LessIsGood = 1,
            MoreIsGood = 2
        }
        public enum KpiValueType
        {
            Number = 1,
            Percentage = 2,
            Date = 3,
            Text = 4
        }
        /// <summary>
        /// These numbers do not line up with BatchType for the same kind of work: Actuals is 4 here
        /// but Actual is 1 there, so casting a number from one type to the other gives a different
        /// member.
        /// </summary>
        public enum WorkflowCategories
        {
            Accounts = 1,
            Budgets = 2,
            Virements = 3,
            Actuals = 4,
            KpiOwnRatings = 5,
            KpiPanelRatings = 6,
            CompetencyRatings = 7,
            CompetencyOwnRatings = 8
        }

        /// <summary>
        /// SegmentConstants.GetDefaultsForSegment casts Cost to long and compares it with the
        /// segment number it receives, so only 5 yields defaults; Project is 0 and is therefore the
        /// default value of this type.
        /// </summary>
        public enum SegmentNumber
        {
            Project = 0,
            Item = 1,
            Fund = 2,
            Function = 3,
            Regional = 4,
            Cost = 5,
            MSC = 6
        }

        public enum PeriodType
        {
            Quarter = 1,
            HalfYear = 2,
            FullYear = 3
        }

        public enum BatchType
        {
            Actual = 1,
            CompetencyRating = 2,
            KpiOwnRating = 3,
            KpiPanelRating = 4,
            CompetencyOwnRating = 5
        }

        public enum ActualsStatus
        {
            ActualsNeeded = 1,
            ActualsCompleted = 2,
            PanelRatingNeeded = 3,
            PanelRatingCompleted = 4,
            OwnRatingNeeded = 5,
            OwnRatingCompleted = 6,
            PoENeeded = 7,
            PoECompleted = 8
        }

        public enum AccountStatus
        {
            New = 1,
            Saved = 2,
            InUse = 3,
            Created = 4,
            ReOpened = 5
        }

        public enum BudgetTypeStatus
        {
            Okay = 1,
            Warning = 2,
            Error = 3,
            NoBudgetFound = 4,
            Approved = 5
        }

        public enum AchievedMethod
        {
            Manual = 1,
            OnlyActual = 2,
            OnlyCost = 3,
            Both = 4
        }

        public enum BatchStatus
        {
            New = 1,
            Blocked = 2,
            Finished = 3
        }

        public enum ValidationRule
        {
            CapitalProjectsCanOnlyHaveItemAssetsPayablesAccrualsAndRetentions = 1,
            OperationProjectsCannotHaveItemNonCurrentAssetsAndCurrentLiability = 2,
            CostOfFreeAndRevCostOfFreeAndPropRebCanOnlyHaveItemRevenue = 3,
            DefProjectMayOnlyHaveItemsLiabilitiesGainsLossesRevenue = 4,
            RemunerationOfCouncillorsNotAgainstMayorAndCouncil = 5,
            BulkPurchaseElectricityNotAgainstElectricity = 6,
            BulkPurchaseWaterNotAgainstWater = 7,
            InventoryConsumedWaterNotAgainstWater = 8,
            DefaultCostingAndDefaultExpenditureNotValid = 9,
            DefaultCostingAndDefaultRevenueNotValid = 10,
            DefaultRegionalNotValid = 11,
            ItemExpenditureNotTransactionNonFunding = 12,
            ProjectCapitalFundingCapital = 13,
            ProjectOperationalFundingOperational = 14
        }

        /// <summary>
        /// SegmentConstants matches these three values when building costing defaults, and any
        /// version missing from its switch gets an empty set, so a new member here also needs a
        /// matching case there.
        /// </summary>
        public enum ScoaVersionInternal
        {
            SCOA_V6_1 = 1,
            SCOA_V6_2 = 2,
            SCOA_V6_3 = 3,
        }

        /// <summary>
        /// Zero-based, so an unset value of this type reads as Core.
        /// </summary>
        public enum CoreNonCoreMappingType
        {
            Core = 0,
            NonCore = 1,
            Both = 2
        }

        public enum DatabaseTypes
        {
            Evolution = 1,
            StandAlone = 2
        }

        public enum ApplicationType
        {
            DORDERA = 1,
            PMS = 2
        }

        /// <summary>
        /// None is 0, so an unset value reads as None.
        /// </summary>
        public enum ApplicationBlock
        {
            None = 0,
            SageOnly = 1,
            AllBudgeting = 2,
        }

        public enum VirementStatus
        {
            New = 1,
            HeaderSaved = 2,
            FiltersSaved = 3
        }

        public enum DelegationActionType
        {
            Add = 1,
            Activate = 2,
            Deactivate = 3,
            Remove = 4,
            ChangeAssignType = 5
        }

        public enum DelegationAssignType
        {
            All = 1,
            KpiRating = 2,
            KpiActual = 3,
            CompetencyRating = 4
        }

        /// <summary>
        /// Zero-based, so an unset value reads as Monthly.
        /// </summary>
        public enum VirementBudgetValidationStyle
        {
            Monthly = 0,
            Yearly = 1
        }

        /// <summary>
        /// Zero-based, so an unset value reads as AllPositive.
        /// </summary>
        public enum BudgetPushStyle
        {
            AllPositive = 0,
            AccordingToBudgetExtract = 1
        }

        public enum ActualExpenditureMethod
        {
            EvolutionRetrieved = 1,
            UserEntered = 2,
        }

        /// <summary>
        /// ExcludeNeither is 0 and is therefore the default of this type.
        /// </summary>
        public enum ExcludeCore
        {
            ExcludeNeither = 0,
            ExcludeCore = 1,
            ExcludeNonCore = 2,
        }

        public enum PmsPeriodStatus
        {
            Scheduled = 1,
            Due = 2,
            Overdue = 3,
            Closed = 4
        }

        /// <summary>
        /// The numbers differ from VerificationJobStatus: Overdue is 6 here but 5 there, and 4
        /// means FullyCompleted for a run but Closed for a job, so run and job statuses cannot be
        /// compared by their numbers.
        /// </summary>
        public enum VerificationRunStatus
        {
            NotStarted = 1,
            InProgress = 2,
            ScanCompleted = 3,
            FullyCompleted = 4,
            ManuallyCompleted = 5,
            Overdue = 6
        }

        public enum VerificationJobStatus
        {
            NotStarted = 1,
            InProgress = 2,
            Completed = 3,
            Closed = 4,
            Overdue = 5
        }

        public enum OnMatchAssetLocation
        {
            OverwriteLocation = 1,
            KeepLocation = 2
        }

        public enum HandleMissingAsset
        {
            OnWriteOffList = 1,
            SearchAsset = 2
        }

        public enum OnAddAsset
        {
            MakeIncident = 1,
            CreateAsset = 2
        }

        public enum AssetVerificationActionType
        {
            LocationChanged = 1,
            StateChanged = 2,
            Match = 3,
            WriteOff = 4,
            NewAsset = 5,
            BarcodeChanged = 6
        }
    }
}
