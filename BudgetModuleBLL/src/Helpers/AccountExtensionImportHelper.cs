/*
 * Fetches each account extension import row for the current SCOA version, together with the chart
 * data of its seven segments, as one DataTable. The query method loads the municipal settings to
 * learn the current version id and asks the SCOA database helper for that version's table name. It
 * then builds one SQL statement that joins the import table to that table six times and to the
 * custom segment model table once. The statement runs through the core's database, with the
 * version as its only parameter. Apart from the core, the helper keeps no state between calls.
 */
namespace BudgetModule.BLL.Helpers
{
    using System.Data;
    using Lordenix;
    using BudgetModule.BLL.Models;
    using BudgetModule.BLL.Models.Budgeting;

    /// <summary>
    /// Helper Class for Account Extension Import
    /// </summary>
    public class AccountExtensionImportHelper
    {
        /// <summary>
        /// Core passed in at construction. The query method uses it three ways: to build the SCOA
        /// database helper, to get the custom segment model table name, and to run the final
        /// statement through its Database.
        /// </summary>
        private readonly LordenixCore core;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountExtensionImportHelper" /> class.
        /// </summary>
        /// <param name="core">The core.</param>
        public AccountExtensionImportHelper(LordenixCore core)
        {
            // Stored as given, with no check here. It is first used when the query method runs.
            this.core = core;
        }

        /// <summary>
        /// Gets the account imports with segments.
        /// </summary>
        /// <returns>DataTable with assoc row data</returns>
        public DataTable GetAccountImportsWithSegments()
        {
            // Each call builds and loads its own settings instance. The current version is
            // therefore read at call time rather than kept in the helper, and a version change is
            // picked up by the next call.
            MunicipalSettings settings = new MunicipalSettings();
            // Settings must be loaded before CurrentDorderaSCOAVersionId is read, since both the
            // table lookup and the query filter use it.
            settings.Load();

            // The version id chooses the SCOA table that segments 0 to 5 read. The resolved name
            // is joined six times, as SM0 to SM5, under [SCOA].[dbo], and each join matches SCOAId
            // to the import's guid column for that segment. The name goes into the SQL text by
            // string interpolation because SQL Server does not take a table name as a query
            // parameter. The custom segment table for segment 6 is placed into the text the same
            // way.
            string tableName = new ScoaDatabaseHelper(this.core).GetScoaVersionByInternalVersion(settings.CurrentDorderaSCOAVersionId).ScoaTableName;

            // @scoaVersion has three jobs in the query. It filters import rows by their
            // SCOAVersion, limits the breakdown subqueries to segment model rows of the same
            // version, and comes back as the SCOAVersion column of segments 0 to 5. Segment 6
            // reports a literal 1 instead. For segments 0 to 5, a SCOA row whose BreakdownAllowed
            // is 'No' supplies its own short description and short code, and its breakdown number
            // and parent id are both 0. Any other value takes the description from the import row.
            var parameterValue = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "@scoaVersion", settings.CurrentDorderaSCOAVersionId }
            };

            // Segments 0 to 5 are joined by guid with INNER JOIN. An import row whose guid for any
            // of them is missing from the SCOA table is left out of the result. Segment 6 is a
            // LEFT JOIN on description among the custom segments, which are kept under version 1,
            // so its columns come back null when no custom segment matches.
            string sql = $@"
SELECT 

	-- Select items
	import.Name,
	import.Description,
	import.AccountType,
	import.SCOAVersion,
	import.ID as AccountExtensionImportId

