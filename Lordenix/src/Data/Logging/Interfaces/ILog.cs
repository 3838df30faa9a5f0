/*
 * Logging sink: writes an exception, a text with an optional severity or values, or message
 * entries, to the log named logName.
 */
using System;

namespace Lordenix.Data.Logging.Interfaces
{
	public interface ILog
	{
		void Write(Exception ex, string logName = "");

		void Write(string message, Severity severity, string logName = "");

		void Write(string message, string logName = "");

		void Write(string message, string logName = "", params object[] values);

		void Write(MessageEntry message, string logName = "");

		void Write(MessageCollection messages, string logName = "");
	}
}
