/*
 * Holds a caption and a text as two plain strings, with no behaviour.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Windows.Formats
{
    [ExcludeFromCodeCoverage]
    public class LoadingBarFormat
    {
        public string Caption { get; set; }
        public string Text { get; set; }
    }
}
