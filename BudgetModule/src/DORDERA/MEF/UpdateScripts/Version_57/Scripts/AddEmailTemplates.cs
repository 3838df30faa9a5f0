/*
 * Reading UpdateScriptQuery writes three email templates: KPI actuals approved, KPI actuals
 * rejected, and a shared signature. It then hands back a statement that changes nothing. Settings
 * are loaded and saved back before any template is written. Each template goes through
 * SaveIfNotExists with EmailType as the match field, so a rerun should leave existing templates as
 * they are.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_57.Scripts
{
    public class AddEmailTemplates : IUpdateScripts, IBatchScript
    {
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Add email templates";

        public string UpdateScriptQuery
        {
            get
            {
                var settings = new Settings();
                settings.Load();
                settings.Save();

                new EmailTemplate
                {
                    EmailType = EmailType.KpiActualApproval,
                    Subject = "KPI actuals have been approved",
                    Body = "<p>Dear {username},</p>" +
                            "<p>A KPI actual batch has been approved for department {department} and period {period}.</p>"
                }.SaveIfNotExists(new[] { "EmailType" });
                new EmailTemplate
                {
                    EmailType = EmailType.KpiActualRejection,
                    Subject = "KPI actuals have been rejected",
                    Body = "<p>Dear {username},</p>" +
                            "<p>A KPI actual batch has been rejected for department {department} and period {period}.</p>"
                }.SaveIfNotExists(new[] { "EmailType" });
                new EmailTemplate
                {
                    // The signature has an empty subject, and its body has no placeholders.
                    EmailType = EmailType.Signature,
                    Subject = "",
                    Body = "<p>Kind regards,</p>" +
                            "<p>PMS System</p>"
                }.SaveIfNotExists(new[] { "EmailType" });

                // Every read of this getter repeats the writes above. SELECT 0 only gives the
                // updater a harmless query to run.
                return "SELECT 0";
            }
        }

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        public bool IsBatchScript => false;
    }
}