	-- Segmnet 0
	, SM0.SCOAId AS 'SegmentModel0Guid'
	, 0 AS 'SegmentModel0SegmentNumber'
	, SM0.AccountNumber AS 'SegmentModel0AccountNumber'
	, SM0.ID AS 'SegmentModel0NodeId'
	, 0 AS 'SegmentModel0SegmentId'
	, SM0.ParentSCOAId AS 'SegmentModel0ParentSCOAId'
	, SM0.SCOAFile AS 'SegmentModel0SCOAFile'
	, SM0.SCOALevel AS 'SegmentModel0SCOALevel'
	, SM0.VATStatus AS 'SegmentModel0VATStatus'
	, SM0.Principle AS 'SegmentModel0Principle'
	, SM0.BPostingLevel AS 'SegmentModel0BPostingLevel'
	, SM0.SCOAAccount AS 'SegmentModel0SCOAAccount'
	, SM0.BreakDownAllowed AS 'SegmentModel0BreakDownAllowed'
	, @scoaVersion AS 'SegmentModel0SCOAVersion'
	, CASE WHEN SM0.BreakdownAllowed = 'No' 
		THEN SM0.ShortDescription
		ELSE import.SegmentModel0Description END 
	AS 'SegmentModel0Description'
	, CASE WHEN SM0.BreakdownAllowed = 'No' 
		THEN SM0.ShortCode 
		ELSE (CONCAT(
			SM0.ShortCode, 
			(SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 
				FROM _as_DORDERA_SegmentModel 
				WHERE BreakDownSegmentParentGuid = SM0.SCOAId 
				AND SCOAVersion = @scoaVersion)
		)) END 
		AS 'SegmentModel0Code' -- updated
	, CASE WHEN SM0.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE (SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 FROM _as_DORDERA_SegmentModel WHERE BreakDownSegmentParentGuid = SM0.SCOAId AND SCOAVersion = @scoaVersion ) END 
		AS 'SegmentModel0InternalBreakdownNumber' -- updated
	, CASE WHEN SM0.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE SM0.ID END 
		AS 'SegmentModel0BreakDownSegmentParentId' -- updated
	, CASE WHEN SM0.BreakdownAllowed = 'No' 
		THEN '00000000-0000-0000-0000-000000000000' 
		ELSE SM0.SCOAId END 
		AS 'SegmentModel0BreakDownSegmentParentGuid' -- updated

	-- Segment 1
	, SM1.SCOAId AS 'SegmentModel1Guid'
	, 1 AS 'SegmentModel1SegmentNumber'
	, SM1.AccountNumber AS 'SegmentModel1AccountNumber'
	, SM1.ID AS 'SegmentModel1NodeId'
	, 0 AS 'SegmentModel1SegmentId'
	, SM1.ParentSCOAId AS 'SegmentModel1ParentSCOAId'
	, SM1.SCOAFile AS 'SegmentModel1SCOAFile'
	, SM1.SCOALevel AS 'SegmentModel1SCOALevel'
	, SM1.VATStatus AS 'SegmentModel1VATStatus'
	, SM1.Principle AS 'SegmentModel1Principle'
	, SM1.BPostingLevel AS 'SegmentModel1BPostingLevel'
	, SM1.SCOAAccount AS 'SegmentModel1SCOAAccount'
	, SM1.BreakDownAllowed AS 'SegmentModel1BreakDownAllowed'
	, @scoaVersion AS 'SegmentModel1SCOAVersion'
	, CASE WHEN SM1.BreakdownAllowed = 'No' 
		THEN SM1.ShortDescription
		ELSE import.SegmentModel1Description END 
	AS 'SegmentModel1Description'
	, CASE WHEN SM1.BreakdownAllowed = 'No' 
		THEN SM1.ShortCode 
		ELSE (CONCAT(
			SM1.ShortCode, 
			(SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 
				FROM _as_DORDERA_SegmentModel 
				WHERE BreakDownSegmentParentGuid = SM1.SCOAId 
				AND SCOAVersion = @scoaVersion)
		)) END 
		AS 'SegmentModel1Code' -- updated
	, CASE WHEN SM1.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE (SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 FROM _as_DORDERA_SegmentModel WHERE BreakDownSegmentParentGuid = SM1.SCOAId AND SCOAVersion = @scoaVersion ) END 
		AS 'SegmentModel1InternalBreakdownNumber' -- updated
	, CASE WHEN SM1.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE SM1.ID END 
		AS 'SegmentModel1BreakDownSegmentParentId' -- updated
	, CASE WHEN SM1.BreakdownAllowed = 'No' 
		THEN '00000000-0000-0000-0000-000000000000' 
		ELSE SM1.SCOAId END 
		AS 'SegmentModel1BreakDownSegmentParentGuid' -- updated

