using System.IO;
using System.Text;

namespace ReportContracts.Helpers
{

    /// <summary>
    /// Encode StringWriter with different encoding
    /// </summary>
    public class EncodingStringWriter : StringWriter
    {
        /// <summary>
        /// StringWriter reports UTF-16 by default. Overriding Encoding lets XML writers declare the
        /// encoding given here.
        /// </summary>
        readonly Encoding _encoding;

        /// <summary>
        /// Initiates instance of Encode string writer
        /// </summary>
        /// <param name="encoding"></param>
        public EncodingStringWriter(Encoding encoding)
        {
            _encoding = encoding;
        }

        /// <summary>
        /// Default encoding
        /// </summary>
        public override Encoding Encoding
        {
            // Returns the encoding passed to the constructor, which can be null.
            get { return _encoding; }
        }
    }
}
