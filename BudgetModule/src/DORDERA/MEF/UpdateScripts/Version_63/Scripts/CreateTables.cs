/*
 * Returns T-SQL that drops, where present, and recreates the three NT submission import tables for
 * the raw, mapped and processed rows. Each table is dropped before it is created, so every run of
 * this script leaves all three empty.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using Lordenix.Helpers.Update.Interfaces;
using Lordenix.Helpers.Update;
using BudgetModule.BLL;

namespace DORDERA.MEF.UpdateScripts.Version_63.Scripts
{
    public class CreateTables : IUpdateScripts, BudgetModule.MEF.UpdateScripts.IBatchScript
    {
        /// <summary>
        /// Runs second, after the importer procedure and before the budget procedure it calls.
        /// </summary>
        public int UpdateScriptRunOrder { get { return 2; } }
        public string UpdateScriptName { get { return "Create tables for the NT submission import"; } }
        public string UpdateScriptQuery
        {

            // The importer reads AccountExtensionID, FinancialYear, LineType and Amount from the
            // mapped table, filtered by BatchId, and takes each row's year offset from the last
            // character of LineType. None of these tables gets a primary key or other constraint,
            // and their ID values come from IDENTITY(1,1), starting at 1.
            get
            {
                // NTSubmissionImport holds the raw rows keyed by segment GUIDs.
                // NTSubmissionImportMapped holds the rows after they are resolved to an
                // AccountExtensionID, and the importer reads from it. In
                // NTSubmissionImportProcessed, Amount is a float, so any fraction is kept
                // there.
                string Query = @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'[_as_DORDERA_NTSubmissionImportMapped]') AND type IN ( N'U' ) ) 
BEGIN
	DROP TABLE _as_DORDERA_NTSubmissionImportMapped
END

GO


CREATE TABLE _as_DORDERA_NTSubmissionImportMapped
    (
        [ID] [bigint] IDENTITY(1,1) NOT NULL,
        AccountExtensionID Integer, 
        FinancialYear int, 
        LineType varchar(100),
        Amount float,
        BatchId Integer
    )
	

GO


IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'[_as_DORDERA_NTSubmissionImport]') AND type IN ( N'U' ) ) 
BEGIN
	DROP TABLE _as_DORDERA_NTSubmissionImport
END


GO

	
CREATE TABLE _as_DORDERA_NTSubmissionImport
    (
        [ID] [bigint] IDENTITY(1,1) NOT NULL,
        DemarcationCode varchar(100), 
        FincialYearID int, 
        LineType varchar(100),
        ProjectGuid varchar(50),
        FunctionGuid varchar(50),
        ItemGuid varchar(50),
        FundGuid varchar(50),
        CostingGuid varchar(50),
        RegionalGuid varchar(50),
        Amount float,
		BatchId int
    )
	

GO


IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'[_as_DORDERA_NTSubmissionImportProcessed]') AND type IN ( N'U' ) ) 
BEGIN
	DROP TABLE _as_DORDERA_NTSubmissionImportProcessed
END


GO


CREATE TABLE _as_DORDERA_NTSubmissionImportProcessed
    (
        [ID] [bigint] IDENTITY(1,1) NOT NULL,
        AccountExtensionID INTEGER, 
        MasterSubAccount VARCHAR(512), 
        MinimalizedMasterSubAccount VARCHAR(512),
        NTMinimalizedAccount VARCHAR(512),
        FinancialYear INTEGER,
		LineType VARCHAR(64),
		RowNumber INTEGER,
		Amount float,
		BatchId INTEGER,
		Valid BIT
    )
";
                return Query;
            }
        }

        /// <summary>
        /// No parameters are given, so the script text is run as it stands.
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }
        /// <summary>
        /// True, since each table's drop and create are separated by GO lines.
        /// </summary>
        public bool IsBatchScript { get { return true; } }
    }
}
