/*
 * Adds user-defined fields to host tables and records each one in the _rtblUserDict field
 * dictionary. CreateUDFs declares a fixed set of SCOA segment, account reference and asset fields.
 * It then adds one account-name field per row of the SCOA versions table, and every declaration
 * goes through AddUDF. AddUDF skips any column that DoesUDFExist finds in sys.columns and rejects
 * descriptions longer than 50 characters with an error dialog. Otherwise it runs one batch from
 * GetAddUDFQuery that adds the column, inserts the dictionary row and refreshes views. Because of
 * the existence check, running CreateUDFs again adds only the fields that are still missing.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Extentions;

namespace BudgetModule
{
    public class UserDefinedFields
    {
        /// <summary>
        /// Supplies both the database used for every query and the dialogs used to report a
        /// description that is too long.
        /// </summary>
        private readonly Lordenix.LordenixCore Core;

        public UserDefinedFields(Lordenix.LordenixCore core)
        {
            Core = core;
        }

        [ExcludeFromCodeCoverage]
        public void CreateUDFs()
        {
            //SCOA Accounts
            AddUDF("ucGLProjectGuidCode", "Project code", "Accounts", UdfDataType.String, 1, 255, 0, "varchar(255)", "SCOA");
            AddUDF("ucGLLongProjectCode", "Project long code", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");
            AddUDF("ucGLLongProjectCodeDescription", "Project long code description", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");

            AddUDF("ucGLItemGuidCode", "Item code", "Accounts", UdfDataType.String, 1, 255, 0, "varchar(255)", "SCOA");
            AddUDF("ucGLLongItemCode", "Item long code", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");
            AddUDF("ucGLLongItemCodeDescription", "Item long code description", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");

            AddUDF("ucGLFundGuidCode", "Fund code", "Accounts", UdfDataType.String, 1, 255, 0, "varchar(255)", "SCOA");
            AddUDF("ucGLLongFundCode", "Fund long code", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");
            AddUDF("ucGLLongFundCodeDescription", "Fund long code description", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");

            AddUDF("ucGLFunctionGuidCode", "Function code", "Accounts", UdfDataType.String, 1, 255, 0, "varchar(255)", "SCOA");
            AddUDF("ucGLLongFunctionCode", "Function long code", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");
            AddUDF("ucGLLongFunctionCodeDescription", "Function long code description", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");

            AddUDF("ucGLRegionGuidCode", "Regional code", "Accounts", UdfDataType.String, 1, 255, 0, "varchar(255)", "SCOA");
            AddUDF("ucGLLongRegionalCode", "Regional long code", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");
            AddUDF("ucGLLongRegionalCodeDescription", "Regional long code description", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");

            AddUDF("ucGLCostGuidCode", "Costing code", "Accounts", UdfDataType.String, 1, 255, 0, "varchar(255)", "SCOA");
            AddUDF("ucGLLongCostingCode", "Costing long code", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");
            AddUDF("ucGLLongCostingCodeDescription", "Costing long code description", "Accounts", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");

            // Column type and field size agree here (varchar(20) column, size 20 in the
            // dictionary), so the UI accepts no longer text than the column stores.
            AddUDF("ucGLSOldShortCode", "Old short code", "_etblGLSegment", UdfDataType.String, 1, 20, 0, "varchar(20)", "SCOA");
            AddUDF("ucGLSMDesc", "Segment model description", "_etblGLSegment", UdfDataType.String, 1, 155, 0, "varchar(155)", "SCOA");
            AddUDF("ucGLSGUID", "GUID", "_etblGLSegment", UdfDataType.String, 1, 50, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSParentGUID", "Parent GUID", "_etblGLSegment", UdfDataType.String, 1, 50, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSSCOAFile", "SCOA file", "_etblGLSegment", UdfDataType.String, 1, 50, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSSCOAAccount", "SCOA account", "_etblGLSegment", UdfDataType.String, 1, 250, 0, "varchar(250)", "SCOA");
            AddUDF("ucGLSSCOALevel", "SCOA level", "_etblGLSegment", UdfDataType.String, 1, 50, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSShortDescription", "Short description", "_etblGLSegment", UdfDataType.String, 1, 50, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSVATStatus", "VAT status", "_etblGLSegment", UdfDataType.String, 1, 50, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSBreakDownAllowed", "BreakDown Allowed", "_etblGLSegment", UdfDataType.String, 8, 50, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSPrinciple", "Principle", "_etblGLSegment", UdfDataType.String, 1, 255, 0, "varchar(255)", "SCOA");
            AddUDF("ucGLSbPostingLevel", "Posting level", "_etblGLSegment", UdfDataType.String, 1, 10, 0, "varchar(10)", "SCOA");
            AddUDF("ucGLSAccountNumber", "SCOA Account Number", "_etblGLSegment", UdfDataType.String, 9, 10, 0, "varchar(50)", "SCOA");
            AddUDF("ucGLSBreakDownParentGUID", "BreakDown Parent GUID", "_etblGLSegment", UdfDataType.String, 1, 50, 0, "varchar(50)", "SCOA");

            // These four reference fields use field index 0 and the Default page, and they go onto
            // the accounts table rather than _etblGLSegment.
            AddUDF("ucGLSIDPRef", "IDP reference", "accounts", UdfDataType.String, 0, 50, 0, "varchar(50)", "Default");
            AddUDF("ucGLSSDBIPRef", "SDBIP reference", "accounts", UdfDataType.String, 0, 50, 0, "varchar(50)", "Default");
            AddUDF("ucGLSMTSFRef", "MTSF reference", "accounts", UdfDataType.String, 0, 50, 0, "varchar(50)", "Default");
            AddUDF("ucGLSIUDFRef", "LUDF reference", "accounts", UdfDataType.String, 0, 50, 0, "varchar(50)", "Default");

            // The same column name is added to two tables; DoesUDFExist checks name and table
            // together, so each table gets its own column and its own dictionary row.
            AddUDF("uiSCOAVersion", "SCOA version number", "_etblGLSegment", UdfDataType.Integer, 0, 0, 1, " int", "Default");
            AddUDF("uiSCOAVersion", "SCOA version number", "Accounts", UdfDataType.Integer, 0, 0, 1, " int", "Default");

            // Reads from the separate SCOA database on the same server through a three-part name;
            // the parameter dictionary is empty because the query takes no parameters.
            var scoaVersionsTable = Core.Database.FillTable(@"
SELECT * FROM [SCOA].[dbo].[_as_SCOA_ScoaVersions]", new Dictionary<string, object>
            {
            });
            foreach (DataRow scoaVersion in scoaVersionsTable.Rows)
            {
                var name = scoaVersion.FieldOrDefault<string>("Name");
                var fullVersion = scoaVersion.FieldOrDefault<string>("FullVersion");
                // A row without a Name or a FullVersion cannot form both a column name and a
                // description, so it is skipped rather than producing a column with no version
                // suffix.
                if (fullVersion == null || name == null)
                    continue;

                // Example: Name "Version_6" with FullVersion "62" gives column ucAccountName62 and
                // description "Account name Version 6"; the description still passes through the
                // 50-character check in AddUDF.
                name = name.Replace("_", " ");
                AddUDF("ucAccountName" + fullVersion, "Account name " + name, "Accounts", UdfDataType.String, 0, 91, 0, "varchar(91)", "Mapping");
            }


            // Lookup fields carry their choices as one semicolon-separated string in the last
            // argument, which is stored as cLookupOptions; the default value here is an empty
            // string rather than 0.
            AddUDF("ulFACondition", "Condition", "_btblFAAsset", UdfDataType.Lookup, 1, 30, "", "varchar(100)", "Default", "Good;Poor;Very Good;Fair");
        }


        #region General

        /// <summary>
        /// Matches the column in sys.columns of the table that Object_ID resolves. A null name
        /// becomes an empty string, for which Object_ID gives NULL and no row matches, so the
        /// result is false.
        /// </summary>
        public bool DoesUDFExist(string columnName, string tableName)
        {
            const string sql = @"select * from sys.columns 
		where Name = @ColumnName and Object_ID = Object_ID(@TableName)";
            return Core.Database.FillTable(sql, new Dictionary<string, object>
            {
                {"@ColumnName", columnName ?? string.Empty},
                {"@TableName", tableName ?? string.Empty}
            }).Rows.Count > 0;
        }

        public void AddUDF(string columnName, string fieldDesc, string tableName, UdfDataType fieldType,
            int index, int fieldSize, object defaultValue, string columnType, string pageName,
            string lookupOptions = "")
        {
            // Only the physical column is checked, so a column that already exists is skipped even
            // when it has no dictionary row.
            if (DoesUDFExist(columnName, tableName))
            {
                return;
            }

            // For example, a 51-character description stops here with an error naming the column.
            // Neither the column nor the dictionary row is created, and CreateUDFs carries on with
            // the next field.
            if(fieldDesc.Length > 50)
            {
                Core.Dialogs.ShowError(string.Format("Field description field exceeds maximum size of 50 characters, \r\nplease update udf: {0}. It is recommended to stay under the 40 character limit.", columnName));
                return;
            }

            // ALTER TABLE cannot take table, column or type as SQL parameters, so these three are
            // spliced into {0}, {1} and {2}; every other value travels in the parameter
            // dictionary.
            var addUDFQuery = string.Format(GetAddUDFQuery, tableName, columnName, columnType);

            var parameters = new Dictionary<string, object>
            {
                {"@ColumnName", columnName},
                {"@FieldDesc", fieldDesc},
                {"@TableName", tableName},
                {"@FieldType", (int) fieldType},
                {"@FieldIndex", index},
                {"@FieldSize", fieldSize},
                {"@DefaultValue", defaultValue},
                {"@ColumnType", columnType},
                {"@PageName", pageName},
                {"@LookupOptions", lookupOptions}

            };
            // Column creation, the dictionary insert and the view refresh run as one batch, in
            // that order.
            Core.Database.Run(addUDFQuery, parameters);
        }

        #endregion

        #region SQL

        /// <summary>
        /// The script fixes ForceValue 0, FieldDecimals 2, ModuleOptions 0 and PageIndex 0 for
        /// every field. After adding the column it refreshes a named set of GL views, then walks
        /// every view in sys.views so that views selecting all columns pick up the new one. Each
        /// refresh sits in TRY/CATCH, so a view that fails yields an error result row and the loop
        /// moves on.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private string GetAddUDFQuery
        {
            get
            {
                return @"

DECLARE @RC int
--DECLARE @ColumnType varchar(64)
DECLARE @AllowNull bit
--DECLARE @DefaultValue varchar(64)
DECLARE @Indexed bit
--DECLARE @FieldSize int
--DECLARE @FieldIndex int
--DECLARE @LookupOptions varchar(max)
DECLARE @ForceValue bit
DECLARE @PageIndex int
--DECLARE @PageName varchar(50)
DECLARE @FieldDecimals int
DECLARE @ModuleOptions int

--SETTING VARIABLES:

--CREATE COLUMN:
ALTER TABLE {0} ADD {1} {2}

--SELECT @LookupOptions = ''
--END of most important variables
SELECT @ForceValue = 0
--SELECT @PageName = 'Default'
SELECT @FieldDecimals = 2 
SELECT @ModuleOptions = 0
SELECT @PageIndex = 0
--SELECT @FieldType = 0 --5 for lookup, 0 for string
--SELECT @FieldSize = 30
--SELECT @FieldIndex = 1
--SELECT @ColumnType = 'varchar(100)'
SELECT @AllowNull = 1
--SELECT @DefaultValue = ''
SELECT @Indexed = 0
--END OF VARIABLES


--EXECUTE @RC = [_uspAddColumn] 
--   @TableName
--  ,@ColumnName
--  ,@ColumnType
--  ,@AllowNull
--  ,@DefaultValue
--  ,@Indexed
--END of Creating Column

--INSERT INTO _rtblUserDict:
INSERT INTO [_rtblUserDict]
		([cFieldName]
		,[cFieldDescription]
		,[iFieldType]
		,[iFieldSize]
		,[iFieldIndex]
		,[cTableName]
		,[cLookupOptions]
		,[bForceValue]
		,[cDefaultValue]
		,[iPageIndex]
		,[cPageName]
		,[iFieldDecimals]
		,[iModuleOptions])
	VALUES
		(@ColumnName
		,@FieldDesc
		,@FieldType
		,@FieldSize
		,@FieldIndex
		,@TableName
		,@LookupOptions
		,@ForceValue
		,@DefaultValue
		,@PageIndex
		,@PageName
		,@FieldDecimals
		,@ModuleOptions)
--END of Insert into _rtblUserDict




EXEC SP_REFRESHVIEW '_evGLAccountsFull'
EXEC SP_REFRESHVIEW '_evGLAccountBalancesFull'
EXEC SP_REFRESHVIEW '_evGLAccountsAnnualOpeningBalances'
EXEC SP_REFRESHVIEW '_bvGLAccountsFinancial'
--EXEC SP_REFRESHVIEW '_bvGLAccountBudgetsFull'
--EXEC SP_REFRESHVIEW '_bvGLAccountsPeriodMovement'
EXEC SP_REFRESHVIEW '_bvGLTransactionsFull'
EXEC SP_REFRESHVIEW '_bvGLTransactionsHistFull'

--REFRESHING VIEWS AFTER CREATING New Fields!:
DECLARE @ViewName VARCHAR(256)
DECLARE cViews CURSOR READ_ONLY FOR SELECT name from sys.views
OPEN cViews
FETCH NEXT FROM cViews INTO @ViewName
WHILE @@FETCH_STATUS != -1
BEGIN
BEGIN TRY		
	EXEC SP_REFRESHVIEW @ViewName
	PRINT 'View ''' + @ViewName + ''' has been refreshed.'
END TRY
BEGIN CATCH
	BEGIN
		SELECT
		@ViewName as ViewName
		,ERROR_NUMBER() AS ErrorNumber
		,ERROR_SEVERITY() AS ErrorSeverity
		,ERROR_STATE() AS ErrorState
		,ERROR_PROCEDURE() AS ErrorProcedure
		,ERROR_LINE() AS ErrorLine
		,ERROR_MESSAGE() AS ErrorMessage;
	END
END CATCH
FETCH NEXT FROM cViews INTO @ViewName
END
CLOSE cViews
DEALLOCATE cViews



--END of : REFRESHING VIEWS AFTER CREATING New Fields!
";
            }
        }

        #endregion

        /// <summary>
        /// Members reach iFieldType through the (int) cast in AddUDF, so String is 0, Integer 1,
        /// Double 2, Date 3, TrueFalse 4 and Lookup 5; reordering or inserting members changes the
        /// stored values.
        /// </summary>
        public enum UdfDataType
        {
            String,
            Integer,
            Double,
            Date,
            TrueFalse,
            Lookup
        }
    }
}
