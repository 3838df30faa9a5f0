/*
 * Defines an update script that makes sure the service mapping table exists and has an
 * NTDescription column. It creates the table when it is missing and adds the column to an older
 * table that lacks it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    [ExcludeFromCodeCoverage]
    public class EnsureServiceMappingNTDescriptionExists : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 8; }
        }

        public string UpdateScriptName
        {
            get { return "Ensures that the NT Description column exists on the ServiceMapping table"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // COL_LENGTH returns NULL when the table or the column is missing. The first check
                // creates the whole table, including NTDescription, so on a new database the
                // second check then finds the column and skips the ALTER.
                return @"
		
IF COL_LENGTH('_AS_DORDERA_ServiceMapping', 'TrCode') IS NULL
BEGIN
	CREATE TABLE _AS_DORDERA_ServiceMapping
		(
			ID INT IDENTITY(1,1),
			TrCode  varchar(100),
			ServiceNumber Varchar(5),
			NTDescription Varchar(1000)
		)
END

IF COL_LENGTH('_AS_DORDERA_ServiceMapping', 'NTDescription') IS NULL
BEGIN
    ALTER TABLE _AS_DORDERA_ServiceMapping ADD NTDescription Varchar(1000)
END";
            }
        }

        public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
    }
}
