using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using BudgetModule.BLL.Exceptions;
using System;
using System.IO;
using System.Web;

namespace BudgetModule.BLL.Services.AssetVerification
{
	/// <summary>
	/// Writes serialized exception logs under ~/Logs/AssetVerification.
	/// </summary>
	public class ExceptionLogService
	{
		readonly string LogFolderName = "~/Logs";

		/// <summary>
		/// Saves a serialized AssetVerificationException (as a string) to the logs folder.
		/// </summary>
		public ActionResult<string> SaveExceptionLog(string exceptionString)
		{
			// Null is rejected but an empty string is written as an empty file.
			if (exceptionString == null)
				return ActionResultHelpers.ReturnFailedException<string>(null, new BudgetModuleNotFoundException(nameof(exceptionString)));

			// Needs a live HTTP request, since HttpContext.Current is used.
			string logFolder = Path.Combine(HttpContext.Current.ApplicationInstance.Server.MapPath(LogFolderName), "AssetVerification");
			// HH is a 24-hour clock, and the time to the millisecond plus a unique suffix keeps
			// each log in its own file.
			string fileName = $@"{DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss-fff") } {Guid.NewGuid().ToString("N")} Exceptions.xml";

			try
			{
				if (!Directory.Exists(logFolder))
				{
					Directory.CreateDirectory(logFolder);
				}

				File.WriteAllText(Path.Combine(logFolder, fileName), exceptionString);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException<string>(null, ex);
			}

			return ActionResultHelpers.ReturnValid<string>("Exceptionlog saved succesfully");
		}

	}
}
