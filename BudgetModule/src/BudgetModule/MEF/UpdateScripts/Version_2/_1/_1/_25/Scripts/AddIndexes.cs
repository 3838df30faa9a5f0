/*
 * Supplies one update script that adds nonclustered indexes to budget tables in the current
 * database and to the SCOA_V6_2 and SCOA_V6_3 tables in the separate SCOA database. Each CREATE
 * INDEX is preceded by a lookup of the index name, so indexes that already exist are skipped and
 * the batch can run again without error. The script takes no parameters.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._25.Scripts
{
    [ExcludeFromCodeCoverage]
    public class AddIndexes : IUpdateScripts
    {
        #region Interface members

        public int UpdateScriptRunOrder { get { return 1; } }

        public string UpdateScriptName
        {
            get { return "Add indeces to the DORDERA datatables to increase performance"; }
        }

        public string UpdateScriptQuery
        {
			get
			{
            	// The existence checks match sys.indexes by index name only, not by table. An
            	// index with the same name on any table in that database therefore also causes the
            	// CREATE to be skipped. The SCOA checks read [SCOA].sys.indexes rather than the
            	// local catalog, because those indexes are created through three-part names such
            	// as SCOA.[DBO].[_as_DORDERA_AScheduleMapping] in the other database. INCLUDE
            	// columns, such as AccountId on the Status index and SdbipGoalsId and BudgetTypeId
            	// on the IsActiveBudget index, are stored in the index leaf. Queries that filter
            	// on the key and read only those columns then need not read the base table.
            	return 
@"IF NOT EXISTS( SELECT *  FROM sys.indexes  WHERE name='ix__as_DORDERA_SegmentModelAllVersions_SCOAVersionCode') BEGIN
	CREATE NONCLUSTERED INDEX ix__as_DORDERA_SegmentModelAllVersions_SCOAVersionCode ON _as_DORDERA_SegmentModelAllVersions ( [SCOAVersion],[Code] ) ;
END

IF NOT EXISTS( SELECT *  FROM sys.indexes  WHERE name='ix__as_DORDERA_AccountExtension_Status') BEGIN
	CREATE NONCLUSTERED INDEX ix__as_DORDERA_AccountExtension_Status ON _as_DORDERA_AccountExtension ( [Status] ) INCLUDE ([AccountId]);
END

IF NOT EXISTS( SELECT *  FROM sys.indexes  WHERE name='ix__as_DORDERA_AccountExtension_SdbipId') BEGIN
	CREATE NONCLUSTERED INDEX ix__as_DORDERA_AccountExtension_SdbipId ON _as_DORDERA_AccountExtension ( [SdbipId] ) ;
END

IF NOT EXISTS( SELECT *  FROM sys.indexes  WHERE name='ix_Accounts_uiSCOAVersion') BEGIN
	CREATE NONCLUSTERED INDEX ix_Accounts_uiSCOAVersion ON Accounts ( [uiSCOAVersion] ) ;
END

IF NOT EXISTS( SELECT *  FROM sys.indexes  WHERE name='ix__as_DORDERA_BudgetLine_AccountExtensionId') BEGIN
	CREATE NONCLUSTERED INDEX ix__as_DORDERA_BudgetLine_AccountExtensionId ON _as_DORDERA_BudgetLine ( [AccountExtensionId] ) ;
END

IF NOT EXISTS( SELECT *  FROM [SCOA].sys.indexes  WHERE name='ix__A1ScheduleMapping' ) BEGIN
	CREATE NONClUSTERED INDEX ix__A1ScheduleMapping ON SCOA.[DBO].[_as_DORDERA_AScheduleMapping] ([ScoaID],[SCOAVersion])
END

IF NOT EXISTS( SELECT *  FROM sys.indexes  WHERE name='ix__as_DORDERA_BudgetYear_IsActiveBudget') BEGIN
	CREATE NONCLUSTERED INDEX ix__as_DORDERA_BudgetYear_IsActiveBudget ON _as_DORDERA_BudgetYear ( [IsActiveBudget] ) INCLUDE ([SdbipGoalsId], [BudgetTypeId]);
END

IF NOT EXISTS( SELECT *  FROM  [SCOA].sys.indexes  WHERE name='ix__SCOA6_2_ID') BEGIN
	CREATE NONCLUSTERED INDEX ix__SCOA6_2_ID ON [SCOA].[dbo].[SCOA_V6_2] ( [ID] ) ;
END

IF NOT EXISTS( SELECT *  FROM  [SCOA].sys.indexes  WHERE name='ix__SCOA6_2_showInSelection_ID_IsVisible') BEGIN
	CREATE NONCLUSTERED INDEX ix__SCOA6_2_showInSelection_ID_IsVisible ON [SCOA].[dbo].[SCOA_V6_2] ( [showInSelection], [ID], [IsVisible] ) ;
END

IF NOT EXISTS( SELECT *  FROM  [SCOA].sys.indexes  WHERE name='ix__SCOA6_2_showInSelection_ParentID_IsVisible' ) BEGIN
	CREATE NONCLUSTERED INDEX ix__SCOA6_2_showInSelection_ParentID_IsVisible ON [SCOA].[dbo].[SCOA_V6_2] ( [showInSelection], [ParentID], [IsVisible] ) ;
END

IF NOT EXISTS( SELECT *  FROM  [SCOA].sys.indexes  WHERE name='ix__SCOA6_3_ID') BEGIN
	CREATE NONCLUSTERED INDEX ix__SCOA6_3_ID ON [SCOA].[dbo].[SCOA_V6_3] ( [ID] ) ;
END

IF NOT EXISTS( SELECT *  FROM  [SCOA].sys.indexes  WHERE name='ix__SCOA6_3_showInSelection_ID_IsVisible' ) BEGIN
	CREATE NONCLUSTERED INDEX ix__SCOA6_3_showInSelection_ID_IsVisible ON [SCOA].[dbo].[SCOA_V6_3] ( [showInSelection], [ID], [IsVisible] ) ;
END

IF NOT EXISTS( SELECT *  FROM  [SCOA].sys.indexes  WHERE name='ix__SCOA6_3_showInSelection_ParentID_IsVisible') BEGIN
	CREATE NONCLUSTERED INDEX ix__SCOA6_3_showInSelection_ParentID_IsVisible ON [SCOA].[dbo].[SCOA_V6_3] ( [showInSelection], [ParentID], [IsVisible] ) ;
END";
			}
        }

        /// <summary>
        /// A new empty dictionary is returned on every read, since the query uses no @ parameters.
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }

        #endregion
    }
}
