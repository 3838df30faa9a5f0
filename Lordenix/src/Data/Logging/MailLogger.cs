/*
 * Fills MailLogTemplate's connection fields. One constructor uses a built-in host, port 587,
 * sender and password with a recipient list from the caller, and falls back to the application
 * name as the subject. The other takes every value from the caller.
 */
using Lordenix.Data.Logging.Abstracts;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Logging
{
	[ExcludeFromCodeCoverage]
	public class MailLogger : MailLogTemplate
	{
		public MailLogger(LordenixCore core, string toEmails, string baseSubject = "")
			: base(core)
		{
			Host = "smtp.gmail.com";
			ToEmails = toEmails;
			FromEmail = "office@mailer.example";
			BaseSubject = string.IsNullOrWhiteSpace(baseSubject) ? core.ApplicationName : baseSubject;
			Port = 587;
			Password = "<SMTP_PASSWORD>";
		}

		public MailLogger(LordenixCore core, string host, string toEmails, string fromEmail, string baseSubject, int port, string password)
			: base(core)
		{
			Host = host;
			ToEmails = toEmails;
			FromEmail = fromEmail;
			BaseSubject = baseSubject;
			Port = port;
			Password = password;
		}
	}
}