	-- Segment 2
	, SM2.SCOAId AS 'SegmentModel2Guid'
	, 2 AS 'SegmentModel2SegmentNumber'
	, SM2.AccountNumber AS 'SegmentModel2AccountNumber'
	, SM2.ID AS 'SegmentModel2NodeId'
	, 0 AS 'SegmentModel2SegmentId'
	, SM2.ParentSCOAId AS 'SegmentModel2ParentSCOAId'
	, SM2.SCOAFile AS 'SegmentModel2SCOAFile'
	, SM2.SCOALevel AS 'SegmentModel2SCOALevel'
	, SM2.VATStatus AS 'SegmentModel2VATStatus'
	, SM2.Principle AS 'SegmentModel2Principle'
	, SM2.BPostingLevel AS 'SegmentModel2BPostingLevel'
	, SM2.SCOAAccount AS 'SegmentModel2SCOAAccount'
	, SM2.BreakDownAllowed AS 'SegmentModel2BreakDownAllowed'
	, @scoaVersion AS 'SegmentModel2SCOAVersion'
	, CASE WHEN SM2.BreakdownAllowed = 'No' 
		THEN SM2.ShortDescription
		ELSE import.SegmentModel2Description END 
	AS 'SegmentModel2Description'
	, CASE WHEN SM2.BreakdownAllowed = 'No' 
		THEN SM2.ShortCode 
		ELSE (CONCAT(
			SM2.ShortCode, 
			(SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 
				FROM _as_DORDERA_SegmentModel 
				WHERE BreakDownSegmentParentGuid = SM2.SCOAId 
				AND SCOAVersion = @scoaVersion)
		)) END 
		AS 'SegmentModel2Code' -- updated
	, CASE WHEN SM2.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE (SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 FROM _as_DORDERA_SegmentModel WHERE BreakDownSegmentParentGuid = SM2.SCOAId AND SCOAVersion = @scoaVersion ) END 
		AS 'SegmentModel2InternalBreakdownNumber' -- updated
	, CASE WHEN SM2.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE SM2.ID END 
		AS 'SegmentModel2BreakDownSegmentParentId' -- updated
	, CASE WHEN SM2.BreakdownAllowed = 'No' 
		THEN '00000000-0000-0000-0000-000000000000' 
		ELSE SM2.SCOAId END 
		AS 'SegmentModel2BreakDownSegmentParentGuid' -- updated

	-- Segment 3
	, SM3.SCOAId AS 'SegmentModel3Guid'
	, 3 AS 'SegmentModel3SegmentNumber'
	, SM3.AccountNumber AS 'SegmentModel3AccountNumber'
	, SM3.ID AS 'SegmentModel3NodeId'
	, 0 AS 'SegmentModel3SegmentId'
	, SM3.ParentSCOAId AS 'SegmentModel3ParentSCOAId'
	, SM3.SCOAFile AS 'SegmentModel3SCOAFile'
	, SM3.SCOALevel AS 'SegmentModel3SCOALevel'
	, SM3.VATStatus AS 'SegmentModel3VATStatus'
	, SM3.Principle AS 'SegmentModel3Principle'
	, SM3.BPostingLevel AS 'SegmentModel3BPostingLevel'
	, SM3.SCOAAccount AS 'SegmentModel3SCOAAccount'
	, SM3.BreakDownAllowed AS 'SegmentModel3BreakDownAllowed'
	, @scoaVersion AS 'SegmentModel3SCOAVersion'
	, CASE WHEN SM3.BreakdownAllowed = 'No' 
		THEN SM3.ShortDescription
		ELSE import.SegmentModel3Description END 
	AS 'SegmentModel3Description'
	, CASE WHEN SM3.BreakdownAllowed = 'No' 
		THEN SM3.ShortCode 
		ELSE (CONCAT(
			SM3.ShortCode, 
			(SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 
				FROM _as_DORDERA_SegmentModel 
				WHERE BreakDownSegmentParentGuid = SM3.SCOAId 
				AND SCOAVersion = @scoaVersion)
		)) END 
		AS 'SegmentModel3Code' -- updated
	, CASE WHEN SM3.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE (SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 FROM _as_DORDERA_SegmentModel WHERE BreakDownSegmentParentGuid = SM3.SCOAId AND SCOAVersion = @scoaVersion ) END 
		AS 'SegmentModel3InternalBreakdownNumber' -- updated
	, CASE WHEN SM3.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE SM3.ID END 
		AS 'SegmentModel3BreakDownSegmentParentId' -- updated
	, CASE WHEN SM3.BreakdownAllowed = 'No' 
		THEN '00000000-0000-0000-0000-000000000000' 
		ELSE SM3.SCOAId END 
		AS 'SegmentModel3BreakDownSegmentParentGuid' -- updated

