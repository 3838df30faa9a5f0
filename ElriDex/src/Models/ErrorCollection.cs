/*
 * Collects error messages with severities. HasErrors is true only when at least one entry is ERROR
 * or FATAL, including alias values such as Validation, so warnings and info alone pass.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ElriDex.Enums;

namespace ElriDex.Models
{
    public class ErrorCollection
    {
        public List<ErrorMessage> Errors { get; set; } = new List<ErrorMessage>();

        public ErrorCollection()
        {
        }

        public ErrorCollection(IEnumerable<ValidationResult> validationResults)
        {
            foreach (var validationResult in validationResults)
            {
                // Each validation result becomes an ERROR entry that carries its message.
                this.Add(Severity.ERROR, validationResult.ErrorMessage);
            }
        }

        public void Add(ErrorMessage errorMessage)
        {
            this.Errors.Add(errorMessage);
        }

        public void Add(Severity severity, string message)
        {
            this.Add(new ErrorMessage
            {
                Severity = severity,
                Message = message
            });
        }

        public void AddLineNumber(int lineNumber)
        {
            Errors.ForEach(e => e.Message = $"Line {lineNumber}: " + e.Message);
        }

        public void Merge(ErrorCollection errorCollection)
        {
            // Entries are shared by reference, so a later AddLineNumber on either collection
            // changes both.
            this.Errors.AddRange(errorCollection.Errors);
        }

        public bool HasErrors()
        {
            return Errors.Any(e => e.Severity == Severity.ERROR || e.Severity == Severity.FATAL);
        }
    }
}
