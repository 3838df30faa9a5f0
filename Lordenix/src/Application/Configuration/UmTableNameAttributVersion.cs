/*
 * Chooses between Version1 and attribute-based table naming, stored as values 1 and 2.
 */
using Lordenix.Application.Configuration;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
namespace Lordenix.Application.Configuration
{
    public enum UmTableNameAttributVersion
    {
        Version1 = 1,
        UseAttributes = 2
    }
}
