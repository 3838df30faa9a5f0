/*
 * Reads version information from the _etblsystem table of the attached database, after first
 * checking in INFORMATION_SCHEMA.TABLES that the table exists. GetCurrentVersion splits the
 * Ver_App value on dots and returns the part chosen by EvolutionVersion, whose member order gives
 * the index.
 */
using Lordenix;
using System;

namespace BudgetModule.BLL.Helpers
{
    public class CoreHelper
    {
        public enum EvolutionVersion
        {
            Major,
            Minor,
            Build,
            Revision
        }

        private readonly LordenixCore Core;

        public CoreHelper(LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Returns -1 when the table is missing or the value has too few parts. For "1.2.3", Build
        /// (index 2) gives 3, and Revision (index 3) gives -1. A non-numeric part makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public int GetCurrentVersion(EvolutionVersion version)
        {
            if (Core.Database.RunScalar<int>(@"SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES 
		   WHERE TABLE_NAME = N'_etblsystem'") == 0)
            {
                return -1;
            }

            var versionPartIndex = (int)version;
            string[] sysVersion = Core.Database.RunScalar<string>("SELECT cValue FROM _etblsystem WHERE cIdentity = 'Ver_App'").Split('.');
            if (sysVersion.Length < versionPartIndex + 1)
            {
                return -1;
            }
            return Convert.ToInt32(sysVersion[versionPartIndex]);
        }

        /// <summary>
        /// Returns true if the attached database is a from evolution instance
        /// </summary>
        /// <returns></returns>
        public bool IsEvolutionDatabase()
        {
            return Core.Database.RunScalar<int>(@"SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES 
		   WHERE TABLE_NAME = N'_etblsystem'") > 0;
        }
    }
}
