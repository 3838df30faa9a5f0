/*
 * Defines the base for single log sinks. It keeps the LordenixCore passed in, for subclasses to
 * use through the protected Core field, and leaves all six Write overloads abstract.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Data.Logging.Interfaces;

namespace Lordenix.Data.Logging.Abstracts
{
	[ExcludeFromCodeCoverage]
	public abstract class LogTemplate : ILog
	{
		/// <summary>
		/// Set once by the constructor; DatabaseLogger reads the application name from it.
		/// </summary>
		protected LordenixCore Core;

		protected LogTemplate(LordenixCore core)
		{
			Core = core;
		}

		public abstract void Write(Exception ex, string logName = "");

		public abstract void Write(string message, Severity severity, string logName = "");

		public abstract void Write(string message, string logName = "");

		public abstract void Write(string message, string logName = "", params object[] values);

		public abstract void Write(MessageEntry message, string logName = "");

        public abstract void Write(MessageCollection messages, string logName = "");
	}
}
