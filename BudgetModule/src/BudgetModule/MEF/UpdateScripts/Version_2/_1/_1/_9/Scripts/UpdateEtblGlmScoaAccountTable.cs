/*
 * Adds an imSCOAVerID column to _etblGLmSCOAAccounts when it is missing. Rows whose
 * NextSubAccountNumber is 1, 2 or 3 get that same value, and other rows stay NULL.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._9.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateEtblGlmScoaAccountTable : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => $"Update the table structure of the _etblGLmSCOAAcounts table";

        /// <summary>
        /// The updates run through EXEC because a batch that names a column added in the same batch
        /// fails to compile. The COL_LENGTH check means a repeat run leaves existing data alone.
        /// </summary>
        public string UpdateScriptQuery => @"IF COL_LENGTH('_etblGLmSCOAAccounts', 'imSCOAVerID') IS NULL
BEGIN
    Alter table _etblGLmSCOAAccounts add imSCOAVerID int

          EXEC ('update _etblGLmSCOAAccounts set imSCOAVerID = 1 where NextSubAccountNumber =1;
          update _etblGLmSCOAAccounts set imSCOAVerID = 2 where NextSubAccountNumber =2;
          update _etblGLmSCOAAccounts set imSCOAVerID = 3 where NextSubAccountNumber =3;')
END";

        public Dictionary<string, object> Parameters => new Dictionary<string, object> { };
    }
}
