/*
 * Builds and wires up LordenixCore instances for web requests. A core made from a datareader login
 * has forms turned off and uses that login's database. It gets an SMTP email manager only when
 * host, sender, password and a nonzero port are all set in app settings. A core can be stored in
 * the current HttpContext items, and the model layer's core fetcher reads it back from there, so a
 * request's core must be stored before models that use the fetcher are built.
 */
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Lordenix.Net.Email;
using Lordenix.Report;
using TorviVan.Models.Exceptions;
using TorviVan.Helpers.Extensions;
using System.Web;
using Lordenix.Helpers.Extentions;

namespace TorviVan.Helpers
{
    public static class LordenixCoreHelper
    {
		public static LordenixCore GetLordenixCoreFromDatareaderLogin(DatareaderLogins datareaderLogin)
		{
			if (datareaderLogin == null)
			{
				throw new TorviVanException("Provided datareader login is NULL.");
			}

			var lordenixCore = new LordenixCore(WebApiCore.GetInstance().ApplicationName);
			lordenixCore.CanShowForms = false;
			lordenixCore.Database = datareaderLogin.Database;
            InitEmail(lordenixCore);
            return lordenixCore;
        }

        public static void InitEmail(LordenixCore lordenixCore)
        {
            var mailhost = WebConfigHelper.GetAppSetting("MailHost");
            var fromAddress = WebConfigHelper.GetAppSetting("MailFrom");
            var mailPassword = string.Empty;
            if (string.IsNullOrEmpty(mailhost) || string.IsNullOrEmpty(fromAddress))
            {
                return;
            }

            // A missing or non-numeric MailPort leaves mailPort at 0, which the check below treats
            // as not configured; an unparsable MailSSL likewise becomes false.
            int.TryParse(WebConfigHelper.GetAppSetting("MailPort"), out int mailPort);
            mailPassword = WebConfigHelper.GetAppSetting("MailPassword");
            bool.TryParse(WebConfigHelper.GetAppSetting("MailSSL"), out var mailSSL);

            if (string.IsNullOrWhiteSpace(mailPassword) || mailPort == 0)
            {
                return;
            }

            var smtpManager = SmtpEmailFactory.CreateNetManager(lordenixCore, mailhost, mailSSL, fromAddress, mailPassword, mailPort);
            smtpManager.Defaults = new EmailDefaults { DefaultSenderAddress = fromAddress };
            lordenixCore.Email = smtpManager;
        }

        public static void SetLordenixCoreOnHttpContext(this LordenixCore lordenixCore)
        {
            // Outside a request, with no HttpContext, the core is simply not stored.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Items[Extensions.HttpContextExtensions.LordenixCore] = lordenixCore;
            }
        }

        public static void SetCoreFetcher()
        {
            ModelCoreProviderHelper.CoreFetcher = () => HttpContext.Current.GetLordenixCore();
        }
    }
}
