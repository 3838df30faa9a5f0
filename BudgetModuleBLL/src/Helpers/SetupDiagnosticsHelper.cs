/*
 * Registers two scheduled diagnostic actions in the database, each only when it is not yet
 * present. AddDiagnostics first reads the DatabaseVersion setting and stops when it is below 17.
 * For each action name, CheckExists counts rows in _as_DIAG_Diagnostic with that name, and the
 * matching registration script runs only when the count is zero. The two scripts differ only in
 * name, ActionID and batch name.
 */
using System;
using System.Collections.Generic;
using Lordenix;
using ElriDex.Models;

namespace BudgetModule.BLL.Helpers
{
    public class SetupDiagnosticsHelper
    {
        readonly LordenixCore Core;

        public SetupDiagnosticsHelper(LordenixCore core)
        {
            Core = core;
        }

        string AddDorderaValidationDiagnosticAction => @"DECLARE @RC int
DECLARE @Name nvarchar(256)
DECLARE @ActionID uniqueidentifier
DECLARE @BatchName nvarchar(256)
DECLARE @ScheduleMinutes int
DECLARE @DiagnosticAddresses nvarchar(256)
DECLARE @BatchAddresses nvarchar(256)
DECLARE @NotificationType int

-- TODO: Set parameter values here.

EXECUTE @RC = [dbo].[_as_AddDiagnosticAction] 
   @Name = 'DORDERA_Validation'
  ,@ActionID = 'AC6756EF-9A08-41D6-8770-C7BD0E9E7564'
  ,@BatchName = 'DORDERA'
  ,@ScheduleMinutes = 1440
  ,@DiagnosticAddresses = 'diagnostics@support.example'
  ,@BatchAddresses = ''
  ,@NotificationType = 1";




        /// <summary>
        /// Same registration for the PMS period action; its ActionID differs from the DORDERA one and
        /// both stay fixed.
        /// </summary>
        string AddPmsPeriodActionRunner => @"DECLARE @RC int
DECLARE @Name nvarchar(256)
DECLARE @ActionID uniqueidentifier
DECLARE @BatchName nvarchar(256)
DECLARE @ScheduleMinutes int
DECLARE @DiagnosticAddresses nvarchar(256)
DECLARE @BatchAddresses nvarchar(256)
DECLARE @NotificationType int

EXECUTE @RC = [dbo].[_as_AddDiagnosticAction] 
   @Name = 'PMS_PeriodAction'
  ,@ActionID = 'CD386B33-7103-4E9C-8AB3-B7EE1A9F8384'
  ,@BatchName = 'PMS'
  ,@ScheduleMinutes = 1440
  ,@DiagnosticAddresses = 'diagnostics@support.example'
  ,@BatchAddresses = ''
  ,@NotificationType = 1";



        public void AddDiagnostics()
        {
            // A NULL Value becomes 0 and so counts as below 17; version 16 returns at once, while
            // 17 or higher goes on to both checks.
            if (Core.Database.RunScalar<int>(@"SELECT COALESCE(Value, 0) FROM _as_USM_UpdateManagerSettings WHERE Name = 'DatabaseVersion'") < 17)
            {
                return;
            }

            if (!CheckExists("DORDERA_Validation"))
            {
                Core.Database.Run(AddDorderaValidationDiagnosticAction);
            }

            if (!CheckExists("PMS_PeriodAction"))
            {
                Core.Database.Run(AddPmsPeriodActionRunner);
            }
        }

        private bool CheckExists(string diagnosticName)
        {
            // COUNT returns exactly one row even when nothing matches, so Rows[0][0] is always
            // present; a null name is sent as an empty string.
            return Convert.ToInt32(Core.Database.FillTable(@"SELECT COALESCE(COUNT(ID), 0) FROM _as_DIAG_Diagnostic
WHERE Name = @Name", new Dictionary<string, object> { { "@Name", diagnosticName ?? string.Empty } }).Rows[0][0]) > 0;
        }
    }
}
