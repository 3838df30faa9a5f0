/*
 * Declares an empty class that holds no data and has only a parameterless constructor.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Net.Email
{
    [ExcludeFromCodeCoverage]
    public class AdressDictionary
    {
        public AdressDictionary()
        {
        }
    }
}
