using Lordenix.Helpers.Update.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._2._1._3.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class UpdateValidateDatabase : IUpdateScripts, IBatchScript
    {
        /// <summary>
        /// Marks the script to be executed as a batch.
        /// </summary>
        public bool IsBatchScript => true;

        /// <summary>
        /// Runs first among this version's update scripts; lower numbers run earlier.
        /// </summary>
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Update the stored procedure _as_DORDERA_ValidateDatabase6_2";
    }
}
