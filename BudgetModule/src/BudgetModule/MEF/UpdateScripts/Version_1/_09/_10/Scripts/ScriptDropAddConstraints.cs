using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts
{
    /// <summary>
    /// Swaps the old uniqueness rules for ones that include SCOAVersion, so the same name, code or
    /// segment combination can appear once in each version. The old UQ constraints are found by
    /// table, not by name, because their names are not known in advance. Each name is quoted with
    /// QUOTENAME and dropped one at a time through dynamic SQL. The two ALTERs that follow each
    /// loop have no existence guard, so a second run depends on the loop having dropped them first.
    /// The later guards check constraint names across the whole database, not per table. Because
    /// NameScoaUnique and CodeScoaUnique were just added to the base tables, the all-versions tables
    /// use their own names for those rules, as a constraint name must be unique within the schema.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ScriptDropAddConstraints : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            // Runs before the sync at order 12, so the copied data must meet these constraints.
            get { return 11; }
        }

        public string UpdateScriptName
        {
            get {return "Drops constraints and adds new ones with ScoaVersion"; }
        }

        public string UpdateScriptQuery
        {
            get { return @"-- DECLARE #Temp table and variables
CREATE TABLE #Temp
(
	Name sysname
)
DECLARE @Name sysname
DECLARE @SQL varchar(max)

-- Get the constraints to delete from Account Extension
INSERT INTO #Temp 
SELECT name  
FROM sys.objects  
WHERE type = 'UQ' AND OBJECT_NAME(parent_object_id) = N'_as_DORDERA_AccountExtension'

-- Delete these constraints
WHILE EXISTS ( SELECT * FROM #Temp )
BEGIN
	SELECT TOP 1 @Name = Name FROM #Temp

	SELECT @SQL = 'ALTER TABLE dbo._as_DORDERA_AccountExtension DROP CONSTRAINT ' + QUOTENAME(@Name)

	EXECUTE (@SQL)

	DELETE FROM #Temp WHERE @Name = Name
END	

-- Add new constraints to Account Extension
ALTER TABLE dbo._as_DORDERA_AccountExtension
ADD CONSTRAINT NameScoaUnique UNIQUE ( Name, SCOAVersion )

ALTER TABLE dbo._as_DORDERA_AccountExtension
ADD CONSTRAINT SegmentModelsScoaUnique UNIQUE ( SegmentModel0Id, SegmentModel1Id, SegmentModel2Id, SegmentModel3Id, SegmentModel4Id, SegmentModel5Id, SegmentModel6Id, SCOAVersion )

-- Drop the constraints from Segment Model
INSERT INTO #Temp 
SELECT name  
FROM sys.objects  
WHERE type = 'UQ' AND OBJECT_NAME(parent_object_id) = N'_as_DORDERA_SegmentModel'

WHILE EXISTS ( SELECT * FROM #Temp )
BEGIN
	SELECT TOP 1 @Name = Name FROM #Temp

	SELECT @SQL = 'ALTER TABLE dbo._as_DORDERA_SegmentModel DROP CONSTRAINT ' + QUOTENAME(@Name)

	EXECUTE (@SQL)

	DELETE FROM #Temp WHERE @Name = Name
END	

DROP TABLE #Temp

-- Add constraints to Segment Mdoel

ALTER TABLE dbo._as_DORDERA_SegmentModel
ADD CONSTRAINT CodeScoaUnique UNIQUE ( Code, SCOAVersion )

IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name='NodeGuidInternalBreakDownNumberScoaUnique' AND object_id = OBJECT_ID('dbo._as_DORDERA_SegmentModel') )
BEGIN 
CREATE UNIQUE NONCLUSTERED INDEX NodeGuidInternalBreakDownNumberScoaUnique
ON dbo._as_DORDERA_SegmentModel ( NodeGuid, InternalBreakDownNumber, SCOAVersion )
WHERE SegmentNumber != 6
END

IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name='NodeGuidDescriptionScoaUnique' AND object_id = OBJECT_ID('dbo._as_DORDERA_SegmentModel') )
BEGIN 
CREATE UNIQUE NONCLUSTERED INDEX NodeGuidDescriptionScoaUnique
ON dbo._as_DORDERA_SegmentModel ( NodeGuid, Description, SCOAVersion )
WHERE SegmentNumber != 6
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='MasterSubScoaUnique' )
BEGIN
-- add constraints to accounts all versions
ALTER TABLE dbo._as_DORDERA_AccountsAllVersions
ADD CONSTRAINT MasterSubScoaUnique UNIQUE ( Master_Sub_Account, SCOAVersion )
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='AccountLinkScoaUnique' )
BEGIN
ALTER TABLE dbo._as_DORDERA_AccountsAllVersions
ADD CONSTRAINT AccountLinkScoaUnique UNIQUE ( AccountLink, SCOAVersion )
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='NameScoaUniqueAllVersions' )
BEGIN
-- add AccountExtensionaallVersions constraints
ALTER TABLE dbo._as_DORDERA_AccountExtensionAllVersions
ADD CONSTRAINT NameScoaUniqueAllVersions UNIQUE ( Name, SCOAVersion )
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='AccountExtensionScoaUnique' )
BEGIN
ALTER TABLE dbo._as_DORDERA_AccountExtensionAllVersions
ADD CONSTRAINT AccountExtensionScoaUnique UNIQUE ( AccountExtensionId, SCOAVersion )
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='SegmentModelCodesScoaUnique' )
BEGIN
ALTER TABLE dbo._as_DORDERA_AccountExtensionAllVersions
ADD CONSTRAINT SegmentModelCodesScoaUnique UNIQUE ( SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code, SegmentModel5Code, SegmentModel6Code, SCOAVersion )
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='SegmentModelGuidsScoaUnique' )
BEGIN
ALTER TABLE dbo._as_DORDERA_AccountExtensionAllVersions
ADD CONSTRAINT SegmentModelGuidsScoaUnique UNIQUE ( SegmentModel0Guid, SegmentModel1Guid, SegmentModel2Guid, SegmentModel3Guid, SegmentModel4Guid, SegmentModel5Guid, SegmentModel6Code, SCOAVersion )
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='CodeScoaUniqueAllVersions' )
BEGIN
-- add Segment model all versions constraints
ALTER TABLE dbo._as_DORDERA_SegmentModelAllVersions
ADD CONSTRAINT CodeScoaUniqueAllVersions UNIQUE ( Code, SCOAVersion )
END

IF NOT EXISTS (SELECT *  FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME ='NodeGuidInternalBreakDownScoaUnique' )
BEGIN
ALTER TABLE dbo._as_DORDERA_SegmentModelAllVersions
ADD CONSTRAINT NodeGuidInternalBreakDownScoaUnique UNIQUE ( NodeGuid, InternalBreakDownNumber, SCOAVersion )
END"; }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
