/*
 * API kinds, with Unknown as zero so that a default value reads as Unknown.
 */
namespace ElriDex.Enums
{
    public enum ApiType
    {
        Unknown = 0,
        Evolution = 1,
        WebApi = 2,
    }
}
