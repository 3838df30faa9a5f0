using System;
using System.Collections.Generic;
using System.Data;
using Lordenix.Data.Databases;
using Lordenix.Helpers.Extentions;

namespace Lordenix.DataAwareObject.AutoNumbering
{
	/// <summary>
	/// AutonumberController, this class is responsible for creating database functions and tables that
	/// handle the autonumbering of so many things within the Lordenix framework. It also contains methods
	/// for loading and previewing these models for the UI.
	/// </summary>
    public static class AutonumberController
    {
		/// <summary>
		/// GetModel - Fetches a model from the database and loads it into the model from the AutoNumberingModel
		/// based on the TypeName argument.
		/// </summary>
		/// <param name="core">The active LordenixCore</param>
		/// <param name="typeName">The type that is in the TypeName column in the database.</param>
		/// <returns>An AutoNumberingModel instance based on the requested type.</returns>
        public static AutoNumberingModel GetModel(LordenixCore core, string typeName)
        {
            AutoNumberingModel model = new AutoNumberingModel(core);
            model.LoadFromTypeName(typeName);

            return model;
        }

		/// <summary>
		/// GetPreviewCode - Executes the Stored Procedure that returns the current code from the model
		/// based on the type. It is then used to create a preview.
		/// </summary>
		/// <param name="core">Active Lordenix core.</param>
		/// <param name="typeName">The type name that should be loaded.</param>
		/// <returns></returns>
        public static string GetPreviewCode(LordenixCore core, string typeName)
        {
            string previewCode = @"
	-- declare @TypeName varchar(255) = 'IBTNumber'

	-- Declare all variables.
	declare @Number int;
	declare @Prefix varchar(10);
	declare @PostFix varchar(10);
	declare @PaddingCharacter varchar(1);
	declare @PaddingAmount int;
	declare @VarcharNumber varchar(30);

	-- Select the values from the datatable.
	select 
	@Number = CurrentNumber, 
	@PreFix = PreFix,
	@PostFix = PostFix,
	@PaddingCharacter = PaddingCharacter,
	@PaddingAmount = PostPadding
	from _as_AutoNumberingModel where TypeName = @TypeName;

	-- Preconvert the length number. We need this in 3 different places...
	set @VarcharNumber = CONVERT(VARCHAR(30), @Number);

	-- Check the length of the current number. We need this to make sure
	-- our padding doesn't truncate the actual number (1500 with path 3 = 500)
	IF LEN(@VarcharNumber) > @PaddingAmount 
	BEGIN
		set @PaddingAmount = LEN(@VarcharNumber);
	END

	print CONCAT(@PreFix, 
	CASE
		WHEN COALESCE(@PaddingAmount, 0) > 0 
			THEN RIGHT(REPLICATE(@PaddingCharacter, @PaddingAmount) + @VarcharNumber, @PaddingAmount)
		ELSE @VarcharNumber 
	END, @PostFix);

	select CONCAT(@PreFix, 
	CASE
		WHEN COALESCE(@PaddingAmount, 0) > 0 
			THEN RIGHT(REPLICATE(@PaddingCharacter, @PaddingAmount) + @VarcharNumber, @PaddingAmount)
		ELSE @VarcharNumber 
	END, @PostFix);
";
            DataTable dt = core.Database.FillTable(previewCode, new Dictionary<string, object>
            {
                {"@TypeName", typeName}
            });

            if (dt.Rows.Count == 0)
            {
                return "";
            }

            return dt.Rows[0].FieldOrDefault<string>(0);
        }

		/// <summary>
		/// Gets the autonumber method.
		/// </summary>
		/// <param name="typeName">Name of the type.</param>
		/// <param name="columnNameParameter">The column name parameter.</param>
		/// <returns></returns>
        public static AutoNumberMethodResult GetAutoNumberingMethod(string typeName, string columnNameParameter)
        {
            string method_param = GetTypeNameParameter(typeName);

            return new AutoNumberMethodResult(
                $@"
exec _as_AutoNumberFunction2 '{typeName?.Replace("'", "''")}', @Audit = {columnNameParameter} Output;
"
                , new KeyValuePair<string, string>(method_param, typeName));
        }