	-- Model 4
	, SM4.ScoaID AS 'SegmentModel4Guid'
	, 4 AS 'SegmentModel4SegmentNumber'
	, SM4.AccountNumber AS 'SegmentModel4AccountNumber'
	, SM4.ID AS 'SegmentModel4NodeId'
	, 0 AS 'SegmentModel4SegmentId'
	, SM4.ParentSCOAId AS 'SegmentModel4ParentSCOAId'
	, SM4.SCOAFile AS 'SegmentModel4SCOAFile'
	, SM4.SCOALevel AS 'SegmentModel4SCOALevel'
	, SM4.VATStatus AS 'SegmentModel4VATStatus'
	, SM4.Principle AS 'SegmentModel4Principle'
	, SM4.BPostingLevel AS 'SegmentModel4BPostingLevel'
	, SM4.SCOAAccount AS 'SegmentModel4SCOAAccount'
	, SM4.BreakDownAllowed AS 'SegmentModel4BreakDownAllowed'
	, @scoaVersion AS 'SegmentModel4SCOAVersion'
	, CASE WHEN SM4.BreakdownAllowed = 'No' 
		THEN SM4.ShortDescription
		ELSE import.SegmentModel4Description END 
	AS 'SegmentModel4Description'
	, CASE WHEN SM4.BreakdownAllowed = 'No' 
		THEN SM4.ShortCode 
		ELSE (CONCAT(
			SM4.ShortCode, 
			(SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 
				FROM _as_DORDERA_SegmentModel 
				WHERE BreakDownSegmentParentGuid = SM4.SCOAId 
				AND SCOAVersion = @scoaVersion)
		)) END 
		AS 'SegmentModel4Code' -- updated
	, CASE WHEN SM4.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE (SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 FROM _as_DORDERA_SegmentModel WHERE BreakDownSegmentParentGuid = SM4.SCOAId AND SCOAVersion = @scoaVersion ) END 
		AS 'SegmentModel4InternalBreakdownNumber' -- updated
	, CASE WHEN SM4.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE SM4.ID END 
		AS 'SegmentModel4BreakDownSegmentParentId' -- updated
	, CASE WHEN SM4.BreakdownAllowed = 'No' 
		THEN '00000000-0000-0000-0000-000000000000' 
		ELSE SM4.SCOAId END 
		AS 'SegmentModel4BreakDownSegmentParentGuid' -- updated

	-- Segment 5
	, SM5.SCOAId AS 'SegmentModel5Guid'
	, 5 AS 'SegmentModel5SegmentNumber'
	, SM5.AccountNumber AS 'SegmentModel5AccountNumber'
	, SM5.ID AS 'SegmentModel5NodeId'
	, 0 AS 'SegmentModel5SegmentId'
	, SM5.ParentSCOAId AS 'SegmentModel5ParentSCOAId'
	, SM5.SCOAFile AS 'SegmentModel5SCOAFile'
	, SM5.SCOALevel AS 'SegmentModel5SCOALevel'
	, SM5.VATStatus AS 'SegmentModel5VATStatus'
	, SM5.Principle AS 'SegmentModel5Principle'
	, SM5.BPostingLevel AS 'SegmentModel5BPostingLevel'
	, SM5.SCOAAccount AS 'SegmentModel5SCOAAccount'
	, SM5.BreakDownAllowed AS 'SegmentModel5BreakDownAllowed'
	, @scoaVersion AS 'SegmentModel5SCOAVersion'
	, CASE WHEN SM5.BreakdownAllowed = 'No' 
		THEN SM5.ShortDescription
		ELSE import.SegmentModel5Description END 
	AS 'SegmentModel5Description'
	, CASE WHEN SM5.BreakdownAllowed = 'No' 
		THEN SM5.ShortCode 
		ELSE (CONCAT(
			SM5.ShortCode, 
			(SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 
				FROM _as_DORDERA_SegmentModel 
				WHERE BreakDownSegmentParentGuid = SM5.SCOAId 
				AND SCOAVersion = @scoaVersion)
		)) END 
		AS 'SegmentModel5Code' -- updated
	, CASE WHEN SM5.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE (SELECT ISNULL(MAX(InternalBreakdownNumber), 0) + 1 FROM _as_DORDERA_SegmentModel WHERE BreakDownSegmentParentGuid = SM5.SCOAId AND SCOAVersion = @scoaVersion ) END 
		AS 'SegmentModel5InternalBreakdownNumber' -- updated
	, CASE WHEN SM5.BreakdownAllowed = 'No' 
		THEN 0 
		ELSE SM5.ID END 
		AS 'SegmentModel5BreakDownSegmentParentId' -- updated
	, CASE WHEN SM5.BreakdownAllowed = 'No' 
		THEN '00000000-0000-0000-0000-000000000000' 
		ELSE SM5.SCOAId END 
		AS 'SegmentModel5BreakDownSegmentParentGuid' -- updated

