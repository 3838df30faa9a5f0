/*
 * Defines the base for a log manager that holds a list of ILog sinks and a settings object. Every
 * Write overload is abstract, so a subclass decides how each call reaches the sinks. The
 * parameterless constructor starts with an empty list.
 */
using Lordenix.Data.Logging.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Logging.Abstracts
{
	[ExcludeFromCodeCoverage]
	public abstract class LogManagerTemplate : ILogManager
	{
		protected LogManagerTemplate() : this(new List<ILog>())
		{
		}

		/// <summary>
		/// The given list is stored as is, so later changes the caller makes to that list show up
		/// in Loggers.
		/// </summary>
		protected LogManagerTemplate(IList<ILog> loggers)
		{
			Loggers = loggers;
		}

		public IList<ILog> Loggers { get; set; }

		public abstract void Write(Exception ex, string logName = "");

		public abstract void Write(string message, Severity severity, string logName = "");

		public abstract void Write(string message, string logName = "");

		public abstract void Write(string message, string logName = "", params object[] values);

		public abstract void Write(MessageEntry message, string logName = "");

		public abstract void Write(MessageCollection messages, string logName = "");

		public LogManagerSettings Settings { get; set; }
	}
}
