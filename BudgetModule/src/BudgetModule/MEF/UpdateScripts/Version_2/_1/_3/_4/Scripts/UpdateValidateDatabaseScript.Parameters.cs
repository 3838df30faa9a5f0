using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    /// <summary>
    ///     Update script to update / or create _as_DORDERA_ValidateDatabase stored prodecure
    /// </summary>
    public partial class UpdateValidateDatabaseScript : IUpdateScripts
    {
        #region Properties


        /// <summary>
        ///     Query Parameters
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        #endregion Properties
    }
}
