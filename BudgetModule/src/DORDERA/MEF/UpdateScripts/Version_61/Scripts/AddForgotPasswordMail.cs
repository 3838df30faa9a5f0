/*
 * Adds a forgot-password email template as a side effect of reading UpdateScriptQuery, then hands
 * back a query that changes nothing; the version 61 update lists it as its only script.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using Lordenix.Helpers.Update.Interfaces;
using Lordenix.Helpers.Update;
using BudgetModule.BLL;
using BudgetModule.MEF.UpdateScripts;

namespace DORDERA.MEF.UpdateScripts.Version_61.Scripts
{
    public class AddForgotPasswordMail : IUpdateScripts, IBatchScript
    {
        public int UpdateScriptRunOrder { get { return 1; } }
        public string UpdateScriptName { get { return "Add forgot password email"; } }
        public string UpdateScriptQuery
        {

            // Every read of this property runs the save, passing only the name "EmailType" to
            // SaveIfNotExists, and the returned SELECT 0 writes nothing itself.
            get
            {
                new BudgetModule.BLL.Models.EmailTemplate()
                {
                    // {username} and {password} are stored as literal placeholders in the body
                    // text.
                    EmailType = BudgetModule.BLL.Enums.EmailType.ForgotPassword,
                    Subject = "New password",
                    Body = "<p>Dear {username},<p>Your password has been changed to {password}.</p><p>Please change this password as soon as possible.</p>"
                }.SaveIfNotExists(new[] { "EmailType" });

                return "SELECT 0";
            }
        }

        public Dictionary<string, object> Parameters
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }
        public bool IsBatchScript { get { return false; } }
    }
}
