/*
 * Persists log entries as LordenixLog objects, each built with BuildModel and saved straight away
 * with Save(false). A blank log name falls back to the core's application name. An exception is
 * stored as its XML document text, with the message "Exception" and Error severity.
 */
using Lordenix.Data.Logging.Abstracts;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using System;

namespace Lordenix.Data.Logging
{
	/// <summary>
	/// Writes each entry as a LordenixLog row; each object is saved at once, one row per message.
	/// </summary>
	public class DatabaseLogger : LogTemplate
	{
		private readonly IDatabaseObject database;

		public DatabaseLogger(LordenixCore core)
			: base(core)
		{
			database = core.Database.CloneConnection();
		}

		/// <summary>
		/// A blank or whitespace name with ApplicationName "Billing" returns "Billing", while
		/// "Jobs" stays "Jobs".
		/// </summary>
		private string GetLogName(string logName = "")
		{
			return !string.IsNullOrWhiteSpace(logName) ? logName : Core.ApplicationName;
		}

		public override void Write(Exception ex, string logName = "")
		{
			new LordenixLog(Core).BuildModel("Exception", GetLogName(logName), Severity.Error, XML.GetExceptionDocument(ex).ToString()).Save(false);
		}

		public override void Write(string message, Severity severity, string logName = "")
		{
			new LordenixLog(Core).BuildModel(message, GetLogName(logName), severity).Save(false);
		}

		public override void Write(string message, string logName = "")
		{
			new LordenixLog(Core).BuildModel(message, GetLogName(logName), Severity.Note).Save(false);
		}

		public override void Write(string message, string logName = "", params object[] values)
		{
			// The format string is filled before the model is built, so the stored message is the
			// final text.
			new LordenixLog(Core).BuildModel(string.Format(message, values), GetLogName(logName), Severity.Note).Save(false);
		}

		public override void Write(MessageEntry message, string logName = "")
		{
			new LordenixLog(Core).BuildModel(message, GetLogName(logName)).Save(false);
		}

		public override void Write(MessageCollection messages, string logName = "")
		{
			// Iterates the collection itself, whereas the mail and file loggers go through its
			// Messages property.
			foreach (var message in messages)
				new LordenixLog(Core).BuildModel(message, GetLogName(logName)).Save(false);
		}
	}
}
