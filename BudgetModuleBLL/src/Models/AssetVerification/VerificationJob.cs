/*
 * Holds one verification job: its location id, parent run id, status, users and dates. It also
 * carries members marked IgnoreProperty: the user names, the location object and the job's asset
 * verifications. The two load methods fill the location and the asset verifications from this
 * job's stored ids. Call them explicitly, because the properties stay null until then.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Enums;
using EvolutionLibrary.Contracts.Models.FixedAsset;
using EvolutionLibrary.Helpers;
using System;
using System.Collections.Generic;

namespace BudgetModule.BLL.Models.AssetVerification
{
    public class VerificationJob : DataAwareObject
    {
        public VerificationJob() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public VerificationJob(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string LocationId { get; set; }
        public string VerificationRunId { get; set; }
        public bool ShowAssetList { get; set; }
        public Enums.Enums.VerificationJobStatus Status { get; set; }
        public long CreatedByUserId { get; set; }
        [IgnoreProperty]
        public string CreatedByUserName { get; set; }
        public long AssignedToUserId { get; set; }
        [IgnoreProperty]
        public string AssignedToUserName { get; set; }
        public DateTime? AssignedDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime PlannedDate { get; set; }
        public DateTime? CompletedDate { get; set; }
        public long CompletedByUserId { get; set; }
        [IgnoreProperty]
        public string CompletedByUserName { get; set; }
        public long AssignedByUserId { get; set; }
        [IgnoreProperty]
        public string AssignedByUserName { get; set; }

        [IgnoreProperty]
        public EvolutionFixedAssetLocation Location { get; set; }
        [IgnoreProperty]
        public IEnumerable<AssetVerification> AssetVerifications { get; set; }

        /// <summary>
        /// Parses LocationId as an Int32 and fetches the fixed asset location through the factory's
        /// location service. Int32.Parse throws for a null or non-numeric LocationId, so that id
        /// must hold an integer before this is called.
        /// </summary>
        public void LoadLocation()
        {
            Location = EvolutionFactoryHelper.GetFactory().GetFixedAssetLocationService().Get(Int32.Parse(LocationId));
        }

        /// <summary>
        /// Fetches every AssetVerification whose JobId equals this job's ID. It then loads each
        /// verification's asset location, and loads the asset itself only when AssetId is above 0.
        /// A verification with AssetId 0 therefore ends up with a location but no asset.
        /// </summary>
        public void LoadAssetVerifications()
        {
            var filter = new Dictionary<string, dynamic>{
                {"JobId",ID }
            };
            AssetVerifications = new AssetVerification().GetList<AssetVerification>(filter);
            foreach (var verification in AssetVerifications)
            {
                if (verification.AssetId > 0)
                {
                    verification.LoadAsset();
                }
                verification.LoadAssetLocation();
            }
        }

    }
}
