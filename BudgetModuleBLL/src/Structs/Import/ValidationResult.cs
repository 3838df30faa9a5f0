/*
 * Holds whether validation succeeded, whether a result file should be generated, and the
 * ImportValidation entries.
 */
using System.Collections.Generic;
using BudgetModule.BLL.Models.Import;

namespace BudgetModule.BLL.Structs.Import
{
    public struct ValidationResult
    {
        public bool Success { get; set; }
        public bool GenerateFile { get; set; }
        public IEnumerable<ImportValidation> Results { get; set; }
    }
}
