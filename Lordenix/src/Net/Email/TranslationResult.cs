using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Net.Email
{
    /// <summary>
    /// Pairs a translated string with the messages gathered while translating it. Messages stays
    /// null unless it is assigned.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TranslationResult
    {
        public TranslationResult()
        {
        }

        public string TranslatedString { get; set; }
        public MessageCollection Messages { get; set; }
    }
}
