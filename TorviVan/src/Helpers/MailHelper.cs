/*
 * Sends mail through a fixed SMTP host on port 587 with SSL and builds XML reports for exceptions.
 * MailException serializes an exception via getException, attaches it, adds machine, client IP and
 * site details to an HTML body, and ignores send failures. MailMessage and MailHtmlMessage go
 * through the private Mail overload into Mail(MailMessage), which lets send failures reach the
 * caller. GetDebugEmails supplies recipient lists from configuration, and GetVisitorIPAddress
 * falls back to this machine's LAN address for local requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Xml.Linq;
using Lordenix.Net.Email;
using System.Reflection;
using System.Net.Configuration;
using System.Configuration;
using System.Web;
using System.Web.Hosting;

namespace TorviVan.Helpers
{
    public static class MailHelper
    {
        public static void MailException(Exception ex, IEnumerable<string> emails, string subject = "", string body = "")
        {
            // Blank addresses are dropped, so a list that ends in an empty entry, as
            // GetDebugEmails gives for a trailing ';', still sends; with nothing left, no mail is
            // built.
            emails = emails?.Where(e => !string.IsNullOrWhiteSpace(e));
            if (emails == null || !emails.Any())
            {
                return;
            }
            
            SmtpClient client = new SmtpClient("smtp.gmail.com");
            MailMessage mail = new MailMessage();
            //Setting From and To
            mail.Subject = subject;
            mail.From = new MailAddress("office@mail.example");
            foreach (var email in emails)
            {
                mail.To.Add(email);
            }
  
            client.Port = 587;
            client.UseDefaultCredentials = false;
            client.Credentials = new NetworkCredential("office@mail.example", "<SMTP_PASSWORD>");
            client.EnableSsl = true;
            // The attachments read from these streams when the mail is sent, so Send must stay
            // inside the using blocks.
            using (var stream = new MemoryStream())
            {
                getException(ex).Save(stream);
                stream.Flush();
                // Rewinding is needed because Save leaves the position at the end, and the
                // attachment would otherwise read nothing.
                stream.Position = 0;
                mail.Attachments.Add(new Attachment(stream, DateTime.Now.ToString("dd_MM_yyyy hh-mm-ss") + ".xml"));
                string allbody = $"<b>MachineName:</b> {Environment.MachineName}<br/>";
                allbody += $"<b>Client IP:</b> {GetVisitorIPAddress()}<br/>";
                allbody += $"<b>Application name:</b> {HostingEnvironment.ApplicationHost.GetSiteName()}<br/>";
                allbody += $"<b>Application ID:</b> {HostingEnvironment.ApplicationHost.GetSiteID()}<br/>";
                allbody += $"<b>Virtual path:</b> {HostingEnvironment.ApplicationHost.GetVirtualPath()}<br/>";
                allbody += $"<br/><br/>";
                allbody += body;
                mail.Body = allbody;
                mail.IsBodyHtml = true;

                // For a type-load failure, the first loader exception is attached as a second XML
                // file alongside the outer one.
                if (ex is ReflectionTypeLoadException)
                {
                    Exception[] exceptions = (ex as ReflectionTypeLoadException).LoaderExceptions;
                    using (var streamA = new MemoryStream())
                    {
                        getException(exceptions[0]).Save(streamA);
                        streamA.Flush();
                        streamA.Position = 0;
                        mail.Attachments.Add(new Attachment(streamA, DateTime.Now.ToString("dd_MM_yyyy hh-mm-ss") + ".xml"));
                      
                        try
                        {
                            // A failed send is ignored rather than raised to the caller.
                            client.Send(mail);
                        }
                        catch { }
                    }
                }
                else
                {
                    try
                    {
                        client.Send(mail);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Sends the text as a plain-text body through the private Mail overload.
        /// </summary>
        public static void MailMessage(string message, IEnumerable<string> emails, string subject = "", string body = "", System.IO.Stream attachmentStream = null, string attachmentFileName = "")
        {
            Mail(message, emails, subject, false, attachmentStream, attachmentFileName);
        }

        public static void MailHtmlMessage(string html, IEnumerable<string> emails, string subject = "", System.IO.Stream attachmentStream = null, string attachmentFileName = "")
        {
            Mail(html, emails, subject, true, attachmentStream, attachmentFileName);
        }

        public static void Mail(MailMessage mail)
        {
            // Keeps a sender already set on the message and fills in the default one otherwise.
            mail.From = mail.From ?? new MailAddress("office@mail.example");
            SmtpClient client = new SmtpClient("smtp.gmail.com")
            {
                Port = 587,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential("office@mail.example", "<SMTP_PASSWORD>"),
                EnableSsl = true
            };
            // Unlike MailException, SMTP failures propagate to the caller.
            client.Send(mail);
        }
        private static void Mail(string message, IEnumerable<string> emails, string subject, bool isBodyHtml, System.IO.Stream attachmentStream = null, string attachmentFileName = "")
        {
            // A null or empty list returns without sending; unlike MailException, blank entries
            // are not removed here.
            if (emails == null || !emails.Any())
            {
                return;
            }
            
            MailMessage mail = new MailMessage();
            mail.Subject = subject;
            if (attachmentStream != null)
            {
                StreamAttachment attachment = new StreamAttachment(attachmentStream, attachmentFileName);
                mail.Attachments.Add(attachment.GenerateAttachment());
            }
            foreach (var email in emails)
            {
                mail.To.Add(email);
            }
            mail.Body = message;
            mail.IsBodyHtml = isBodyHtml;
            Mail(mail);
        }

        /// <summary>
        /// Returns a document with an Exception root in every case; a null exception gives an empty
        /// root.
        /// </summary>
        internal static XDocument getException(Exception exc)
        {
            var doc = new XDocument();
            var mainElem = new XElement("Exception");

            if (exc != null)
            {
                mainElem.Add(GetException(exc));
            }

            doc.Add(mainElem);

            return doc;
        }

        private static XElement GetException(Exception ex)
        {
            // Each element is named after the exception's full type name, and inner exceptions
            // nest inside it: an InvalidOperationException wrapping an IOException gives an
            // Exception root holding a System.InvalidOperationException element, which holds a
            // System.IO.IOException element.
            var element = new XElement(ex.GetType().ToString());

            element.Add(new XAttribute("Message", ex.Message));

            if (!string.IsNullOrWhiteSpace(ex.StackTrace))
            {
                element.Add(new XElement("Stack", ex.StackTrace));
            }

            // Each Data entry becomes an element named by its key, with the text "null" for a null
            // value.
            if (ex.Data.Count > 0)
            {
                element.Add(new XElement("Data"),
                    ex.Data.Cast<DictionaryEntry>().Select(entry => new { key = entry.Key.ToString(), value = entry })
                        .Select(a => new { key = a.key, value = a.value.Value == null ? "null" : a.value.Value.ToString() })
                        .Select(a => new XElement(a.key, a.value)));
            }

            if (ex.InnerException != null)
            {
                element.Add(GetException(ex.InnerException));
            }

            return element;
        }

        public static IEnumerable<string> GetDebugEmails()
        {
            // A missing setting reads as empty and yields an empty list; otherwise the value is
            // split on ';' and trimmed, so "a; b" gives "a" and "b".
            string strEmail = WebConfigHelper.GetAppSetting("DebugEmail");
            if (string.IsNullOrEmpty(strEmail))
            {
                return Enumerable.Empty<string>();
            }

            return strEmail.Split(';').Select(e => e.Trim());
        }

        public static string GetVisitorIPAddress(bool GetLan = false)
        {
            try
            {
                // Sources are tried in order: the forwarded-for header, then REMOTE_ADDR, then
                // UserHostAddress; the forwarded value is returned as sent.
                string visitorIPAddress = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

                if (string.IsNullOrEmpty(visitorIPAddress))
                {
                    visitorIPAddress = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                }

                if (string.IsNullOrEmpty(visitorIPAddress))
                {
                    visitorIPAddress = HttpContext.Current.Request.UserHostAddress;
                }

                // An empty result or the IPv6 loopback "::1" marks a local request, so this
                // machine's LAN address is used instead.
                if (string.IsNullOrEmpty(visitorIPAddress) || visitorIPAddress.Trim() == "::1")
                {
                    GetLan = true;
                    visitorIPAddress = string.Empty;
                }

                if (GetLan && string.IsNullOrEmpty(visitorIPAddress))
                {
                    visitorIPAddress = GetLanIpAddress();
                }

                return visitorIPAddress;
            }
            catch
            {
                // Any failure, such as no current HTTP context, yields "Unknown".
                return "Unknown";
            }
        }

        private static string GetLanIpAddress()
        {
            // Loopback is the result when DNS returns no addresses at all.
            string lanIpAddress = IPAddress.Loopback.ToString();
            //This is for Local(LAN) Connected IP Address
            string stringHostName = Dns.GetHostName();
            //Get Ip Address From The Ip Host Entry Address List
            IPAddress[] arrIpAddress = Dns.GetHostEntry(stringHostName).AddressList;

            if (!arrIpAddress.Any())
            {
                IPAddress[] hostAddresses = Dns.GetHostAddresses(stringHostName);
                if (hostAddresses.Any())
                {
                    lanIpAddress = hostAddresses[0].ToString();
                }
                return lanIpAddress;
            }

            // Takes the second-to-last address, or the only one: with three addresses the index is
            // 1, and with one it is -1, which falls back to index 0.
            int index = arrIpAddress.Length - 2;
            if (index < 0)
            {
                lanIpAddress = arrIpAddress[0].ToString();
                return lanIpAddress;
            }

            lanIpAddress = arrIpAddress[index].ToString();
            return lanIpAddress;
        }
    }
}
