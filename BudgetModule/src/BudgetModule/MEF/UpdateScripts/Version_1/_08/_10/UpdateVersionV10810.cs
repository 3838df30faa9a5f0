/*
 * Registers no scripts for application version 1.08.10 and database version 17; instead
 * CanRunUpdateScripts alters three diagnostic stored procedures, the base _as_AddDiagnostic first
 * and then the two wrappers that call it. Each ALTER runs in its own try block; a failure sends a
 * mail naming the database and server and then rethrows, so the remaining ALTERs are skipped and
 * the method returns true only when all three succeed. The procedure bodies are held in the three
 * string constants at the end of the class.
 */
using static Lordenix.Helpers.ModelCoreProviderHelper;
using Lordenix.Helpers.Update.Abstracts;
using TorviVan.Helpers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._10
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10810 : UpdateVersion
    {
        public UpdateVersionV10810()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>
            {
            };
        }

        public override string ApplicationVersion
        {
            get
            {
                return "1.08.10";
            }
        }
        public override int DatabaseVersion => 17;

        public override bool CanRunUpdateScripts()
        {
            // Altered first; the two wrappers below pass their arguments through to it, so they
            // depend on its parameter list.
            try
            {
                CoreFetcher.Invoke().Database.Run(AlterProcedureAddDiagnostic);
            }
            catch (System.Exception)
            {
                // Reads the database and server names from the current connection for the mail
                // body; each property access calls CoreFetcher again.
                MailHelper.MailMessage(
                        "Database: " + CoreFetcher.Invoke().Database.Connection.Database + "\r\n" +
                        "on server: " + CoreFetcher.Invoke().Database.Connection.Server + "\r\n" +
                        "Failed the upgrade which alters the _as_AddDiagnostic stored procedure.\r\n" +
                        "Please contact to municipality to check what to do and fix it",
                        new string[] { "support@budget.example" },
                        "Update V1.08.10 failed");
                // A bare throw rethrows the original exception with its stack trace, so the caller
                // sees the failure after the mail is sent and the next ALTER never runs.
                throw;

            }


            try
            {
                // Reached only after the base procedure was altered; failure handling matches the
                // block above apart from the procedure named in the mail.
                CoreFetcher.Invoke().Database.Run(AlterProcedureAddDiagnosticAction);
            }
            catch (System.Exception)
            {
                MailHelper.MailMessage(
                        "Database: " + CoreFetcher.Invoke().Database.Connection.Database + "\r\n" +
                        "on server: " + CoreFetcher.Invoke().Database.Connection.Server + "\r\n" +
                        "Failed the upgrade which alters the _as_AddDiagnosticAction stored procedure.\r\n" +
                        "Please contact to municipality to check what to do and fix it",
                        new string[] { "support@budget.example" },
                        "Update V1.08.10 failed");
                throw;

            }


            try
            {
                // Last of the three, with the same mail-then-rethrow handling.
                CoreFetcher.Invoke().Database.Run(AlterProcedureAddDiagnosticQuery);
            }
            catch (System.Exception)
            {
                MailHelper.MailMessage(
                        "Database: " + CoreFetcher.Invoke().Database.Connection.Database + "\r\n" +
                        "on server: " + CoreFetcher.Invoke().Database.Connection.Server + "\r\n" +
                        "Failed the upgrade which alters the _as_AddDiagnosticQuery stored procedure.\r\n" +
                        "Please contact to municipality to check what to do and fix it",
                        new string[] { "support@budget.example" },
                        "Update V1.08.10 failed");
                throw;

            }
            // Returned only when all three ALTERs succeeded; every failure path rethrows instead
            // of returning false.
            return true;
        }


        const string AlterProcedureAddDiagnostic = @"-- =============================================
-- Author:		Lordenix - Pat Example
-- Create date: 12-06-2017
-- Description:	This procedure adds a diagnostic query or action to a diagnostic batch; creates diagnostic batch if it doesn't exist
-- =============================================
ALTER PROCEDURE[dbo].[_as_AddDiagnostic]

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
		SELECT @BatchID = IDENT_CURRENT('dbo._as_DIAG_DiagnosticBatch');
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
END";

        const string AlterProcedureAddDiagnosticAction = @"-- =============================================
-- Author:		Lordenix - Pat Example
-- Create date: 12-06-2017
-- Description:	This procedure adds a diagnostic action to a diagnostic batch; creates diagnostic batch if it doesn't exist
-- =============================================
ALTER PROCEDURE [dbo].[_as_AddDiagnosticAction]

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
END";

        const string AlterProcedureAddDiagnosticQuery = @"-- =============================================
-- Author:		Lordenix - Pat Example
-- Create date: 12-06-2017
-- Description:	This procedure adds a diagnostic query to a diagnostic batch; creates diagnostic batch if it doesn't exist
-- =============================================
ALTER PROCEDURE [dbo].[_as_AddDiagnosticQuery]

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
END";
    }
}
