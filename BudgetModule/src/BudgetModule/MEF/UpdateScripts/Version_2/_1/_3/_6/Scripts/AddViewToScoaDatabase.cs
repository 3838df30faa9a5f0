/*
 * Defines an update script that recreates a view in the SCOA database. The view turns the
 * description columns of SCOA version 3 schedule mappings into one row per description. Through
 * ICustomDatabaseScript the script is sent to the database that ScoaDatabaseHelper returns, not
 * the default one. Through IBatchScript it is marked as batch-separated, because its text contains
 * GO separators.
 */
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Helpers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._6.Scripts
{
    [ExcludeFromCodeCoverage]
    public class AddViewToScoaDatabase : IUpdateScripts, ICustomDatabaseScript, IBatchScript
    {
        public int UpdateScriptRunOrder
        {
            get { return 1; }
        }

        public string UpdateScriptName
        {
            get { return "Adds the _as_DORDERA_V_A1ScheduleMapping view for SCOA 6.3 if it does not yet exist"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // Any existing view is dropped and then created again, so a rerun replaces it.
                // UNPIVOT turns each non-empty description column into a row labelled "ColumnName
                // - value". ScoaType is the first two characters of the joined account number, or
                // NULL when no SCOA_V6_3 row matches.
                return @"IF (OBJECT_ID(N'_as_DORDERA_V_A1ScheduleMapping6_3') IS NOT NULL)
DROP VIEW _as_DORDERA_V_A1ScheduleMapping6_3
GO
SET ANSI_NULLS ON
GO

SET QUOTED_IDENTIFIER ON
GO

CREATE View [dbo].[_as_DORDERA_V_A1ScheduleMapping6_3]
as
SELECT        
unpvt.SCOAID,
unpvt.Mappings + ' - ' + unpvt.Mapping AS mapping,
LEFT(S.Accountnumber, 2) AS ScoaType
FROM 
(SELECT * from _as_DORDERA_AScheduleMapping where scoaVersion = 3) M 
UNPIVOT (Mapping FOR Mappings IN 
    (
    A2ADescription,
    A4Description,
    A5Description,
    A6Description,
    A7Description,
    A9Description,
    IUDFDescription,
    MTSFDescription,
    SA34ADescription, 
    SA34BDescription,
    SA34CDescription,
    SA34DDescription,
    SA34EDescription)) AS unpvt 
    LEFT JOIN SCOA.dbo.SCOA_V6_3 S ON S.SCOAId = unpvt.SCOAID
WHERE        Mapping <> ''";
            }
        }

        public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }

        public IDatabaseObject CustomDatabase
        {
            get
            {
                // A new helper resolves the SCOA database from the core fetcher each time this
                // property is read.
                return new ScoaDatabaseHelper().GetScoaDb(ModelCoreProviderHelper.CoreFetcher());
            }
        }

        /// <summary>
        /// True, because the query holds GO separators, and GO is a client batch separator that is
        /// not valid T-SQL.
        /// </summary>
        public bool IsBatchScript { get { return true; } }
    }
}
