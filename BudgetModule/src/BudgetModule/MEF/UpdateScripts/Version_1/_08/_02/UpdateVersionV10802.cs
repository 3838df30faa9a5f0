/*
 * Runs the 1.08.02 step for database version 12. Its script list is empty, and its schema changes
 * happen inside CanRunUpdateScripts instead. That method adds four unique constraints one at a
 * time, each in its own try block. When one fails, it emails the support address with the database
 * and server names and rethrows. So the first failing constraint stops the method, later
 * constraints are not attempted, and true is returned only after all four succeed.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;
using TorviVan.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._02
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10802 : UpdateVersion
    {
        public UpdateVersionV10802() : base()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // Left empty, so the runner has no scripts to run for this version.
            UpdateScripts = new List<IUpdateScripts>();
        }

        public override string ApplicationVersion => "1.08.02";

        public override int DatabaseVersion => 12;

        /// <summary>
        /// Either returns true or throws; it never returns false.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            #region try to update unique columns
            try // try to alter the table with unique
            {
                // Fails if BudgetLine already holds two rows with the same BudgetYearId and
                // AccountExtensionId pair, which sends the mail and skips the remaining
                // constraints.
                ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Run($@"
ALTER TABLE {new BudgetLine().TableName}
ADD UNIQUE (BudgetYearId, AccountExtensionId);");
            }
            catch (Exception)
            {
                // The body gives the database and server names from the current connection so the
                // failing installation can be identified, and the subject names this version.
                MailHelper.MailMessage(
                    "Database: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Database
                    + "\r\non server: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Server +
                    "\r\nFailed the upgrade which puts a unique constrained on the Budget line table. " +
                    "\r\nPlease contact to municipality to check what to do and fix it", new[] { "support@budget-updates.example", }, "Update V1.08.02 failed", "");
                // The bare throw rethrows the caught exception with its original stack trace, so
                // the caller sees the real SQL error after the mail is sent.
                throw;
            }
            try // try to alter the table with unique
            {
                // Runs two statements in one call: Name is first made NOT NULL with length 91,
                // then made unique. Any existing NULL or duplicate name makes this block fail.
                ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Run($@"ALTER TABLE {new AccountExtension(ModelCoreProviderHelper.CoreFetcher.Invoke()).TableName} alter column Name varchar(91) NOT NULL;

ALTER TABLE {new AccountExtension(ModelCoreProviderHelper.CoreFetcher.Invoke()).TableName}
ADD UNIQUE (Name);");
            }
            catch (Exception)
            {
                MailHelper.MailMessage(
                    "Database: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Database
                    + "\r\non server: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Server +
                    "\r\nFailed the upgrade which puts a unique constrained on the account extention table. " +
                    "\r\nPlease contact to municipality to check what to do and fix it", new[] { "support@budget-updates.example", }, "Update V1.08.02 failed", "");
                throw;
            }
            try // try to alter the table with unique
            {
                // Allows at most one BudgetHeader row per SdbipId.
                ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Run($@"
ALTER TABLE {new BudgetHeader().TableName}
ADD UNIQUE (SdbipId);");
            }
            catch (Exception)
            {
                MailHelper.MailMessage(
                    "Database: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Database
                    + "\r\non server: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Server +
                    "\r\nFailed the upgrade which puts a unique constrained on the budget header table. " +
                    "\r\nPlease contact to municipality to check what to do and fix it", new[] { "support@budget-updates.example", }, "Update V1.08.02 failed", "");
                throw;
            }
            try // try to alter the table with unique
            {
                // Makes the SdbipGoalsId and BudgetTypeId pair unique across BudgetYear rows.
                ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Run($@"
ALTER TABLE {new BudgetYear().TableName}
ADD UNIQUE (SdbipGoalsId, BudgetTypeId);");
            }
            catch (Exception)
            {
                MailHelper.MailMessage(
                    "Database: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Database
                    + "\r\non server: " + ModelCoreProviderHelper.CoreFetcher.Invoke().Database.Connection.Server +
                    "\r\nFailed the upgrade which puts a unique constrained on the budget year table. " +
                    "\r\nPlease contact to municipality to check what to do and fix it", new[] { "support@budget-updates.example", }, "Update V1.08.02 failed", "");
                throw;
            }
            #endregion

            // Reached only when all four ALTER statements ran without throwing.
            return true;
        }
    }
}
