/*
 * Implements ILog with Write overloads that all do nothing. It suits places that need a logger but
 * should record nothing, and it never inspects the arguments, even null ones.
 */
using Lordenix.Data.Logging.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Logging
{
	[ExcludeFromCodeCoverage]
	public class NullLogger : ILog
	{
		public void Write(Exception ex, string logName = "")
		{
		}

		public void Write(string message, Severity severity, string logName = "")
		{
		}

		public void Write(string message, string logName = "")
		{
		}

		public void Write(string message, string logName = "", params object[] values)
		{
		}

		public void Write(MessageEntry message, string logName = "")
		{
		}

		public void Write(MessageCollection messages, string logName = "")
		{
		}
	}
}
