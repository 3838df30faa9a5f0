using System.IO;
using System.Text;

namespace ReportModule.BLL.Helpers
{
    /// <summary>
    /// Small helpers shared by the report services and controllers.
    /// </summary>
    public class ReportHelper
    {
        public static ReportHelper Instance { get; } = new ReportHelper();

        /// <summary>
        /// Returns the UTF-8 bytes of the text as a stream positioned at its start.
        /// </summary>
        public Stream GenerateStreamFromString(string value)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }
    }
}
