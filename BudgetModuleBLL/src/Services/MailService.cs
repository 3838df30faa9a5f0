/*
 * Sends HTML email over SMTP, using the server, port, SSL flag, credentials and sender read from
 * appSettings in the constructor. Fixed-text notices for actuals, KPI ratings, competency ratings
 * and non-compliance greet the recipient by employee full name, or by username when no employee is
 * found. Template emails are read from EmailTemplate records by EmailType, optionally followed by
 * the Signature template, and their placeholders are replaced before sending. Every path ends in
 * SendHtmlMessage, which sends nothing unless the constructor completed the whole SMTP setup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using Lordenix;
using ElriDex.UserModule.Services;
using Lordenix.Helpers;
using Lordenix.Net.Email;
using BudgetModule.BLL.Enums;
using static BudgetModule.BLL.Enums.Enums;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.PMS;

namespace BudgetModule.BLL.Services
{
    public class MailService
    {
        /// <summary>
        /// Set by MEF composition at the start of the constructor; every method that resolves users
        /// by ID depends on it.
        /// </summary>
        [Import(typeof(IUserService))]
        private IUserService userService;

        private readonly SmtpClient client;
        private readonly MailAddress FromAddress;
        /// <summary>
        /// True only after SetupCredentials succeeds. While it is false, client may be null, and
        /// SendHtmlMessage never touches client.
        /// </summary>
        private bool InitializationSuccess;

        public MailService()
        {
            CompositionHelper.MefCompose(this);
            var settings = ConfigurationManager.AppSettings;
            string mailAddress = settings.Get("EmailFromAddress");
            // A missing or empty EmailFromAddress leaves FromAddress null, and SendHtmlMessage
            // then falls back to a fixed sender.
            if (mailAddress != null && mailAddress != "")
            {
                FromAddress = new MailAddress(mailAddress);
            }

            bool intParse = int.TryParse(settings.Get("EmailPort"), out int port);

            string mailHost = settings.Get("EmailServer");
            // The client is created only when the server name is set and EmailPort parses as an
            // integer. Otherwise client stays null and the credentials are never set up.
            if (mailHost != null && mailHost != "" && intParse)
            {
                client = new SmtpClient(mailHost, port);
                SetupCredentials(settings);
            }
        }

        private void SetupCredentials(NameValueCollection settings)
        {
            bool boolParse = bool.TryParse(settings.Get("EmailSSLEnabled"), out bool ssl);
            string email = settings.Get("EmailUsername");
            string password = settings.Get("EmailPassword");
            // All four settings must be usable: EmailSSLEnabled must parse as true or false, and
            // the username and password must be non-empty. If any fails, InitializationSuccess
            // stays false and no mail is ever sent.
            if (boolParse && email != null && password != null && email != "" && password != "")
            {
                client.EnableSsl = ssl;
                client.UseDefaultCredentials = false;
                client.Credentials = new NetworkCredential(email, password);
                InitializationSuccess = true;
            }
        }

        /// <summary>
        /// Returns false without sending when setup failed or the recipient list is null or empty,
        /// and returns true once client.Send returns. SmtpClient.Send throws on delivery failure,
        /// so that case surfaces as an exception rather than false. Callers in this class ignore
        /// the return value.
        /// </summary>
        private bool SendHtmlMessage(string html, IEnumerable<string> emails, string subject = "", Stream attachmentStream = null, string attachmentFileName = "")
        {
            if (InitializationSuccess)
            {
                if (emails == null || emails.Any() == false)
                {
                    return false;
                }

                MailMessage message = new MailMessage();
                message.Subject = subject;

                if (attachmentStream != null)
                {
                    // An attachment is added only when a stream is passed, and it takes the given
                    // file name. None of this class's callers pass a stream.
                    StreamAttachment ckItemAttachment = new StreamAttachment(attachmentStream, attachmentFileName);
                    message.Attachments.Add(ckItemAttachment.GenerateAttachment());
                }

                foreach (string email in emails)
                {
                    message.To.Add(email);
                }

                message.Body = html;
                message.IsBodyHtml = true;
                message.From = FromAddress ?? new MailAddress("office@mailhost.example");
                client.Send(message);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the greeting from the FullName of the Employee whose EmployeeUserId equals this
        /// ID, or from the username when there is no such employee, then adds fixed paragraphs. The
        /// KPI and competency methods below follow the same steps and differ only in one sentence
        /// and the subject. If GetById returns null, reading Username or Email throws a
        /// NullReferenceException.
        /// </summary>
        public void MailResponsiblePersonsAboutActual(long responsiblePersonId, PmsPeriod period)
        {
            var textToBeSent = new StringBuilder();
            var responsiblePersonUser = userService.GetById(responsiblePersonId);
            var responsiblePersonEmp = new Employee().GetList<Employee>(new System.Collections.Generic.Dictionary<string, object>() { { "EmployeeUserId", responsiblePersonId } }).FirstOrDefault();

            textToBeSent.AppendFormat("Dear {0}", responsiblePersonEmp != null ? responsiblePersonEmp.FullName : responsiblePersonUser.Username);
            textToBeSent.Append("<p>The actuals assigned to you are now available to be filled in on DORDERA app.</p>");
            textToBeSent.Append("<p>Kind regards,</p>");
            textToBeSent.Append("<p>The Lordenix Team</p>");

            // The subject carries the period name; for example, a period named Q1 gives "Actuals
            // are now open for period Q1".
            SendHtmlMessage(textToBeSent.ToString(), new List<string> { responsiblePersonUser.Email }, string.Format("Actuals are now open for period {0}", period.Name));
        }
        
        public void MailResponsiblePersonsAboutKpiRatings(long responsiblePersonId, PmsPeriod period)
        {
            var textToBeSent = new StringBuilder();
            var responsiblePersonUser = userService.GetById(responsiblePersonId);
            var responsiblePersonEmp = new Employee().GetList<Employee>(new System.Collections.Generic.Dictionary<string, object>() { { "EmployeeUserId", responsiblePersonId } }).FirstOrDefault();

            textToBeSent.AppendFormat("Dear {0}", responsiblePersonEmp != null ? responsiblePersonEmp.FullName : responsiblePersonUser.Username);
            textToBeSent.Append("<p>The KPI ratings assigned to you are now available to be filled in on DORDERA app.</p>");
            textToBeSent.Append("<p>Kind regards,</p>");
            textToBeSent.Append("<p>The Lordenix Team</p>");

            SendHtmlMessage(textToBeSent.ToString(), new List<string> { responsiblePersonUser.Email }, string.Format("KPI ratings are now open for period {0}", period.Name));
        }

        public void MailResponsiblePersonsAboutCompetencies(long responsiblePersonId, PmsPeriod period)
        {
            var textToBeSent = new StringBuilder();
            var responsiblePersonUser = userService.GetById(responsiblePersonId);
            var responsiblePersonEmp = new Employee().GetList<Employee>(new System.Collections.Generic.Dictionary<string, object>() { { "EmployeeUserId", responsiblePersonId } }).FirstOrDefault();

            textToBeSent.AppendFormat("Dear {0}", responsiblePersonEmp != null ? responsiblePersonEmp.FullName : responsiblePersonUser.Username);
            textToBeSent.Append("<p>The competency ratings assigned to you are now available to be filled in on DORDERA app.</p>");
            textToBeSent.Append("<p>Kind regards,</p>");
            textToBeSent.Append("<p>The Lordenix Team</p>");

            SendHtmlMessage(textToBeSent.ToString(), new List<string> { responsiblePersonUser.Email }, string.Format("Competency ratings are now open for period {0}", period.Name));
        }

        internal void SendNonComplianceMail(long responsiblePersonId, BatchType type, PmsPeriod period)
        {
            var textToBeSent = new StringBuilder();
            var responsiblePersonUser = userService.GetById(responsiblePersonId);
            var responsiblePersonEmp = new Employee().GetList<Employee>(new System.Collections.Generic.Dictionary<string, object>() { { "EmployeeUserId", responsiblePersonId } }).FirstOrDefault();
            string batchType = GetBatchType(type);

            textToBeSent.AppendFormat("Dear {0}", responsiblePersonEmp != null ? responsiblePersonEmp.FullName : responsiblePersonUser.Username);
            // With type Actual and a period named Q1, this paragraph reads "You have failed to
            // submit the actuals for period Q1."
            textToBeSent.AppendFormat("<p>You have failed to submit the {0} for period {1}.</p>", batchType, period.Name);
            textToBeSent.Append("<p>Kind regards,</p>");
            textToBeSent.Append("<p>The Lordenix Team</p>");

            SendHtmlMessage(textToBeSent.ToString(), new List<string> { responsiblePersonUser.Email }, string.Format("Non-compliance for period {0}", period.Name));
        }

        private static string GetBatchType(BatchType type)
        {
            switch (type)
            {
                case BatchType.Actual:
                    return "actuals";
                case BatchType.KpiOwnRating:
                    return "kpi ratings";
                case BatchType.CompetencyRating:
                    return "competency ratings";
                // Any BatchType without its own case gets the same text as KpiOwnRating.
                default:
                    return "kpi ratings";
            }
        }

        /// <summary>
        /// The three public senders differ only in how the recipient is found: by user ID, by the
        /// user service's Evolution user ID, or by a username and email given directly.
        /// </summary>
        public void SendEmailByUserId(Enums.EmailType type, long userId, bool includeSignature, Dictionary<string, string> customParameters = null)
        {
            var responsiblePersonUser = userService.GetById(userId);
            SendEmail(type, responsiblePersonUser.Username, responsiblePersonUser.Email, includeSignature, customParameters);
        }
        public void SendEmailByEvolutionId(Enums.EmailType type, long userId, bool includeSignature, Dictionary<string, string> customParameters)
        {
            var responsiblePersonUser = userService.GetByEvolutionUserId(userId);
            SendEmail(type, responsiblePersonUser.Username, responsiblePersonUser.Email, includeSignature, customParameters);
        }
        /// <summary>
        /// Only this entry point can pass a core, which decides the database the EmailTemplate
        /// records are read from. The other senders use the default core.
        /// </summary>
        public void SendEmailByEmail(Enums.EmailType type, string username, string email, bool includeSignature, Dictionary<string, string> customParameters, LordenixCore core = null)
        {
            SendEmail(type, username, email, includeSignature, customParameters, core);
        }
        private void SendEmail(Enums.EmailType type, string username, string email, bool includeSignature, Dictionary<string, string> customParameters, LordenixCore core = null)
        {
            if (customParameters == null)
            {
                customParameters = new Dictionary<string, string>();
            }

            if (core == null)
            {
                core = Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher();
            }
            // Takes the first template whose EmailType matches. When none matches, nothing is
            // sent.
            var emailTemplate = new EmailTemplate(core).GetList<EmailTemplate>(new Dictionary<string, object>() { { "EmailType", type } }).FirstOrDefault();
            
            if (includeSignature)
            {
                EmailTemplate model = new EmailTemplate(core);
                string bodySignature = model.GetList<EmailTemplate>(new Dictionary<string, object>() { { "EmailType", Enums.EmailType.Signature } }).FirstOrDefault()?.Body;
                // The signature is appended only to this in-memory template object, and only when
                // both the main template and the signature template were found.
                if (emailTemplate != null && bodySignature != null)
                {
                    emailTemplate.Body = emailTemplate.Body + bodySignature;
                }
            }

            // Subject and body both go through ReplaceValues, so placeholders work in either one.
            if (email != "" && emailTemplate != null)
            {
                SendHtmlMessage(ReplaceValues(emailTemplate.Body, username, customParameters), new List<string> { email }, ReplaceValues(emailTemplate.Subject, username, customParameters));
            }
        }
        /// <summary>
        /// Replaces each custom key literally, in dictionary order, and then replaces {username}.
        /// For example, "Hi {username}, use {password}" with {"{password}": "x7Kq"} and username
        /// "user1" becomes "Hi user1, use x7Kq". A custom value that itself contains {username} is
        /// replaced in the last step too.
        /// </summary>
        private string ReplaceValues(string original, string username, Dictionary<string, string> customParameters)
        {
            if (customParameters.Count > 0)
            {
                foreach (string key in customParameters.Keys)
                {
                    original = original.Replace(key, customParameters[key]);
                }
            }

            return original.Replace("{username}", username);
        }
    }
}
