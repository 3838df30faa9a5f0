/*
 * Holds T-SQL scripts for three procedures that register a diagnostic under a named batch, and
 * hands them to the database layer. _as_AddDiagnostic does the work: it finds the batch by name or
 * creates it, then inserts the diagnostic row with that batch ID. The query and action procedures
 * only fix the type code, 1 or 2 as in DiagnosticType, and forward their other parameters to it.
 * CreateStoredProcedures pairs each script with its procedure name and passes all three in one
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix;

namespace Diagnostics.BLL.MEF
{
    internal static class StoredProcedures
    {
        const string AddDiagnostic = @"-- =============================================
-- Author:		Lordenix - Jane Doe
-- Create date: 12-06-2017
-- Description:	This procedure adds a diagnostic query or action to a diagnostic batch; creates diagnostic batch if it doesn't exist
-- =============================================
CREATE PROCEDURE[dbo].[_as_AddDiagnostic]

		@Name nvarchar(256),
	@Type int,
	@Query nvarchar(max) = '',
	@ActionID uniqueidentifier = '00000000-0000-0000-0000-000000000000',
	@BatchName nvarchar(256),
	@ScheduleMinutes int = 0, -- time between runs of this batch, expressed in Minutes
	@DiagnosticAddresses nvarchar(256) = '',
	@BatchAddresses nvarchar(256) = '',
	@NotificationType int = 0
AS
BEGIN
	-- SET NOCOUNT ON added to prevent extra result sets from
	-- interfering with SELECT statements.
	SET NOCOUNT ON;

		DECLARE @BatchIDs as Table(
			id int
	
			);

	-- fill table with the batch ID of the batch by the given name if it exists
	-- this is a table with 1 or 0 rows(normally)
	INSERT INTO @BatchIDs
	SELECT db.ID FROM[dbo].[_as_DIAG_DiagnosticBatch]
		db
   WHERE db.Name LIKE @BatchName;

	-- variable for the single batch ID, which will surely exist after the next IF/ELSE
	DECLARE @BatchID as int;

	IF(SELECT COUNT(*) FROM @BatchIDs) = 0 BEGIN
		-- create batch if none by the given name exists
		INSERT INTO[dbo].[_as_DIAG_DiagnosticBatch] (CreationDate, LastUpdateDate, Name, EmailAddresses, NextRunDate, Schedule, NotificationType)
		VALUES(GETDATE(), GETDATE(), @BatchName, @BatchAddresses, GETDATE(), CAST(@ScheduleMinutes as bigint)* 600000000, @NotificationType);
		-- use batch ID of the row just created
		SELECT @BatchID = SCOPE_IDENTITY();
		END
		ELSE BEGIN
		-- use found batch ID if the batch existed
		SELECT @BatchID = (SELECT MAX(id) FROM @BatchIDs)
		-- caution: highest ID will be used if multiple batches by the same name exist
	END
	
	-- insert diagnostic with the batch ID that was found or created
	INSERT INTO[dbo].[_as_DIAG_Diagnostic]
	(CreationDate, LastUpdateDate, Name, DiagnosticType, Query, ActionControllerGuid, DiagnosticBatchId, AdditionalInfo, EmailAddresses, NotificationType)
	VALUES(GETDATE(), GETDATE(), @Name, @Type, @Query, @actionID, @BatchID, '', @DiagnosticAddresses, @NotificationType);
END
";

        const string AddDiagnosticQuery = @"-- =============================================
-- Author:		Lordenix - Jane Doe
-- Create date: 12-06-2017
-- Description:	This procedure adds a diagnostic query to a diagnostic batch; creates diagnostic batch if it doesn't exist
-- =============================================
CREATE PROCEDURE [dbo].[_as_AddDiagnosticQuery]

	@Name nvarchar(256),
	@Query nvarchar(max), 
	@BatchName nvarchar(256),
	@ScheduleMinutes int = 0, -- time between runs of this batch, expressed in Minutes
	@DiagnosticAddresses nvarchar(256) = '',
	@BatchAddresses nvarchar(256) = '',
	@NotificationType int = 0
AS
BEGIN
	EXEC [dbo].[_as_AddDiagnostic]
		@Name = @Name,
		@Type = 1,
		@Query = @Query,
		@BatchName = @BatchName,
		@ScheduleMinutes = @ScheduleMinutes,
		@DiagnosticAddresses = @DiagnosticAddresses,
		@BatchAddresses = @BatchAddresses,
		@NotificationType = @NotificationType
END
";


        const string AddDiagnosticAction = @"
-- =============================================
-- Author:		Lordenix - Jane Doe
-- Create date: 12-06-2017
-- Description:	This procedure adds a diagnostic action to a diagnostic batch; creates diagnostic batch if it doesn't exist
-- =============================================
CREATE PROCEDURE [dbo].[_as_AddDiagnosticAction]

	@Name nvarchar(256),
	@ActionID uniqueidentifier,
	@BatchName nvarchar(256),
	@ScheduleMinutes int = 0, -- time between runs of this batch, expressed in Minutes
	@DiagnosticAddresses nvarchar(256) = '',
	@BatchAddresses nvarchar(256) = '',
	@NotificationType int = 0
AS
BEGIN
	EXEC [dbo].[_as_AddDiagnostic]
		@Name = @Name,
		@Type = 2,
		@Query = '',
		@ActionID = @ActionId,
		@BatchName = @BatchName,
		@ScheduleMinutes = @ScheduleMinutes,
		@DiagnosticAddresses = @DiagnosticAddresses,
		@BatchAddresses = @BatchAddresses,
		@NotificationType = @NotificationType
END
";
        /// <summary>
        /// Collects the scripts keyed by procedure name; each key matches the name in its script's
        /// CREATE PROCEDURE line, and a repeated key would make Add throw.
        /// </summary>
        public static void CreateStoredProcedures(LordenixCore core)
        {

            // stored procs add to diag batch - if batch name doesn't exist, one will be created
            Dictionary<string, string> procedures = new Dictionary<string, string>();
            procedures.Add("_as_AddDiagnostic", StoredProcedures.AddDiagnostic);
            procedures.Add("_as_AddDiagnosticAction", StoredProcedures.AddDiagnosticAction);
            procedures.Add("_as_AddDiagnosticQuery", StoredProcedures.AddDiagnosticQuery);
            core.Database.CheckandCreateDatabaseFunctions(procedures);


        }
    }
}
