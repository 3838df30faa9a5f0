/*
 * Carries import validation outcomes: ImportValidation pairs a line number with an error message,
 * and ImportValidationResult marks success by default.
 */
#region


#endregion

namespace BudgetModule.BLL.Models.Import
{
    public class ImportValidation
    {
        public ImportValidation(int lineNumber, string message)
        {
            LineNumber = lineNumber;
            ErrorMessage = message;
        }

        public ImportValidation() { }

        public int LineNumber { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class ImportValidationResult
    {
        public ImportValidationResult()
        {
            Success = true;
        }

        /// <summary>
        /// Passing a validation always marks failure and stores it in Data; the parameterless
        /// constructor leaves Data null.
        /// </summary>
        public ImportValidationResult(ImportValidation validation)
        {
            Success = false;
            Data = validation;
        }

        public ImportValidation Data { get; set; }
        public bool Success { get; set; }
    }
}
