using System.IO;

namespace ReportContracts.Models
{
    /// <summary>
    /// Holds a generated report stream with the file name to use for it.
    /// </summary>
    public class ReportGenerationResult
    {
        /// <summary>
        /// Gets or sets the generated report object.
        /// </summary>
        public Stream DataStream { get; set; }
        /// <summary>
        /// The file name to give the generated output.
        /// </summary>
        public string FileName { get; set; }
    }
}
