/*
 * Supplies an update script with run order 8. It back-fills null creation and last-update dates in
 * _as_DORDERA_AccountsAllVersions with the server's current time.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._09.Scripts
{
    [ExcludeFromCodeCoverage]
    public class SetDatesOnAccountsAllVersions : IUpdateScripts
    {
        #region Implementation of IUpdateScripts

        public int UpdateScriptRunOrder
        {
            get
            {
                return 8;
            }
        }

        public string UpdateScriptName
        {
            get
            {
                return "Updates accounts all versions table to not have null dates";

            }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // COALESCE keeps an existing date and uses GETDATE() only where the column is
                // NULL. Every row is updated because there is no WHERE clause, but non-null values
                // are written back unchanged, so a second run alters nothing.
                string query = @"UPDATE A
				SET A.CreationDate = COALESCE(A.CreationDate,Getdate())
				,A.LastUpdateDate = COALESCE(A.LastUpdateDate,Getdate())
			FROM _as_DORDERA_AccountsAllVersions A";

                return query;
            }
        }

        public Dictionary<string, object> Parameters
        {
            // The query has no parameters, so an empty dictionary is returned.
            get { return new Dictionary<string, object>(); }
        }

        #endregion
    }
}
