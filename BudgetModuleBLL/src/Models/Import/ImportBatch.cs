/*
 * Tracks one import run: its start, validation and end times, its status, whether validation
 * passed, whether it is closed, the SCOA version and the import type. The stored and original file
 * names carry JsonIgnore, so they are left out when the batch is serialized with Newtonsoft.Json.
 */
#region

using System;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModuleModels.Enums;
using Newtonsoft.Json;

#endregion

namespace BudgetModule.BLL.Models.Import
{
    public class ImportBatch : DataAwareObject
    {
        public ImportBatch(LordenixCore Core) : base(Core) { }
        public ImportBatch() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public DateTimeOffset StartTime { get; set; }

        public DateTimeOffset ValidationDoneTime { get; set; }

        public DateTimeOffset EndTime { get; set; }

        public ImportBatchStatus Status { get; set; }

        public bool PassedValidation { get; set; }

        public bool Closed { get; set; }

        public long ScoaVersion { get; set; }

        public ImportType ImportType { get; set; }

        [JsonIgnore]
        public string FileName { get; set; }

        [JsonIgnore]
        public string OriginalFileName { get; set; }
    }
}
