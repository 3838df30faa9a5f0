/*
 * Reports an import's success, whether a file exists, the count of successful imports and the
 * batch id.
 */
using Newtonsoft.Json;

namespace BudgetModule.BLL.Structs.Import
{
    public struct ImportResult
    {
        public bool Success { get; set; }
        public bool HasFile { get; set; }

        /// <summary>
        /// Kept out of JSON output, so it is available only in code.
        /// </summary>
        [JsonIgnore]
        public string FileName { get; set; }

        public int SuccessfulImports { get; set; }
        public long BatchId { get; set; }
    }
}
