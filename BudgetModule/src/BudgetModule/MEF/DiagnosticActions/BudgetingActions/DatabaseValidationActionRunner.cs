/*
 * Runs a database validation when the DatabaseValidation app setting equals "true". When the
 * validation returns any rows, it mails them as an HTML table to the addresses set for this
 * action's diagnostic and its batch. RunAction returns an empty list when validation is off, when
 * there are no findings and when the mail is sent. Any exception during validation, address
 * lookup, body building or mailing becomes a single Error entry instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Hosting;
using Lordenix;
using Diagnostics.BLL.Models;
using ElriDex.DiagnosticsModule.Models;
using Lordenix.Helpers;
using BudgetModule.BLL.Helpers;
using TorviVan.Helpers;

namespace BudgetModule.MEF.DiagnosticActions.BudgetingActions
{
	/// <inheritdoc />
	/// <summary>
	/// Validates the database and mails any validation errors to the diagnostic recipients.
	/// </summary>
	[Export(typeof(IActionRunner))]
	public class DatabaseValidationActionRunner : IActionRunner
	{
		/// <inheritdoc />
		public Guid ActionGuid => new Guid("AC6756EF-9A08-41D6-8770-C7BD0E9E7564");

		/// <summary>
		/// Joins the two address lists with "; " only when both are non-empty: a diagnostic holding
		/// A and a batch holding B give "A; B". A missing batch makes B null through the LEFT JOIN,
		/// so the comparison is unknown and the query falls to CONCAT, which treats null as empty
		/// and yields "A".
		/// </summary>
		private readonly string GetEmailAddresses = "SELECT \r\n" +
		                                          "\tCASE\r\n" +
		                                          "\t\tWHEN\r\n" +
		                                          "\t\t\tD.EmailAddresses != '' AND B.EmailAddresses != ''\r\n" +
		                                          "\t\tTHEN\r\n" +
		                                          "\t\t\tCONCAT(D.EmailAddresses, '; ', B.EmailAddresses)\r\n" +
		                                          "\t\tELSE\r\n" +
		                                          "\t\t\tCONCAT(D.EmailAddresses, B.EmailAddresses)\r\n" +
		                                          "\tEND\r\n" +
		                                          "FROM _as_DIAG_Diagnostic D\r\n" +
		                                          "LEFT JOIN _as_DIAG_DiagnosticBatch B ON D.DiagnosticBatchId = B.ID\r\n" +
		                                          "WHERE D.ActionControllerGuid = @ActionGuid";

		/// <inheritdoc />
		public List<IDiagnosticLogError> RunAction(LordenixCore core)
		{
			var server = core.Database.Connection.Server;
			var database = core.Database.Connection.Database;
			var result = new List<IDiagnosticLogError>();

			// The comparison is exact and case-sensitive, so a value such as "True" leaves
			// validation off.
			if (WebConfigHelper.GetAppSetting("DatabaseValidation") == "true")
			{
				try
				{
					var dt = new DatabaseValidationHelper(core).GetValidationResults();

					// Only a non-empty result table sends a mail; zero rows sends nothing and
					// returns the empty list.
					if (dt.Rows.Count > 0)
					{
						var emailAddresses = core.Database.RunScalar<string>(GetEmailAddresses, new Dictionary<string, object> { { "@ActionGuid", ActionGuid } });
						var hostName = Dns.GetHostName(); // Retrive the Name of HOST
						var sb = new StringBuilder();
						sb.Append("<p>Dear all,</p>");
						sb.Append("<p>We've validated database '" + database + "', with the following details:<br>");
						sb.AppendFormat("<b>Machine name:</b> {0}<br/>", Environment.MachineName);
						sb.AppendFormat("<b>Server name:</b> {0}<br/>", hostName);
						sb.AppendFormat("<b>Server IP:</b> {0}<br/>", Dns.GetHostEntry(hostName).AddressList[0].ToString());
						sb.AppendFormat("<b>Application name:</b> {0}<br/>", HostingEnvironment.ApplicationHost.GetSiteName());
						sb.AppendFormat("<b>Application ID:</b> {0}<br/>", HostingEnvironment.ApplicationHost.GetSiteID());
						sb.AppendFormat("<b>Virtual path:</b> {0}<br/>", HostingEnvironment.ApplicationHost.GetVirtualPath());
						sb.Append("<br/></p>");
						sb.Append("<p>We've encountered the following errors</p>");
						sb.Append(HtmlHelper.DataTableToHtmlString(dt, true));
						sb.Append("<p>Kind regards,</p>");
						sb.Append("<p>The Lordenix Team</p>");
						// The combined address string is split on semicolons and each part
						// trimmed, so "A; B" becomes A and B.
						MailHelper.MailHtmlMessage(sb.ToString(),
							emailAddresses.Split(';').Select(s => s.Trim()),
							"Results of validation query for database " + database + " on server " + server,
							null, "");
					}
				}
				catch (Exception ex)
				{
					// The exception is logged rather than rethrown, tagged with server and
					// database so entries from different databases can be told apart.
					result.Add(new DiagnosticLogError(Severity.Error, XML.GetException(ex).ToString(),
						"Server: " + server + "; Database: " + database + ";. Exception thrown while trying to validate database."));
				}
			}

			return result;
		}
	}
}
