/*
 * Defines one batch update step whose query drops the validation stored procedure when it exists
 * and then recreates it from generated SQL.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._2._1._3.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class UpdateValidateDatabase : IUpdateScripts, IBatchScript
    {
        public bool IsBatchScript => true;

        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Update the stored procedure _as_DORDERA_ValidateDatabase6_2";

        /// <summary>
        /// GO splits the drop and create into separate batches, because SQL Server requires CREATE
        /// PROCEDURE to begin its own batch; the getter rebuilds the text on every read.
        /// </summary>
        public string UpdateScriptQuery => "IF OBJECT_ID(N'[dbo].[_as_DORDERA_ValidateDatabase6_2]') IS NOT NULL DROP PROCEDURE [dbo].[_as_DORDERA_ValidateDatabase6_2]" + System.Environment.NewLine + "GO" + System.Environment.NewLine
            + new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