		/// <summary>
		/// Gets the name of the type name parameter.
		/// </summary>
		/// <param name="typeName">Name of the type.</param>
		/// <returns></returns>
        public static string GetTypeNameParameter(string typeName)
        {
            return $"@{typeName}AutoNumberParameter";
        }

		/// <summary>
		/// Creates the table and functions.
		/// </summary>
		/// <param name="core">The core.</param>
        public static void CreateTableAndFunction(LordenixCore core)
        {
            string autonumberingStoredProcedure = @"
-- =============================================
-- Author:		Sam Sample
-- Create date: 2016-04-21
-- Description:	Helper method to get the autonumber value query time.
-- =============================================
CREATE PROCEDURE [dbo].[_as_AutoNumberFunction2] 
(
	@TypeName varchar(255),
	@Audit varchar(255) OUTPUT
)
AS
BEGIN
	-- Declare all variables.
	declare @Number int;
	declare @Prefix varchar(10);
	declare @PostFix varchar(10);
	declare @PaddingCharacter varchar(1);
	declare @PaddingAmount int;
	declare @VarcharNumber varchar(30);

	BEGIN TRAN;

	-- Select the values from the datatable.
	select 
	@Number = CurrentNumber, 
	@PreFix = PreFix,
	@PostFix = PostFix,
	@PaddingCharacter = PaddingCharacter,
	@PaddingAmount = PostPadding
	from _as_AutoNumberingModel WITH (UPDLOCK, HOLDLOCK) where TypeName = @TypeName;

	-- Preconvert the length number. We need this in 3 different places...
	set @VarcharNumber = CONVERT(VARCHAR(30), @Number);

	-- Check the length of the current number. We need this to make sure
	-- our padding doesn't truncate the actual number (1500 with path 3 = 500)
	IF LEN(@VarcharNumber) > @PaddingAmount 
	BEGIN
		set @PaddingAmount = LEN(@VarcharNumber);
	END

	update _as_AutoNumberingModel set CurrentNumber = @Number + 1 where TypeName = @TypeName

	COMMIT TRAN;

	-- return REPLICATE(@PaddingCharacter, @PaddingAmount) + CONVERT(VARCHAR(30), @Number)
	-- return RIGHT(REPLICATE(@PaddingCharacter, @PaddingAmount) + CONVERT(VARCHAR(30), @Number), @PaddingAmount);

	print CONCAT(@PreFix, 
	CASE
		WHEN COALESCE(@PaddingAmount, 0) > 0 
			THEN RIGHT(REPLICATE(@PaddingCharacter, @PaddingAmount) + @VarcharNumber, @PaddingAmount)
		ELSE @VarcharNumber 
	END, @PostFix);

	set @Audit = CONCAT(@PreFix, 
	CASE
		WHEN COALESCE(@PaddingAmount, 0) > 0 AND @PaddingCharacter IS NOT NULL
			THEN RIGHT(REPLICATE(@PaddingCharacter, @PaddingAmount) + @VarcharNumber, @PaddingAmount)
		ELSE @VarcharNumber 
	END, @PostFix);
END

--declare @value as varchar(255)
--exec _as_AutoNumberFunction2 'test', @value
--select @value


";
            core.Database.CheckandCreateDatabaseFunctions(new Dictionary<string, string>
            {
                {"_as_AutoNumberFunction2", autonumberingStoredProcedure},
            });

        }

		/// <summary>
		/// Struct that holds information about genarting the autonumber method.
		/// </summary>
		public struct AutoNumberMethodResult
        {
			/// <summary>
			/// Initializes a new instance of the <see cref="AutoNumberMethodResult"/> struct.
			/// </summary>
			/// <param name="method">The method.</param>
			/// <param name="parameter">The parameter.</param>
            public AutoNumberMethodResult(string method, KeyValuePair<string, string> parameter)
            {
                this.method = method;
                this.parameter = parameter;
            }

			/// <summary>
			/// Gets or sets the method.
			/// </summary>
			/// <value>
			/// The method.
			/// </value>
            public string method { get; set; }

			/// <summary>
			/// Gets or sets the parameter.
			/// </summary>
			/// <value>
			/// The parameter.
			/// </value>
            public KeyValuePair<string, string> parameter { get; set; }
        }
    }
}
