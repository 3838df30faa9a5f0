/*
 * Buffers formatted log lines in memory and appends them to one text file per log name, by default
 * in a Logs folder under the user folder. Each line reads "time - severity - message". When the
 * buffer reaches MaxItemsBeforeFlush lines (5 by default), it is written out on a task, which is
 * waited on only when MultiThreaded is true. The isWriting flag stops a second write from starting
 * while one runs, and lines from a failed write are put back at the front of the buffer. Process
 * exit and unhandled exceptions trigger a flush that waits for the write to finish.
 */
using Lordenix.Data.Files;
using Lordenix.Data.Logging.Abstracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Lordenix.Helpers;

namespace Lordenix.Data.Logging
{
	public class FileLogger : LogTemplate
	{
		private string sessionLogFile;
		private bool isWriting;


		public FileLogger(LordenixCore core) : this(core, null)
		{
		}

		/// <summary>
		/// BuildLogPath must run before BuildLog, because BuildLog reads LogFolder. The default log
		/// name is the user name plus today's date, as &lt;user&gt;-yyyyMMdd. BuildLog runs before
		/// MaxItemsBeforeFlush is set, so during construction the threshold is still 0 and any line
		/// added then is flushed at once.
		/// </summary>
		public FileLogger(LordenixCore core, string logPath) : base(core)
		{
			if (string.IsNullOrWhiteSpace(logPath))
				BuildLogPath(UserFolderHelper.GetUserFolder(core) + "\\Logs");
			else
				BuildLogPath(logPath);

			DefaultLogName = string.Format("{0}-{1:yyyyMMdd}", Environment.UserName, DateTime.Now);
			BuildLog(DefaultLogName);

			isWriting = false;

			MaxItemsBeforeFlush = 5;

			//ligthweight way to register crash dump. 
			AppDomain.CurrentDomain.ProcessExit += EmergencyFlush;
			// Both events run EmergencyFlush, which waits for the write task so buffered lines
			// reach the file.
			AppDomain.CurrentDomain.UnhandledException += EmergencyFlush;

		}

		private void EmergencyFlush(object sender, EventArgs e)
		{
			FlushLog(true);
		}

		public string LogFolder { get; set; }
		public LinkedList<string> Messages { get; set; }
		public int MaxItemsBeforeFlush { get; set; }
		public bool MultiThreaded { get; set; }

		private string DefaultLogName { get; set; }

		/// <summary>
		/// Selects the file for the name, creating it if needed, then buffers the line. With the
		/// default threshold of 5, the fifth buffered line triggers a flush.
		/// </summary>
		private void AddMessage(string message, string logName, Severity severity = Severity.Note)
		{
			BuildLog(string.IsNullOrWhiteSpace(logName) ? DefaultLogName : logName);

			Messages.AddLast(string.Format("{0} - {1} - {2}", DateTime.Now, severity, message));

			if (Messages.Count >= MaxItemsBeforeFlush)
				FlushLog(MultiThreaded);
		}

		private void BuildLogPath(string path)
		{
			if (!Directory.Exists(path)) Directory.CreateDirectory(path);

			LogFolder = path;
		}

		/// <summary>
		/// Points sessionLogFile at &lt;folder&gt;\&lt;name&gt;.txt. A newly created file gets a
		/// first line "Log created" through Write, and then whatever is buffered is flushed.
		/// </summary>
		private void BuildLog(string name)
		{
			sessionLogFile = LogFolder + @"\" + name + ".txt";

			if (!File.Exists(sessionLogFile))
			{
				File.CreateText(sessionLogFile).Dispose();
				Write("Log created");
			}

			FlushLog(MultiThreaded);
		}

		/// <summary>
		/// Creates the buffer on first use, which is why the constructor can reach this before
		/// Messages is set. The buffer is cleared only when a write was started; if another write
		/// is running, the lines stay for the next flush.
		/// </summary>
		private void FlushLog(bool waitUntillDone)
		{
			if (Messages == null)
				Messages = new LinkedList<string>();

			if (Messages.Count <= 0) return;

			if (WriteLog(Messages.ToArray(), waitUntillDone))
				Messages.Clear();
		}

		/// <summary>
		/// Returns false only when a write is already running; otherwise it returns true, even
		/// though the task may still fail later. On failure, the continuation re-adds the lines to
		/// the front from last to first, so [a, b, c] comes back as a, b, c ahead of any newer
		/// lines.
		/// </summary>
		private bool WriteLog(IList<string> messages, bool waitUntillDone)
		{
			Thread.Sleep(1);

			if (isWriting)
				return false;

			isWriting = true;

			var task = Task.Factory.StartNew(() =>
			{
				try
				{
					File.AppendAllLines(sessionLogFile, messages);
					return true;
				}
				catch (Exception)
				{
					Console.WriteLine("Failed!");
					return false;
				}
			}).ContinueWith(t =>
			{
				if (!t.Result)
					for (int i = messages.Count - 1; i >= 0; i--)
						Messages.AddFirst(messages[i]);

				isWriting = false;

				return;
			});

			if (waitUntillDone)
				task.Wait();

			return true;
		}


		public override void Write(Exception ex, string logName = "")
		{
			XDocument content = XML.GetExceptionDocument(ex);
			AddMessage(content.ToString(), logName, Severity.Error);
		}

		public override void Write(string message, Severity severity, string logName = "")
		{
			AddMessage(message, logName, severity);
		}

		public override void Write(string message, string logName = "")
		{
			AddMessage(message, logName);
		}

		public override void Write(string message, string logName = "", params object[] values)
		{
			AddMessage(string.Format(message, values), logName);
		}

		public override void Write(MessageEntry message, string logName = "")
		{
			// Writes the message, then the details as a second line with the same severity when
			// they are present, then the exception as XML at Error severity. One entry can
			// therefore produce up to three lines.
			Write(message.Message, message.Severity, logName);

			if (!string.IsNullOrWhiteSpace(message.Details))
				Write(message.Details, message.Severity, logName);
			if (message.Exception != null)
				Write(message.Exception, logName);
		}

		public override void Write(MessageCollection messages, string logName = "")
		{
			foreach (var message in messages.Messages)
				Write(message, logName);
		}
	}
}
