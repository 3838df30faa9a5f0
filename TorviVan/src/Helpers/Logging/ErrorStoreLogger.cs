/*
 * A logger that sends every kind of log entry to StackExchange.Exceptional's ErrorStore together
 * with the current HttpContext. Plain messages are wrapped in new Exception objects so they fit
 * the exception-based store. Each call attaches a dictionary of custom fields, which holds the log
 * name and, where known, the severity and details.
 */
using System;
using System.Collections.Generic;
using Lordenix;
using Lordenix.Data.Logging.Abstracts;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using StackExchange.Exceptional;

namespace TorviVan.Helpers.Logging
{
    public class ErrorStoreLogger : LogTemplate
    {
        public ErrorStoreLogger(LordenixCore core) : base(core)
        { }

        /// <summary>
        /// An empty or whitespace log name falls back to the core's application name, so every
        /// entry is labelled.
        /// </summary>
        private string GetLogName(string logName = "")
        {
            if (!String.IsNullOrWhiteSpace(logName)) return logName;
            return Core.ApplicationName;
        }
        public override void Write(Exception ex, string logName = "")
        {
            // HttpContext.Current is null outside a request thread, and that null is passed on to
            // ErrorStore as it is.
            var ctx = System.Web.HttpContext.Current;
            var additionalFields = new Dictionary<string, string> { { "logName", GetLogName(logName) } };
            ErrorStore.LogException(ex, ctx, true, false, additionalFields);
        }
        public override void Write(string message, Severity severity, string logName = "")
        {
            var ctx = System.Web.HttpContext.Current;
            var ex = new Exception(message);
            var additionalFields = new Dictionary<string, string> { { "Log name", GetLogName(logName) }, { "Severity", severity.GetDescription() } };
            ErrorStore.LogException(ex, ctx, false, false, additionalFields);
        }
        public override void Write(string message, string logName = "")
        {
            var ctx = System.Web.HttpContext.Current;
            var ex = new Exception(message);
            var additionalFields = new Dictionary<string, string> { { "Log name", GetLogName(logName) }};
            ErrorStore.LogException(ex, ctx, false, false, additionalFields);
        }
        public override void Write(string message, string logName = "", params object[] values)
        {
            var ctx = System.Web.HttpContext.Current;
            // The message is a composite format string: "Order {0} failed" with values {42} logs
            // "Order 42 failed". A placeholder index beyond the supplied values throws a
            // FormatException before anything is logged.
            var ex = new Exception(String.Format(message,values));
            var additionalFields = new Dictionary<string, string> { { "Log name", GetLogName(logName) } };
            ErrorStore.LogException(ex, ctx, false, false, additionalFields);
        }
        public override void Write(MessageEntry message, string logName = "")
        {
            var ctx = System.Web.HttpContext.Current;
            // An entry that carries its own exception is logged with that exception and its stack.
            // Otherwise its message is wrapped, and the entry's severity and details go in the
            // custom fields.
            var ex = (message.Exception == null) ? new Exception(message.Message) : message.Exception;
            var additionalFields = new Dictionary<string, string> { { "Log name", GetLogName(logName) }, { "Severity", message.Severity.GetDescription() }, { "Details", message.Details } };
            ErrorStore.LogException(ex, ctx, false, false, additionalFields);
        }
        public override void Write(MessageCollection messages, string logName = "")
        {
            // Each entry becomes its own separate ErrorStore record through the MessageEntry
            // overload.
            foreach (var message in messages)
            {
                Write(message, logName);
            }
        }

    }
}
