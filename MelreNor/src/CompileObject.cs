/*
 * Holds the processed source text and any auto-run target found in it.
 */
namespace MelreNor
{
    struct CompileObject
    {
        public string source;
        public bool   AutoRun;
        public string AutoRunType;
        public string AutoRunMember;
    }
}
