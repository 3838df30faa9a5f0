using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lordenix.Helpers.Update.Interfaces;

namespace Lordenix.Helpers.Update.Abstracts {
    /// <summary>
    ///     This class represents an update version. Override this class with a higher
    ///     version number to create new update versions. A new version may override the ApplicationVersion and DatabaseVersion properties, to adjust them to the new version(s)
    /// </summary>
    [ExcludeFromCodeCoverage]
    public abstract class UpdateVersion : IUpdateVersion {
        #region public properties

        /// <summary>
        /// Null means there are no scripts and the version does nothing.
        /// </summary>
        public virtual IList<IUpdateScripts> UpdateScripts { get; set; }

        /// <summary>
        ///     The application version for this specific update
        /// </summary>
        public virtual string ApplicationVersion => "1.01.01";

        /// <summary>
        ///     The database version for this specific update.
        ///     This DatabaseVersion-value should be higher than all the other versions.
        ///     So for a new upgrade class, override this property with +1
        /// </summary>
        public virtual int DatabaseVersion => 0;

        #endregion public properties

        #region public methods

        /// <summary>
        ///     Overridable method which runs the upgrade scripts.
        /// </summary>
        public virtual void RunUpdateScripts() {
            if (UpdateScripts == null || !CanRunUpdateScripts())
            {
                return;
            }

            // Scripts run in ascending UpdateScriptRunOrder; OrderBy is stable, so scripts with
            // equal values keep their list order.
            var orderedScripts = UpdateScripts.OrderBy(s => s.UpdateScriptRunOrder);
            foreach (var updateScript in orderedScripts)
            {
                try
                {
                    if(updateScript.Parameters == null)
                    {
                        ModelCoreProviderHelper.CoreFetcher().Database.Run(updateScript.UpdateScriptQuery);
                    }
                    else
                    {
                        ModelCoreProviderHelper.CoreFetcher().Database.Run(updateScript.UpdateScriptQuery, updateScript.Parameters);
                    }
                }
                catch (Exception e)
                {
                    ModelCoreProviderHelper.CoreFetcher().LogManager.Write($"Error occured while executing the following script: {updateScript.UpdateScriptName}.", "Upgrade error");
                    ModelCoreProviderHelper.CoreFetcher().LogManager.Write(e, "Upgrade error");
                    // Rethrows after logging so UpdateManager stops and does not save the new
                    // version.
                    throw;
                }
            }
        }

        /// <summary>
        ///     Overridable method which checks if the update scripts should be runned.
        /// </summary>
        public virtual bool CanRunUpdateScripts() {
            return true;
        }

        #endregion public methods
    }
}
