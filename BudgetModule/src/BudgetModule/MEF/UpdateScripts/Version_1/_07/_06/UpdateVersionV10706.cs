/*
 * Has no scripts for database version 10. CanRunUpdateScripts itself alters the SegmentModel table
 * so that Code becomes varchar(25) NOT NULL, and adds a unique constraint on Code, both in one Run
 * call. If that fails, it mails support with the database and server names and rethrows; on
 * success it returns true.
 */
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;


using TorviVan.Helpers;

using BudgetModule.BLL.Models.Budgeting;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._07._06
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10706 : UpdateVersion
    {
        public UpdateVersionV10706()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>();
        }

        public override string ApplicationVersion => "1.07.06";

        public override int DatabaseVersion => 10;

        public override bool CanRunUpdateScripts()
        {
            try
            {
                // Existing data can make this batch fail: a NULL Code, two rows with the same
                // Code, or a Code longer than 25 characters.
                ModelCoreProviderHelper.CoreFetcher().Database
                                       .Run(@$"ALTER TABLE {new SegmentModel().TableName} alter column Code varchar(25) NOT NULL;

ALTER TABLE {new SegmentModel().TableName}
ADD UNIQUE (Code);");
            }
            catch (Exception)
            {
                //Send an email
                MailHelper.MailMessage(@"Database: " + ModelCoreProviderHelper.CoreFetcher().Database.Connection.Database + @"
on server: " + ModelCoreProviderHelper.CoreFetcher().Database.Connection.Server + @"
Failed the upgrade which puts a unique constrained on the segment model code. 
Please contact to municipality to check what to do and fix it", new List<string>() { "support+DORDERA@vendor.example" }, "Update V1.07.06 failed");
                // Rethrowing after the mail keeps the original exception and stack trace, so the
                // caller still sees the failure instead of a false result.
                throw;
            }

            return true;
        }
    }
}
