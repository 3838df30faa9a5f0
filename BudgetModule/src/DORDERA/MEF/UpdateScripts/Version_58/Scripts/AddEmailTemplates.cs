/*
 * Reading UpdateScriptQuery loads and saves PmsSettings and then writes the KPI actuals due
 * template. It returns SELECT 0, so the updater runs nothing further. The template is passed to
 * SaveIfNotExists with EmailType as the match field, so a rerun should not add a second copy.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_58.Scripts
{
    public class AddEmailTemplates : IUpdateScripts, IBatchScript
    {
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Add email templates";

        public string UpdateScriptQuery
        {
            get
            {
                var settings = new PmsSettings();
                settings.Load();
                settings.Save();

                new EmailTemplate
                {
                    EmailType = EmailType.KpiActualsDue,
                    Subject = "KPI actuals due for update",
                    Body = "<p>Dear {username},</p>" +
                            "<p>KPI actuals are due for:</p>" +
                            "{periods}"
                }.SaveIfNotExists(new[] { "EmailType" });

                return "SELECT 0";
            }
        }

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        public bool IsBatchScript => false;
    }
}
