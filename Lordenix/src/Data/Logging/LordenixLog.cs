/*
 * Represents one data-aware log record. The timestamp is taken at construction, and the user and
 * machine names are read from the environment each time they are accessed. BuildModel fills the
 * remaining fields and returns the same instance, so a caller can chain Save onto it.
 */
using Lordenix.DataAwareObject;
using System;
using Lordenix.Helpers;

namespace Lordenix.Data.Logging
{
	internal class LordenixLog : DataAwareObject.DataAwareObject
	{
		public LordenixLog(LordenixCore core)
			: base(core)
		{
			LogDateTime = DateTime.Now;
			Severity = Severity.Unspecified;
		}

		public DateTime LogDateTime { get; set; }
		public string LogName { get; set; }
		public string UserAccount => Environment.UserName;
		public string MachineName => Environment.MachineName;
		public string Message { get; set; }
		public string Detail { get; set; }
		public Severity Severity { get; set; }
		public string ExceptionContent { get; set; }

		public LordenixLog BuildModel(string message, string logName = "", Severity severity = Severity.Unspecified, string exceptionContent = "", string details = "")
		{
			Message = message;
			Severity = severity;
			Detail = details;
			ExceptionContent = exceptionContent;
			LogName = logName;
			return this;
		}

		/// <summary>
		/// Null details become empty text, and an exception is stored as its XML document string or
		/// as empty text when there is none.
		/// </summary>
		public LordenixLog BuildModel(MessageEntry message, string logName)
		{
			Message = message.Message;
			Detail = message.Details ?? string.Empty;
			ExceptionContent = message.Exception == null ? string.Empty : message.Exception.GetExceptionDocument().ToString();
			Severity = message.Severity;
			LogName = logName;
			return this;
		}
	}
}