	-- Segment 6
	, SM6.NodeGuid AS 'SegmentModel6Guid'
	, SM6.Description AS 'SegmentModel6Description'
	, SM6.SegmentNumber AS 'SegmentModel6SegmentNumber'
	, SM6.AccountNumber AS 'SegmentModel6AccountNumber'
	, SM6.NodeId AS 'SegmentModel6NodeId'
	, SM6.InternalBreakdownNumber AS 'SegmentModel6InternalBreakdownNumber'
	, SM6.BreakDownSegmentParentId AS 'SegmentModel6BreakDownSegmentParentId'
	, SM6.BreakDownSegmentParentGuid AS 'SegmentModel6BreakDownSegmentParentGuid'
	, SM6.SegmentId AS 'SegmentModel6SegmentId'
	, SM6.ParentSCOAId AS 'SegmentModel6ParentSCOAId'
	, SM6.SCOAFile AS 'SegmentModel6SCOAFile'
	, SM6.SCOALevel AS 'SegmentModel6SCOALevel'
	, SM6.VATStatus AS 'SegmentModel6VATStatus'
	, SM6.Principle AS 'SegmentModel6Principle'
	, SM6.BPostingLevel AS 'SegmentModel6BPostingLevel'
	, SM6.SCOAAccount AS 'SegmentModel6SCOAAccount'
	, SM6.BreakDownAllowed AS 'SegmentModel6BreakDownAllowed'
	, 1 AS 'SegmentModel6SCOAVersion'


FROM _as_DORDERA_AccountExtensionImport import
-- Join all segments
INNER JOIN [SCOA].[dbo].{tableName} SM0
ON SegmentModel0Guid = SM0.SCOAId
INNER JOIN [SCOA].[dbo].{tableName} SM1
ON SegmentModel1Guid = SM1.SCOAId
INNER JOIN [SCOA].[dbo].{tableName} SM2
ON SegmentModel2Guid = SM2.SCOAId
INNER JOIN [SCOA].[dbo].{tableName} SM3
ON SegmentModel3Guid = SM3.SCOAId
INNER JOIN [SCOA].[dbo].{tableName} SM4
ON SegmentModel4Guid = SM4.SCOAId
INNER JOIN [SCOA].[dbo].{tableName} SM5
ON SegmentModel5Guid = SM5.SCOAId
LEFT JOIN {new SegmentModel(this.core).TableName} SM6
ON Import.SegmentModel6Description = SM6.Description AND SM6.SegmentNumber = 6 AND SM6.SCOAVersion = 1

-- Select for the correct scoa id
WHERE Import.SCOAVersion = @scoaVersion;";

            // FillTable runs the statement with the version parameter and returns a DataTable
            // whose columns carry the SegmentModelN aliases, so readers must use those exact
            // names. Where breakdown is allowed, the code is the SCOA short code followed by the
            // next breakdown number. That number is the highest InternalBreakdownNumber stored for
            // the same parent guid and version, plus one, or 1 when none is stored. For example,
            // short code AB with stored numbers 1 and 2 gives code AB3 and number 3. The subquery
            // reads only stored rows, so import rows in one result that share a parent get the
            // same number.
            return this.core.Database.FillTable(sql, parameterValue);
        }
    }
}
