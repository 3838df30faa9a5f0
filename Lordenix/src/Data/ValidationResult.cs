/*
 * Collects error and warning messages for one check and reports whether it passed. Valid is worked
 * out from the two lists on each read, unless a value has been assigned to it; once assigned, that
 * value is returned from then on.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lordenix.Data
{
    public class ValidationResult
    {
        private readonly bool allowWarnings;
        private bool? overrideValidValue;
        public ValidationResult(bool allowWarnings)
        {
            this.allowWarnings = allowWarnings;
            overrideValidValue = null;
            Errors = new List<string>();
            Warnings = new List<string>();
        }

        public bool Valid
        {
            get
            {
                if (overrideValidValue != null)
                {
                    return overrideValidValue.Value;
                }

                var isValid = true;
                // Warnings fail the result only when the constructor got allowWarnings = false;
                // any error fails it either way.
                if (!allowWarnings && Warnings.Any())
                {
                    isValid = false;
                }

                if (Errors.Count > 0)
                {
                    isValid = false;
                }

                return isValid;
            }
            set => overrideValidValue = value;
        }
        public List<string> Errors { get; set; }
        public List<string> Warnings { get; set; }
    }
}
