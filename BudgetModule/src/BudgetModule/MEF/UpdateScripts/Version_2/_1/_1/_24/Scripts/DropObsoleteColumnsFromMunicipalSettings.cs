using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._24.Scripts
{
	/// <summary>
	/// Removes every primary-key and unique constraint from the municipal settings table, then
	/// drops the CreationDate and LastUpdateDate columns if they are present.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class DropObsoleteColumnsFromMunicipalSettings : IUpdateScripts
    {
		#region Interface members

		/// <summary>
		/// Runs last, after the procedures are recreated.
		/// </summary>
		public int UpdateScriptRunOrder { get { return 5; } }

		public string UpdateScriptName
		{
			get { return "Drop obsolete columns from the municipal settings table"; }
		}

		public string UpdateScriptQuery
		{
			get
			{
				// Constraints are dropped before the columns because a column that is part of a
				// key or unique constraint cannot be dropped. The loop removes each handled name
				// from #Temp, so it ends once the table is empty. The CAST to varchar(128) keeps
				// the full constraint name.
				return 
@"
-- DECLARE #Temp table and variables
CREATE TABLE #Temp
(
	Name sysname
)
DECLARE @Name sysname
DECLARE @SQL varchar(max)

-- Get the constraints currently on the MunicipalSettings table
INSERT INTO #Temp 
SELECT name  
FROM sys.objects  
WHERE (type = 'UQ' OR type = 'PK' ) AND OBJECT_NAME(parent_object_id) = N'_as_DORDERA_MunicipalSettings'

-- Delete these constraints
WHILE EXISTS ( SELECT * FROM #Temp )
BEGIN
	SELECT TOP 1 @Name = Name FROM #Temp

	SELECT @SQL = 'ALTER TABLE dbo._as_DORDERA_MunicipalSettings DROP CONSTRAINT ' + CAST(@Name AS varchar(128))

	EXECUTE (@SQL)

	DELETE FROM #Temp WHERE @Name = Name
END	

DROP TABLE #Temp

IF EXISTS (
	SELECT * FROM INFORMATION_SCHEMA.COLUMNS
	WHERE TABLE_NAME = '_AS_DORDERA_MunicipalSettings'
	AND COLUMN_NAME = 'CreationDate'
)
BEGIN
	ALTER TABLE _AS_DORDERA_MunicipalSettings
	DROP COLUMN CreationDate
END 

IF EXISTS (
	SELECT * FROM INFORMATION_SCHEMA.COLUMNS
	WHERE TABLE_NAME = '_AS_DORDERA_MunicipalSettings'
	AND COLUMN_NAME = 'LastUpdateDate'
)
BEGIN
	ALTER TABLE _AS_DORDERA_MunicipalSettings
	DROP COLUMN LastUpdateDate
END";
			}
		}

		public Dictionary<string, object> Parameters
		{
			get { return new Dictionary<string, object>(); }
		}

		#endregion

    }
}
