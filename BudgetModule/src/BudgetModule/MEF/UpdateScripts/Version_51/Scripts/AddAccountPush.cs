/*
 * Provides one update step whose SQL text replaces the _as_InsertAccountExtensionImports stored
 * procedure. Any existing procedure of that name is dropped first, then a GO line starts a new
 * batch for CREATE PROCEDURE, which SQL Server requires to be the first statement of its batch.
 * The class itself only returns constants: an ordering value, a label, the SQL text, an empty
 * parameter dictionary and a true batch flag. Running the script defines the procedure but moves
 * no data. Import rows are pushed only when the created procedure is later executed with an import
 * batch id.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;

namespace BudgetModule.MEF.UpdateScripts.Version_51.Scripts
{
    /// <summary>
    /// Update script that installs the _as_InsertAccountExtensionImports procedure. The procedure
    /// takes one import batch, adds missing segment entries to _as_DORDERA_SegmentModelAllVersions,
    /// copies them to _as_DORDERA_SegmentModel, builds the account rows and their version rows, and
    /// sets the batch's status-2 rows to 4.
    /// </summary>
    public class AddAccountPush : IUpdateScripts, IBatchScript
    {
        /// <summary>
        /// Fixed ordering value exposed through IUpdateScripts; it does not depend on the database
        /// state or on any batch id.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get { return 1; }
        }

        /// <summary>
        /// Readable label exposed through IUpdateScripts; it is not part of the SQL text and does
        /// not change what runs.
        /// </summary>
        public string UpdateScriptName
        {
            get { return "Add account push stored procedure";  }
        }

        public string UpdateScriptQuery
        {
            // The first insert covers segments whose SCOA row has BreakDownAllowed = 'Required',
            // with one UNION ALL branch per slot 0 to 5. It adds only guid and description pairs
            // not yet stored for @scoaVersion, and a NULL stored description compares as
            // '<<EMPTY>>'. Each new pair's InternalBreakDownNumber is its row number within the
            // guid plus the guid's stored maximum. With maximum 2 and two new descriptions they
            // get 3 and 4 and codes ShortCode-3 and ShortCode-4, in no fixed order, since
            // ROW_NUMBER orders by its own partition key. The second insert adds 'No' segments
            // with number 0, only for a guid absent from every version.
            get
            {
                // Copying to _as_DORDERA_SegmentModel is not limited to the batch: any AllVersions
                // row whose Code is missing there is copied. SegmentNumber comes from SCOAFile
                // (PROJECT 0 up to COSTING 5, MSC 6, other values NULL). An account Name joins the
                // seven segment codes with the separator read by TOP 1 from entities, so codes A
                // to G with '/' give A/B/C/D/E/F/G, and a Name that already exists is skipped.
                // Slots 0 to 5 match by guid, plus the import description when the segment's
                // breakdown number is non-zero; slot 6 matches by description alone.
                // SUBSTRING(AccountNumber, 0, 2) yields one character: 'ABC' gives 'A'.
                return @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_InsertAccountExtensionImports') AND type IN ( N'P', N'PC' ) ) 
	DROP PROCEDURE _as_InsertAccountExtensionImports

GO

-- =============================================
-- Author: Lordenix BV, Sam Placeholder
-- Create date: 25/10/2019
-- Description: Pushes all imported account1
-- =============================================

CREATE PROCEDURE _as_InsertAccountExtensionImports @importBatchId INT
AS 

DECLARE @scoaVersion INT;
SELECT TOP 1 @scoaVersion = SCOAVersion FROM _as_DORDERA_AccountExtensionImport WHERE ImportBatchId = @importBatchId

 INSERT INTO _as_DORDERA_SegmentModelAllVersions 
	(CreationDate,
	LastUpdateDate,
	Code,
	Description,
	NodeGuid,
	InternalBreakDownNumber,
	BreakDownSegmentParentId,
	BreakDownSegmentParentGuid,
	SCOAVersion, 
	Active,
	SCOAFile,
	AccountNumber,
	AccountNumberPrefix,
	ShortCode,
	SCOAAccount,
	ShortDesc0,
	ShortDesc1,
	ShortDesc2,
	ShortDesc3,
	ShortDesc4,
	ShortDescription,
	CreatedOnDate,
	LastModificationDate)
-- Add missing columns
SELECT 
	GETDATE(),
	GETDATE(),
	CONCAT(ShortCode, '-', (
		ROW_NUMBER() OVER(PARTITION BY SegmentGuid ORDER BY SegmentGuid ASC) + 
		(SELECT COALESCE(MAX(InternalBreakdownNumber),0) From _as_DORDERA_SegmentModelAllVersions SM Where SM.NodeGuid = SegmentGuid And SM.SCOAVersion = @scoaVersion)
	)),
	Description,
	SegmentGuid,
	(ROW_NUMBER() OVER(PARTITION BY SegmentGuid ORDER BY SegmentGuid ASC) +
	(SELECT COALESCE(MAX(InternalBreakdownNumber),0) From _as_DORDERA_SegmentModelAllVersions SM Where SM.NodeGuid = SegmentGuid And SM.SCOAVersion = @scoaVersion)),
	ScoaId,
	SegmentGuid,
	SCOAVersion, 
	1,
	SCOAFile,
	AccountNumber,
	SUBSTRING(AccountNumber, 0, 2),
	ShortCode,
	SCOAAccount,
	ShortDesc0,
	ShortDesc1,
	ShortDesc2,
	ShortDesc3,
	ShortDesc4,
	ShortDescription,
	GETDATE(),
	GETDATE()
FROM
	(
	-- Select distinct breakdown segments that do not exist yet
	SELECT 
		DISTINCT
		S.Description,
		S.SegmentGuid,
		ScoaId,
		@scoaVersion AS SCOAVersion,
		S.SCOAFile,
		S.AccountNumber,
		S.ShortCode,
		S.SCOAAccount,
		S.ShortDesc0,
		S.ShortDesc1,
		S.ShortDesc2,
		S.ShortDesc3,
		S.ShortDesc4,
		S.ShortDescription
	FROM (
			SELECT 'Project' as segment , A.SegmentModel0Guid as SegmentGuid, A.SegmentModel0Description as Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
			LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel0Guid = s0.SCOAId
				WHERE 
					  S0.BreakDownAllowed = 'Required' 
					  AND A.Status = 2
					  AND A.ImportBatchId = @importBatchId
			UNION ALL
			SELECT 'Item' as segment,A.SegmentModel1Guid as SegmentGuid, A.SegmentModel1Description as Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
			LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel1Guid = s0.SCOAId
				WHERE 
					  S0.BreakDownAllowed = 'Required'
					  AND A.Status = 2
					  AND A.ImportBatchId = @importBatchId
			UNION ALL
			SELECT 'Fund' as segment,A.SegmentModel2Guid as SegmentGuid, A.SegmentModel2Description as Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
			LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel2Guid = s0.SCOAId
				WHERE 
					  S0.BreakDownAllowed = 'Required' 
					  AND A.Status = 2
					  AND A.ImportBatchId = @importBatchId
			UNION ALL
			SELECT 'Function' as segment,A.SegmentModel3Guid as SegmentGuid, A.SegmentModel3Description as Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
			LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel3Guid = s0.SCOAId
				WHERE 
					  S0.BreakDownAllowed = 'Required' 
					  AND A.Status = 2
					  AND A.ImportBatchId = @importBatchId
			UNION ALL
			SELECT 'Region' as segment,A.SegmentModel4Guid as SegmentGuid, A.SegmentModel4Description as Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
			LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel4Guid = s0.SCOAId
				WHERE 
					  S0.BreakDownAllowed = 'Required'
					  AND A.Status = 2 
					  AND A.ImportBatchId = @importBatchId
			UNION ALL
			SELECT 'Cost' as segment,A.SegmentModel5Guid as SegmentGuid, A.SegmentModel5Description as Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
			LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel5Guid = s0.SCOAId
				WHERE 
					  S0.BreakDownAllowed = 'Required'
					  AND A.Status = 2
					  AND A.ImportBatchId = @importBatchId) S
			LEFT JOIN _as_DORDERA_SegmentModelAllVersions SM on 
																			S.SegmentGuid = SM.NodeGuid 
																			AND SM.SCOAVersion = @scoaVersion
																			AND S.Description = COALESCE(SM.Description,'<<EMPTY>>')
		--CHECK if the description is new:
		WHERE SM.id IS NULL) Result

-- Insert other breakdowns
INSERT INTO _as_DORDERA_SegmentModelAllVersions 
	(CreationDate,
	LastUpdateDate,
	Code,
	Description,
	NodeGuid,
	InternalBreakDownNumber,
	BreakDownSegmentParentId,
	BreakDownSegmentParentGuid,
	SCOAVersion, 
	Active,
	SCOAFile,
	AccountNumber,
	AccountNumberPrefix,
	ShortCode,
	SCOAAccount,
	ShortDesc0,
	ShortDesc1,
	ShortDesc2,
	ShortDesc3,
	ShortDesc4,
	ShortDescription,
	CreatedOnDate,
	LastModificationDate)
SELECT 
	GETDATE(),
	GETDATE(),
	ShortCode,
	ShortDescription,
	SegmentGuid,
	0,
	0,
	'00000000-0000-0000-0000-000000000000',
	SCOAVersion, 
	1,
	SCOAFile,
	AccountNumber,
	SUBSTRING(AccountNumber, 0, 2),
	ShortCode,
	SCOAAccount,
	ShortDesc0,
	ShortDesc1,
	ShortDesc2,
	ShortDesc3,
	ShortDesc4,
	ShortDescription,
	GETDATE(),
	GETDATE()
FROM 
	 (
	 SELECT 
		DISTINCT
			S.SegmentGuid,
			ScoaId,
			@scoaVersion AS SCOAVersion,
			S.SCOAFile,
			S.AccountNumber,
			S.ShortCode,
			S.SCOAAccount,
			S.ShortDesc0,
			S.ShortDesc1,
			S.ShortDesc2,
			S.ShortDesc3,
			S.ShortDesc4,
			S.ShortDescription
	FROM (SELECT 'Project' as segment , A.SegmentModel0Guid as SegmentGuid, Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
				LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel0Guid = s0.SCOAId
					WHERE 
						  S0.BreakDownAllowed = 'No' 
						  AND A.Status = 2
						  AND A.ImportBatchId = @importBatchId
				UNION ALL
				SELECT 'Item' as segment,A.SegmentModel1Guid as SegmentGuid, Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
				LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel1Guid = s0.SCOAId
					WHERE 
						  S0.BreakDownAllowed = 'No'
						  AND A.Status = 2
						  AND A.ImportBatchId = @importBatchId
				UNION ALL
				SELECT 'Fund' as segment,A.SegmentModel2Guid as SegmentGuid, Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
				LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel2Guid = s0.SCOAId
					WHERE 
						  S0.BreakDownAllowed = 'No' 
						  AND A.Status = 2
						  AND A.ImportBatchId = @importBatchId
				UNION ALL
				SELECT 'Function' as segment,A.SegmentModel3Guid as SegmentGuid, Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
				LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel3Guid = s0.SCOAId
					WHERE 
						  S0.BreakDownAllowed = 'No' 
						  AND A.Status = 2
						  AND A.ImportBatchId = @importBatchId
				UNION ALL
				SELECT 'Region' as segment,A.SegmentModel4Guid as SegmentGuid, Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
				LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel4Guid = s0.SCOAId
					WHERE 
						  S0.BreakDownAllowed = 'No'
						  AND A.Status = 2 
						  AND A.ImportBatchId = @importBatchId
				UNION ALL
				SELECT 'Cost' as segment,A.SegmentModel5Guid as SegmentGuid, Description, S0.SCOAFile, S0.ShortDesc0, S0.ShortDesc1, S0.ShortDesc2, S0.ShortDesc3, S0.ShortDesc4, S0.ShortDescription, S0.SCOAAccount, S0.ShortCode, S0.AccountNumber, S0.ID As ScoaId from _as_DORDERA_AccountExtensionImport A
				LEFT JOIN SCOA.DBo.SCOA_V6_3 S0 on A.SegmentModel5Guid = s0.SCOAId
					WHERE 
						  S0.BreakDownAllowed = 'No'
						  AND A.Status = 2
						  AND A.ImportBatchId = @importBatchId) S
				LEFT JOIN _as_DORDERA_SegmentModelAllVersions SM on 
																				S.SegmentGuid = SM.NodeGuid 
																				AND SM.SCOAVersion = @scoaVersion
																				AND S.Description = COALESCE(SM.Description,'<<EMPTY>>')
	 ) S
	 WHERE Not EXISTS (SELECT * FROM _as_DORDERA_SegmentModelAllVersions WHERE NodeGuid = S.SegmentGuid)

-- Copy to SegmentModel
INSERT INTO _as_DORDERA_SegmentModel
	(CreationDate
	,LastUpdateDate	
	,SegmentNumber	
	,Code	
	,Description	
	,AccountNumber	
	,NodeId	
	,NodeGuid	
	,BreakDownAllowed	
	,InternalBreakDownNumber	
	,BreakDownSegmentParentId	
	,BreakDownSegmentParentGuid	
	,ParentSCOAId	
	,SCOAFile	
	,SCOALevel	
	,VATStatus	
	,Principle	
	,BPostingLevel	
	,SCOAAccount	
	,SCOAVersion	
	,SegmentId	
	,CreatedOnDate	
	,LastModificationDate)
SELECT 
	GETDATE()
	,GETDATE()
	,CASE 
		WHEN scoa.SCOAFile = 'PROJECT' THEN 0		-- SegmentNumber,
		WHEN scoa.SCOAFile = 'ITEM' THEN 1		-- SegmentNumber,
		WHEN scoa.SCOAFile = 'FUND' THEN 2		-- SegmentNumber,
		WHEN scoa.SCOAFile = 'FUNCTION' THEN 3		-- SegmentNumber,
		WHEN scoa.SCOAFile = 'REGIONAL' THEN 4		-- SegmentNumber,
		WHEN scoa.SCOAFile = 'COSTING' THEN 5		-- SegmentNumber,
		WHEN scoa.SCOAFile = 'MSC' THEN 6 
	END AS SegmentNumber
	,Code
	,Description	
	,scoa.AccountNumber	
	,scoa.ID
	,NodeGuid	
	,BreakDownAllowed	
	,InternalBreakDownNumber	
	,BreakDownSegmentParentId	
	,BreakDownSegmentParentGuid	
	,ParentSCOAId	
	,scoa.SCOAFile
	,SCOALevel
	,VATStatus
	,Principle
	,BPostingLevel
	,scoa.SCOAAccount	
	,SCOAVersion
	,0
	,GETDATE()
	,GETDATE()
FROM _as_DORDERA_SegmentModelAllVersions av
LEFT JOIN SCOA.DBo.SCOA_V6_3 scoa ON NodeGuid = scoa.SCOAId
WHERE NOT EXISTS (SELECT * FROM _as_DORDERA_SegmentModel WHERE Code = av.Code)

-- Loop through account imports and push them
DECLARE @id INT;
DECLARE @separator VARCHAR(4);
SELECT TOP 1 @separator = cGLSegmentSeparator FROM entities

-- Insert into accounts
INSERT INTO _as_DORDERA_AccountExtension
		(Status
		, AccountId
		, SdbipId
		, Name
		, AccountType
		, AccountTypeDescription
		, ReportCategory
		, Description
		, SegmentModel0Id
		, SegmentModel1Id
		, SegmentModel2Id
		, SegmentModel3Id
		, SegmentModel4Id
		, SegmentModel5Id
		, SegmentModel6Id
		, SCOAVersion
		, OpeningBalanceId
		, CreationDate
		, LastUpdateDate
		, CreatedOnDate
		, LastModificationDate)
	-- DECLARE @separator VARCHAR(4) = '/';
	SELECT 
		2 AS Status,
		0,
		import.SDBIPID,
		CONCAT( sm0.Code, @separator, 
				sm1.Code, @separator, 
				sm2.Code, @separator, 
				sm3.Code, @separator, 
				sm4.Code, @separator, 
				sm5.Code, @separator, 
				sm6.Code),
		import.AccountType,
		ac.cAccountTypeDescription,
		0,
		import.Description,
		sm0.ID, 
		sm1.id,
		sm2.id,
		sm3.id,
		sm4.id,
		sm5.id,
		sm6.id,
		import.SCOAVersion,
		0,
		GETDATE(),
		GETDATE(),
		GETDATE(),
		GETDATE()
	FROM _as_DORDERA_AccountExtensionImport import
	INNER JOIN _as_DORDERA_SegmentModel SM0 ON  SM0.NodeGuid = import.SegmentModel0Guid 
										AND Sm0.Description = CASE WHEN SM0.InternalBreakDownNumber <> 0  THEN import.SegmentModel0Description ELSE Sm0.Description END
	INNER JOIN _as_DORDERA_SegmentModel SM1 ON SM1.NodeGuid = SegmentModel1Guid
										AND Sm1.Description = CASE WHEN SM1.InternalBreakDownNumber <> 0  THEN import.SegmentModel1Description ELSE Sm1.Description END
	INNER JOIN _as_DORDERA_SegmentModel SM2 ON SM2.NodeGuid = SegmentModel2Guid
										AND Sm2.Description = CASE WHEN SM2.InternalBreakDownNumber <> 0  THEN import.SegmentModel2Description ELSE Sm2.Description END
	INNER JOIN _as_DORDERA_SegmentModel SM3 ON SM3.NodeGuid = SegmentModel3Guid
										AND Sm3.Description = CASE WHEN SM3.InternalBreakDownNumber <> 0  THEN import.SegmentModel3Description ELSE Sm3.Description END
	INNER JOIN _as_DORDERA_SegmentModel SM4 ON SM4.NodeGuid = SegmentModel4Guid
										AND Sm4.Description = CASE WHEN SM4.InternalBreakDownNumber <> 0  THEN import.SegmentModel4Description ELSE Sm4.Description END
	INNER JOIN _as_DORDERA_SegmentModel SM5 ON SM5.NodeGuid = SegmentModel5Guid 
										AND Sm5.Description = CASE WHEN SM5.InternalBreakDownNumber <> 0  THEN import.SegmentModel5Description ELSE Sm5.Description END
	INNER JOIN _as_DORDERA_SegmentModel SM6 ON SM6.Description = SegmentModel6Description
	INNER JOIN _etblGLAccountTypes ac ON AccountType = idGLAccountType
	WHERE import.Status = 2
	AND ImportBatchId = @importBatchId
	AND NOT EXISTS (SELECT * FROM _as_DORDERA_AccountExtension WHERE Name = CONCAT( sm0.Code, @separator, 
				sm1.Code, @separator, 
				sm2.Code, @separator, 
				sm3.Code, @separator, 
				sm4.Code, @separator, 
				sm5.Code, @separator, 
				sm6.Code))

-- Set the new status
UPDATE _as_DORDERA_AccountExtensionImport 
SET Status = 4 
WHERE ImportBatchId = @importBatchId
AND Status = 2;

-- Copy to AccountExtensionAllVersions
INSERT INTO _as_DORDERA_AccountExtensionAllVersions
    (CreationDate, 
    LastUpdateDate, 
    AccountExtensionId, 
    Name, 
    Description,
    SegmentModel0Code,
    SegmentModel0Guid,
    SegmentModel1Code,
    SegmentModel1Guid,
    SegmentModel2Code,
    SegmentModel2Guid,
    SegmentModel3Code,
    SegmentModel3Guid,
	SegmentModel4Code,
	SegmentModel4Guid,
	SegmentModel5Code,
	SegmentModel5Guid,
	SegmentModel6Code,
	SCOAVersion,
	Active,
	AccountType,
	CreatedOnDate,
    LastModificationDate)
SELECT 
	GETDATE(), 
	GETDATE(), 
	ext.ID as AccountExtensionId, 
	ext.Name, ext.Description,
	sm0.Code, 
	sm0.NodeGuid,
	sm1.Code,
	sm1.NodeGuid, 
	sm2.Code,
	sm2.NodeGuid,
	sm3.Code, 
	sm3.NodeGuid, 
	sm4.Code,
	sm4.NodeGuid,
	sm5.Code, 
	sm5.NodeGuid,
	sm6.Code,
	ext.SCOAVersion,
	1,
	ext.AccountType,
	GETDATE(), 
	GETDATE()
FROM _as_DORDERA_AccountExtension ext
INNER JOIN _as_DORDERA_SegmentModel sm0 ON sm0.ID = SegmentModel0Id
INNER JOIN _as_DORDERA_SegmentModel sm1 ON sm1.ID = SegmentModel1Id
INNER JOIN _as_DORDERA_SegmentModel sm2 ON sm2.ID = SegmentModel2Id
INNER JOIN _as_DORDERA_SegmentModel sm3 ON sm3.ID = SegmentModel3Id
INNER JOIN _as_DORDERA_SegmentModel sm4 ON sm4.ID = SegmentModel4Id
INNER JOIN _as_DORDERA_SegmentModel sm5 ON sm5.ID = SegmentModel5Id
INNER JOIN _as_DORDERA_SegmentModel sm6 ON sm6.ID = SegmentModel6Id
WHERE NOT EXISTS (SELECT * FROM _as_DORDERA_AccountExtensionAllVersions WHERE AccountExtensionId = ext.ID)";
            }
        }

        public Dictionary<string, object> Parameters
        {
            get
            {
                // A new instance is built on every read, so entries a caller adds do not carry
                // over to later reads.
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// The SQL text is two batches split by a GO line. GO is a client-side separator rather
        /// than T-SQL, so the text cannot be sent to the server as one command.
        /// </summary>
        public bool IsBatchScript
        {
            get
            {
                // Constant; it does not depend on the SQL text, so it must be kept true as long as
                // that text contains a GO line.
                return true;
            }
        }
    }
}
