/*
 * Deletes license sessions for one fixed product code from _as_DORDERA_LicenseWebSession and drops
 * five of its columns, with every statement qualified by LordenixCore.Database's name.
 * CreateUpdateScript builds the whole T-SQL text afresh each time UpdateScriptQuery is read.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Data.Databases;
using Lordenix.Helpers.Update.Interfaces;
using static TorviVan.WebApiCore;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateLicenseWebSessionTable : IUpdateScripts, ICustomDatabaseScript
    {
        public int UpdateScriptRunOrder
        {
            get { return 2; }
        }

        public string UpdateScriptName
        {
            get { return "Delete old DORDERA licenses and drop obsolete colums"; }
        }

        public string UpdateScriptQuery
        {
            get { return CreateUpdateScript(); }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }

        /// <summary>
        /// Through ICustomDatabaseScript, this script runs against LordenixCore.Database and not
        /// the module's default database.
        /// </summary>
        public IDatabaseObject CustomDatabase
        {
            get { return LordenixCore.Database; }
        }

        /// <summary>
        /// Creates the update script.
        /// </summary>
        private string CreateUpdateScript()
        {
            var query = new System.Text.StringBuilder();
            // The name is read once and fills {0} in every statement, so the delete and all the
            // column drops target the same database.
            var databaseName = LordenixCore.Database.DatabaseName;

            /*
             * 
             * Delete old DORDERA licenses
             * 
             */
            query.AppendFormat(@"DELETE FROM [{0}].dbo.[_as_DORDERA_LicenseWebSession]
				WHERE ProductCode = 'aad10f8c-f165-40b1-aa2f-a602e35cc84f'

", databaseName);

            /*
             * 
             * Drop obsolete columns
             * 
             */
            var columns = new[] {"CustomerName", "RegistrationName", "ProductVersion", "LocationIP", "InternalIP"};
            // Each column gets its own INFORMATION_SCHEMA.COLUMNS check, with the name filling {1}
            // both in the check and in DROP COLUMN, so a column that is already dropped is
            // skipped. For example, InternalIP yields a block that drops InternalIP only if it
            // still exists. Any literal brace added to this template would need doubling for
            // AppendFormat.
            foreach (var column in columns)
            {
                query.AppendFormat(@"IF EXISTS(SELECT *
			FROM   INFORMATION_SCHEMA.COLUMNS
			WHERE  TABLE_NAME = '_as_DORDERA_LicenseWebSession'
					AND COLUMN_NAME = '{1}')
BEGIN
	ALTER TABLE [{0}].dbo.[_as_DORDERA_LicenseWebSession]
	DROP COLUMN {1}
END

", databaseName, column);
            }

            return query.ToString();
        }
    }
}
