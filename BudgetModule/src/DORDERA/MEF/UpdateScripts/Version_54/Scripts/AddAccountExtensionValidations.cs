/*
 * Holds the text of a T-SQL script as an update script. The script first drops any existing scalar
 * function with this name, then recreates it so it can be run again on a database that already has
 * it. For each of rules 1 to 14, in ascending order, the function reads Enabled and Description
 * from the rule table. It tests the rule against prefixes of the passed segments. When an enabled
 * rule matches, the function appends that rule's description to the result. The properties below
 * give the runner the script's order, name, query text, parameters and batch flag.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DORDERA.MEF.UpdateScripts.Version_54.Scripts
{
    /// <summary>
    /// Installs getAccountExtensionValidations, which returns the Description of every enabled rule
    /// in _as_DORDERA_ValidationRule that the passed segments fail. Each description is followed by ";
    /// ", so two failures give "A; B; " and no failures give an empty string.
    /// </summary>
    public class AddAccountExtensionValidations : Lordenix.Helpers.Update.Interfaces.IUpdateScripts, BudgetModule.MEF.UpdateScripts.IBatchScript
    {
        /// <summary>
        /// Returns the constant 1 on every read, with nothing computed.
        /// </summary>
        public int UpdateScriptRunOrder => 1;

        /// <summary>
        /// A fixed, readable label for the script, separate from the SQL it carries.
        /// </summary>
        public string UpdateScriptName => "Add account extension validation query";

        /// <summary>
        /// Rules compare fixed-length LEFT prefixes of the segments, and rule 4 also searches the
        /// SCOA account text with CHARINDEX. A NULL segment makes its comparisons UNKNOWN, so IF
        /// treats them as false. CONCAT turns a NULL description into an empty string. For example,
        /// take project 'PO0010', item 'IL001…' and fund 'FD001'. Rule 2 fires because PO0010 is
        /// not one of the three excluded PO prefixes and the item starts with IL001. Rule 14 does
        /// not fire because the fund is FD001, so the result is rule 2's description followed by ";
        /// ".
        /// </summary>
        public string UpdateScriptQuery => @"
-- =============================================
-- Author:		John Example
-- Author:		Lordenix B.V.
-- Description:	Validates account extension based on the passed segments.
-- =============================================

-- Drop functions if exists
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'getAccountExtensionValidations') AND type IN ( 'FN' ) ) 
	DROP FUNCTION getAccountExtensionValidations


GO


-- Function for getting validations
CREATE FUNCTION getAccountExtensionValidations
(
	@project AS VARCHAR(850),
	@item AS VARCHAR(850),
	@itemScoaAccount AS VARCHAR(MAX),
	@fund AS VARCHAR(850),
	@function AS VARCHAR(850),
	@regional AS VARCHAR(850),
	@costing AS VARCHAR(850)
)
RETURNS VARCHAR(MAX)
AS
BEGIN
	DECLARE @enabled BIT;
	DECLARE @description VARCHAR(MAX);
	DECLARE @result VARCHAR(MAX);
	SET @result = '';
	
	-- =================
	-- Validation rule 1
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 1;

	IF (@enabled = 1 AND 
		(LEFT(@project, 2) = 'PC' AND 
			(NOT 
				(LEFT(@item, 2) = 'IA' 
				OR LEFT(@item, 11) = 'IL001006011' 
				OR LEFT(@item, 11) = 'IL001006006')
			)
		)
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END
	
	-- =================
	-- Validation rule 2
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 2;

	IF (@enabled = 1 AND NOT(
		LEFT(@project, 8) = 'PO003057' OR
		LEFT(@project, 8) = 'PO003058' OR
		LEFT(@project, 8) = 'PO003059'
	) AND LEFT(@project, 2) = 'PO' 
	AND (LEFT(@item, 5) = 'IA002' OR LEFT(@item, 5) = 'IL001'))
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END
	
	-- =================
	-- Validation rule 3
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 3;

	IF (@enabled = 1 AND (
		LEFT(@project, 8) = 'PO003057' OR
		LEFT(@project, 8) = 'PO003058' OR
		LEFT(@project, 8) = 'PO003059'
	) AND NOT(LEFT(@item, 2) = 'IR' OR LEFT(@item, 8) = 'IA001010' OR LEFT(@item, 8) = 'IA001004'))
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 4
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 4;

	IF (@enabled = 1 
		-- check if the account segment is (PD)
		AND LEFT(@project, 2) = 'PD'
		-- Liabilities, Gains and Losses, Revenue are allowed
		AND NOT(
			LEFT(@item, 2) = 'IL' OR
			LEFT(@item, 2) = 'IZ' OR
			LEFT(@item, 2) = 'IR'
		)
		-- IA001, IA002011, IE018 are allowed
		AND NOT(
			LEFT(@item, 5) = 'IA001' OR
			LEFT(@item, 5) = 'IE018' OR
			LEFT(@item, 8) = 'IA002011'
		)
		-- Twelve more exceptions
		AND NOT(
			LEFT(@item, 5) = 'IA001'
			AND (
				CHARINDEX('Accumulated Depreciation', @itemScoaAccount) > 0 OR
				CHARINDEX('Opening Balance', @itemScoaAccount) > 0 OR
				CHARINDEX('Operating Lease Receivable', @itemScoaAccount) > 0 OR
				CHARINDEX('Non-Current Receivables from Non-Exchange Transactions', @itemScoaAccount) > 0 OR
				CHARINDEX('Trade and Other Receivables from Exchange Transactions', @itemScoaAccount) > 0 OR
				CHARINDEX('Intercompany/Parent-subsidiary Transactions', @itemScoaAccount) > 0 OR
				CHARINDEX('Defined Benefit Asset', @itemScoaAccount) > 0 OR
				CHARINDEX('Deferred Tax Assets', @itemScoaAccount) > 0 OR
				CHARINDEX('Investment in Associate', @itemScoaAccount) > 0 OR
				CHARINDEX('Investment in Joint Venture', @itemScoaAccount) > 0 OR
				CHARINDEX('Investments', @itemScoaAccount) > 0 OR
				CHARINDEX('Investment in Subsidiary', @itemScoaAccount) > 0
			)
		)
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 5
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 5;

	IF (@enabled = 1 
		AND LEFT(@item, 5) = 'IE008'
		AND LEFT(@function, 5) <> 'FX004'
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 6
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 6;

	IF (@enabled = 1
		AND LEFT(@item, 8) = 'IE002001'
		AND NOT (
			LEFT(@function, 11) = 'FX002001001' 
			OR LEFT(@function, 11) = 'FX002002001'
		)
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 7
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 7;

	IF (@enabled = 1
		AND LEFT(@item, 8) = 'IE002002'
		AND NOT (
			LEFT(@function, 11) = 'FX016001002' 
			OR LEFT(@function, 11) = 'FX016002002'
		)
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 8
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 8;

	IF (@enabled = 1
		AND LEFT(@item, 8) = 'IE007004'
		AND NOT (
			LEFT(@function, 11) = 'FX016001002' 
			OR LEFT(@function, 11) = 'FX016002002'
		)
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 9
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 9;

	IF (@enabled = 1
		AND LEFT(@item, 5) = 'IE018'
		AND LEFT(@costing, 5) = 'CO003'
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 10
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 10;

	IF (@enabled = 1
		AND LEFT(@item, 5) = 'IR004'
		AND LEFT(@costing, 5) = 'CO003'
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 11
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 11;

	IF (@enabled = 1
		AND LEFT(@regional, 5) = 'RX001'
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 12
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 12;

	IF (@enabled = 1
		AND LEFT(@item, 2) = 'IE'
		AND LEFT(@item, 5) <> 'IE018'
		AND LEFT(@fund, 5) = 'FD003'
	)
	BEGIN	
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 13
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 13;

	IF (@enabled = 1
		AND LEFT(@project, 2) = 'PC'
		AND LEFT(@fund, 5) <> 'FD002'
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- =================
	-- Validation rule 14
	-- =================
	SELECT @enabled = Enabled, @description = Description FROM _as_DORDERA_ValidationRule WHERE [Rule] = 14;

	IF (@enabled = 1
		AND LEFT(@project, 2) = 'PO'
		AND LEFT(@fund, 5) <> 'FD001'
	)
	BEGIN
		SET @result = CONCAT(@result, @description, '; ')
	END

	-- Return validation rules
	RETURN @result
END";

            public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        /// <summary>
        /// The script holds a GO line, which is a batch separator and not T-SQL. CREATE FUNCTION
        /// must start its own batch, so the text has to be split at GO before it runs. This flag is
        /// always true for that reason.
        /// </summary>
        public bool IsBatchScript => true;
    }
}
