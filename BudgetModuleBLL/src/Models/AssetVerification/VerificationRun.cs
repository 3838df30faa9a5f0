/*
 * Holds a verification run, with its code, name, status and date range, plus five counts over the
 * run's jobs and their asset verifications. Each count property runs a COUNT query the first time
 * it is read and caches the result in a private field, using -1 to mean not yet read. Nothing in
 * this class resets those fields, so a count keeps its first value for the life of the instance.
 * GetValidationErrors combines attribute validation with two database checks: the code must be
 * unique and the dates must not overlap another run's.
 */
using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models.AssetVerification
{
    public class VerificationRun : DataAwareObject, IValidatable
    {
        public VerificationRun() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public VerificationRun(LordenixCore core) : base(core) { }
        
        public string Code { get; set; }
        public string Name { get; set; }
        public Enums.Enums.VerificationRunStatus Status { get; set; }
        public long CreatedByUserId { get; set; }
        public string CreatedByUserName { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? CompletedDate { get; set; }

        /// <summary>
        /// A real count is never negative, so -1 guarantees the first read of CompletedJobs queries
        /// the database.
        /// </summary>
        [JsonIgnore]
        private int completedJobs = -1;
        [IgnoreProperty]
        public int CompletedJobs
        {
            get
            {
                if (completedJobs == -1)
                {
                    // Counts this run's jobs whose Status column holds the literal value 3. The
                    // number is written into the SQL text, so it must be kept in step with the job
                    // status enum by hand.
                    completedJobs = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>($"SELECT count(*) FROM {new VerificationJob().TableName} WHERE VerificationRunId = {ID} AND Status = 3");
                }
                return completedJobs;
            }
        }

        [JsonIgnore]
        private int totalJobs = -1;
        [IgnoreProperty]
        public int TotalJobs
        {
            get
            {
                if (totalJobs == -1)
                {
                    totalJobs = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>($"SELECT count(*) FROM {new VerificationJob().TableName} WHERE VerificationRunId = {ID}");
                }
                return totalJobs;
            }
        }

        [JsonIgnore]
        private int registeredAssets = -1;
        [IgnoreProperty]
        public int RegisteredAssets
        {
            get
            {
                if (registeredAssets == -1)
                {
                    // Counts asset verification rows through a subquery that selects this run's
                    // job ids. For example, two jobs with 4 and 6 rows give 10.
                    registeredAssets = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>($"SELECT count(*) FROM {new AssetVerification().TableName} WHERE JobId IN(SELECT ID FROM {new VerificationJob().TableName} WHERE VerificationRunId = {ID})");
                }
                return registeredAssets;
            }
        }

        [JsonIgnore]
        private int scannedAssets = -1;
        [IgnoreProperty]
        public int ScannedAssets
        {
            get
            {
                if (scannedAssets == -1)
                {
                    // Counts the same rows as RegisteredAssets, restricted to IsScanned = 1.
                    // Because each count is cached when first read, the two can reflect different
                    // moments.
                    scannedAssets = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>($"SELECT count(*) FROM {new AssetVerification().TableName} WHERE JobId IN(SELECT ID FROM {new VerificationJob().TableName} WHERE VerificationRunId = {ID}) AND IsScanned = 1");
                }
                return scannedAssets;
            }
        }

        [JsonIgnore]
        private int matchedAssets = -1;
        [IgnoreProperty]
        public int MatchedAssets
        {
            get
            {
                if (matchedAssets == -1)
                {
                    // Walks run to jobs to asset verifications to action links, and counts
                    // completed links with the literal AssetActionType 3. It counts link rows, so
                    // one asset verification with two such links adds 2.
                    matchedAssets = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>($@"SELECT COUNT(*) FROM {new AssetActionLink().TableName} WHERE Completed = 1 AND AssetActionType = 3
					AND AssetVerificationId IN( SELECT ID FROM {new AssetVerification().TableName}
					WHERE JobId IN( SELECT ID FROM {new VerificationJob().TableName} WHERE VerificationRunId = {ID} ) )");
                }
                return matchedAssets;
            }
        }

        /// <summary>
        /// Validates all properties by attribute into an ErrorCollection, then appends an error for
        /// a duplicate code and an error for overlapping dates. Failures are returned in the
        /// collection rather than thrown, and an empty collection means the run passed.
        /// </summary>
        public ErrorCollection GetValidationErrors()
        {
            var context = new ValidationContext(this);
            var results = new List<ValidationResult>();

            Validator.TryValidateObject(this, context, results, validateAllProperties: true);
            var errors = new ErrorCollection(results);

            // Excludes the run's own ID so that re-validating a stored run does not count its own
            // code as a duplicate.
            var query = $"SELECT COUNT(ID) FROM {tableName} WHERE Code = @code AND ID <> @id";
            if (LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, dynamic> { { "code", Code }, { "id", ID } }) > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $"A verification run with this code already exists.");

            // Two runs overlap when each one starts before the other is due.
            var dateOverlapQuery = $@"SELECT COUNT(ID) FROM {tableName}
				WHERE ID <> @ID AND
				( @StartDate < DueDate AND @DueDate > StartDate )";

            // Example: an existing run from day 1 to day 10 and this run from day 10 to day 20. 10
            // < 10 is false, so runs that only touch at a boundary pass. A start on day 9 would
            // fail. The query does not filter by status.
            var filter = new Dictionary<string, dynamic>
            {
                {"@StartDate",StartDate },
                {"@DueDate",DueDate },
                {"@ID",ID }
            };

            if (ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(dateOverlapQuery,filter) > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $"There is an overlap with the dates of another verification run. Ensure that the previous verification run is closed");
            
            return errors;
        }

    }
}
