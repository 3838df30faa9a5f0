using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.PMS;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._0.Scripts
{
    /// <summary>
    ///     Script that moves the Code values of the KpiHeader table into the new column
    ///     IdpReferenceNo instead of Code and drops the Code column
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateKpiHeaderCodeToIdpRefNo : IUpdateScripts
    {
        #region Helper Properties

        /// <summary>
        ///     Cached name of the kpi header table.
        /// </summary>
        private string _kpiHeaderTableName;

        /// <summary>
        ///     Returns the name of the Dnd kpi header table.
        /// </summary>
        private string KpiHeaderTableName
        {
            get
            {
                // The query property rebuilds its SQL text on every read and uses this name
                // several times. Caching means the KpiHeader model is created only once per script
                // instance.
                if (_kpiHeaderTableName is null)
                {
                    // Taking the name from the KpiHeader model keeps the SQL on the same table the
                    // model maps to. The name is pasted directly into the SQL text, including
                    // inside the EXEC string literal. It must therefore be a plain identifier with
                    // no quotes.
                    _kpiHeaderTableName = new KpiHeader().TableName;
                }
                // Stays null-checked on each read. A null TableName would lead to another
                // KpiHeader being created on the next access.
                return _kpiHeaderTableName;
            }
        }

        #endregion Helper Properties

        #region Properties

        /// <summary>
        ///     Gets the Update script run order
        /// </summary>
        public int UpdateScriptRunOrder => 1;

        /// <summary>
        ///     Gets the name of the update script
        /// </summary>
        public string UpdateScriptName => "Script that updates the new IdpReferenceNo column with the Code values and deletes the Code value";

        /// <summary>
        ///     Gets the update script query
        /// </summary>
        public string UpdateScriptQuery =>
            $@"
-- Ensure new IdpReferenceNo column exists
IF NOT EXISTS (
	SELECT *
	FROM INFORMATION_SCHEMA.COLUMNS
	WHERE TABLE_NAME = '{KpiHeaderTableName}'
	AND COLUMN_NAME = 'IdpReferenceNo'
)
BEGIN
	ALTER TABLE {KpiHeaderTableName}
	ADD IdpReferenceNo varchar(255)
END

-- If code column still exists transfer the values and drop the column
IF EXISTS (
	SELECT *
	FROM INFORMATION_SCHEMA.COLUMNS
	WHERE TABLE_NAME = '{KpiHeaderTableName}'
	AND COLUMN_NAME = 'Code'
)
BEGIN
	EXEC('UPDATE {KpiHeaderTableName} SET IdpReferenceNo = COALESCE(Code, '''')

	ALTER TABLE {KpiHeaderTableName}
	DROP COLUMN Code')
END
";

        /// <summary>
        ///     Query Parameters
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        #endregion Properties
    }
}
