/*
 * Sends each log call to every ILog in Loggers, filtering by severity where the call carries one.
 * The allowed severities start as every Severity value. The constructor narrows them from a
 * LogLevel app setting split by CsvToEnumerable, read from the web configuration when an
 * HttpContext exists and otherwise from the config file of Settings.Assembly. A value of "none"
 * empties the list, which silences every call that is filtered by severity.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using Lordenix.Data.Logging.Abstracts;
using Lordenix.Data.Logging.Interfaces;
using Lordenix.Helpers.Extentions;

namespace Lordenix.Data.Logging
{
	public class LogManager : LogManagerTemplate
	{
		/// <summary>
		/// Starts as every Severity value, so with no LogLevel setting nothing is filtered.
		/// </summary>
		public List<Severity> LoggingLevels { get; private set; } = ((Severity[]) (typeof(Severity).GetEnumValues())).ToList();

		public LogManager(LogManagerSettings logManagerSettings)
		{
			Settings = logManagerSettings;
			getLoggingLevels();
		}

		/// <summary>
		/// The match ignores case, so LogLevel "Error,Note" keeps only those two levels. If the
		/// split yields nothing, all levels stay allowed. The loop runs backwards so that removing
		/// an item does not shift the ones still to be checked.
		/// </summary>
		private void getLoggingLevels()
		{
			var setting = getConfigurationSetting("LogLevel");
			if (getConfigurationSetting("LogLevel") == null) return;

			var s = setting.CsvToEnumerable();

			if (!s.Any()) return;

			if (s.Contains("none", System.StringComparer.InvariantCultureIgnoreCase))
			{
				LoggingLevels.Clear();
				return;
			}

			for (var i = LoggingLevels.Count - 1; i >= 0; i--)
				if (!s.Contains(LoggingLevels.ElementAt(i).ToString(),
					 System.StringComparer.InvariantCultureIgnoreCase))
					LoggingLevels.Remove(LoggingLevels.ElementAt(i));
		}

		/// <summary>
		/// Exceptions, plain messages and formatted messages carry no severity check and reach
		/// every logger.
		/// </summary>
		public override void Write(System.Exception ex, string logName = "")
		{
			foreach (var logger in Loggers)
				logger.Write(ex, logName);
		}

		public override void Write(string message, Severity severity, string logName = "")
		{
			if (!LoggingLevels.Contains(severity)) return;

			foreach (var logger in Loggers)
				logger.Write(message, severity, logName);
		}

		public override void Write(string message, string logName = "")
		{
			foreach (var logger in Loggers)
				logger.Write(message, logName);
		}

		public override void Write(string message, string logName = "", params object[] values)
		{
			foreach (var logger in Loggers)
				logger.Write(message, logName, values);
		}

		public override void Write(MessageEntry message, string logName = "")
		{
			if (!LoggingLevels.Contains(message.Severity)) return;

			foreach (var logger in Loggers)
				logger.Write(message, logName);
		}

		public override void Write(MessageCollection messages, string logName = "")
		{
			// Copies only entries whose severity is allowed into a new collection; the loggers
			// still receive it even when it ends up empty.
			var newMessages = new MessageCollection(messages.Where(m => LoggingLevels.Contains(m.Severity)));


			foreach (var logger in Loggers)
				logger.Write(newMessages, logName);
		}

		/// <summary>
		/// Returns null when the key is absent, when no assembly is set, or when opening or reading
		/// the exe configuration throws, since those errors are swallowed. During a web request it
		/// reads ConfigurationManager.AppSettings instead.
		/// </summary>
		public string getConfigurationSetting(string name)
		{
			if (HttpContext.Current != null)
			{
				if (ConfigurationManager.AppSettings[name] != null)
				{
					return ConfigurationManager.AppSettings.Get(name);
				}
			}
			else
			{
				try
				{
					if (Settings.Assembly == null) return null;
					var configuration = ConfigurationManager.OpenExeConfiguration(Settings.Assembly.Location);
					if (configuration.AppSettings.Settings[name] != null)
						return configuration.AppSettings.Settings[name].Value;
				}
				catch
				{ }
			}
			return null;
		}
	}
}
