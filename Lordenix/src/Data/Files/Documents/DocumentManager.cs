/*
 * Copies files, folders and streams into a document folder built from RootPath, Folder and ID, and
 * lists, opens, moves and deletes the files there. When the constructor gets a user name and a
 * non-empty password, it keeps a NetworkCredential, and most file operations then run inside a
 * NetworkConnection scope. Without credentials they use the file system directly. The constructor
 * creates the folder up front, so the other methods work in a folder that already exists. Save,
 * remove and list failures are shown through Core.Dialogs and then swallowed, which leaves an
 * empty string, null or nothing as the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Transactions;
using Lordenix.Helpers.Extentions;
using Lordenix.Helpers.Translation;
using Microsoft.Win32;

namespace Lordenix.Data.Files.Documents
{
	public class DocumentManager
	{
		private readonly LordenixCore Core;

		/// <summary>
		/// Null unless the constructor received usable credentials; the methods check it to decide
		/// whether to wrap their file access in a NetworkConnection.
		/// </summary>
		private readonly System.Net.NetworkCredential networkCredentials;

		private readonly DocumentPermissions DocumentPermissions;

		public string RootPath { get; set; }
		public string Folder { get; set; }
		public string ID { get; set; }

		/// <summary>
		/// Joined with Path.Combine, so RootPath "\\server\docs", Folder "Orders" and ID "42" give
		/// "\\server\docs\Orders\42".
		/// </summary>
		public string FullPath
		{
			get
			{
				return Path.Combine(RootPath, Folder, ID);
			}
		}

		public DocumentManager(LordenixCore core, string rootPath, string folder, string id, NetworkCredentials credentials, DocumentPermissions documentPermissions)
		{
			RootPath = rootPath;
			Folder = folder;
			ID = id;
			Core = core;
			DocumentPermissions = documentPermissions;

			// Credentials count only when the user name is not blank and the password is not
			// empty; a non-blank Domain selects the three-argument NetworkCredential constructor.
			if (credentials != null && !string.IsNullOrWhiteSpace(credentials.UserName) && !string.IsNullOrEmpty(credentials.Password))
			{
				// The password is copied character by character into a SecureString, which is made
				// read-only before NetworkCredential receives it.
				System.Security.SecureString ss = new System.Security.SecureString();
				var password = credentials.Password;
				for (int pc = 0; pc < password.Length; pc++)
				{
					ss.AppendChar(password[pc]);
				}
				ss.MakeReadOnly();

				networkCredentials = null;

				if (!string.IsNullOrWhiteSpace(credentials.Domain))
					networkCredentials = new System.Net.NetworkCredential(credentials.UserName, ss, credentials.Domain);
				else
					networkCredentials = new System.Net.NetworkCredential(credentials.UserName, ss);

				// The connection is scoped to RootPath, and the folder chain under it is created
				// while that connection is open.
				using (new NetworkConnection(RootPath, networkCredentials))
				{
					if (!Directory.Exists(FullPath))
						Directory.CreateDirectory(FullPath);
				}
			}
			else
			{
				if (!Directory.Exists(FullPath))
					Directory.CreateDirectory(FullPath);
			}
		}

		public void SaveFiles(string[] fileNames)
		{
			for (int i = 0; i < fileNames.Length; i++)
			{
				SaveFile(fileNames[i]);
			}
		}

		public void SaveFile(string file)
		{
			var fileInfo = new FileInfo(file);
			SaveFile(fileInfo);
		}

		/// <summary>
		/// Writes the whole stream into FullPath under fileName and returns the path written, or an
		/// empty string after an error dialog.
		/// </summary>
		public string SaveFile(string fileName, Stream stream)
		{
			if (stream == null)
				throw new ArgumentException(nameof(stream));

			var destFile = FullPath + Path.DirectorySeparatorChar + fileName;

			try
			{
				if (FileExists(destFile))
				{
					// On a name clash a 14-digit timestamp is inserted before the last dot, so
					// "report.pdf" becomes "report", then the stamp, then ".pdf". A name with no
					// dot makes LastIndexOf return -1, so Insert throws and the catch reports a
					// save error.
					destFile = destFile.Insert(destFile.LastIndexOf('.'), DateTime.Now.ToString("yyyyMMddHHmmss"));
				
					if (networkCredentials != null)
					{
						using (new NetworkConnection(FullPath, networkCredentials))
							File.WriteAllBytes(destFile, stream.ToByteArray());
					}
					else
						File.WriteAllBytes(destFile, stream.ToByteArray());
				}
				else
				{
					if (networkCredentials != null)
					{
						using (new NetworkConnection(FullPath, networkCredentials))
							File.WriteAllBytes(destFile, stream.ToByteArray());
					}
					else
						File.WriteAllBytes(destFile, stream.ToByteArray());
				}

				return destFile;
			}
			catch (Exception ex)
			{
				Core.Dialogs.ShowError(Translation.GetTranslationByKey("DocumentManager.SaveFile.Error", "Fout tijdens het opslaan van document: "), ex);

				return String.Empty;
			}
		}

		/// <summary>
		/// Copies one file into FullPath under its bare name, or expands a directory through
		/// SaveDirectory; errors are shown and swallowed.
		/// </summary>
		public void SaveFile(FileInfo fileInfo)
		{
			var destFile = FullPath + Path.DirectorySeparatorChar + fileInfo.Name;

			if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
			{
				SaveDirectory(fileInfo.FullName);
				return;
			}

			try
			{
				if (FileExists(destFile))
				{
					// On a clash every occurrence of the extension in the path is replaced by a
					// space, then the timestamp and the extension are appended, so "a.txt" becomes
					// "a ", then the stamp, then ".txt".
					destFile = destFile.Replace(fileInfo.Extension, " ") + DateTime.Now.ToString("yyyyMMddHHmmss") + fileInfo.Extension;

					if (networkCredentials != null)
					{
						using (new NetworkConnection(FullPath, networkCredentials))
							File.Copy(fileInfo.FullName, destFile, true);
					}
					else
						File.Copy(fileInfo.FullName, destFile, true);
				}
				else
				{
					if (networkCredentials != null)
					{
						using (new NetworkConnection(FullPath, networkCredentials))
							File.Copy(fileInfo.FullName, destFile);
					}
					else
						File.Copy(fileInfo.FullName, destFile);
				}
			}
			catch (Exception ex)
			{
				Core.Dialogs.ShowError(Translation.GetTranslationByKey("DocumentManager.SaveFile.Error", "Fout tijdens het opslaan van document: "), ex);
			}
		}

		/// <summary>
		/// Checks for a file under FullPath, connected to the share when credentials are set.
		/// </summary>
		private bool FileExists(string file)
		{
			if (networkCredentials == null)
				return File.Exists(file);

			using (new NetworkConnection(FullPath, networkCredentials))
				return File.Exists(file);
		}

		/// <summary>
		/// Collects the files of every subfolder and saves each one flat into FullPath, so equal
		/// names from different subfolders go through the timestamp renaming in SaveFile.
		/// </summary>
		private void SaveDirectory(string dir)
		{
			string[] dirFiles = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);

			foreach (var file in dirFiles)
			{
				SaveFile(file);
			}
		}

		/// <summary>
		/// Moves only the top-level files of FullPath into destination and keeps their names;
		/// subfolders stay where they are.
		/// </summary>
		public void MoveFiles(string destination)
		{
			string[] files;
			if (networkCredentials != null)
			{
				using (new NetworkConnection(FullPath, networkCredentials))
					files = Directory.GetFiles(FullPath);
			}
			else
				files = Directory.GetFiles(FullPath);

			if (!Directory.Exists(destination))
			{
				if (networkCredentials != null)
				{
					using (new NetworkConnection(RootPath, networkCredentials))
					{
						// Existence is checked again because the first check ran without the
						// network connection.
						if (!Directory.Exists(destination))
							Directory.CreateDirectory(destination);
					}
				}
				else
					Directory.CreateDirectory(destination);
			}

			if (networkCredentials != null)
			{
				using (new NetworkConnection(FullPath, networkCredentials))
				{
					for (int i = 0; i < files.Length; i++)
						File.Move(files[i], Path.Combine(destination, Path.GetFileName(files[i])));
				}
			}
			else
			{
				for (int i = 0; i < files.Length; i++)
					File.Move(files[i], Path.Combine(destination, Path.GetFileName(files[i])));
			}
		}

		/// <summary>
		/// Starts the file through the shell so that its associated application opens it;
		/// ErrorDialog lets the system show a dialog when the start fails.
		/// </summary>
		public void OpenFile(FileInfo fileInfo)
		{
			Process process = new Process();
			process.StartInfo.ErrorDialog = true;
			process.StartInfo.FileName = fileInfo.FullName;
			process.StartInfo.UseShellExecute = true;

			// Without edit rights the file is marked read-only until the application the shell opens
			// it with exits, then its original attributes are restored.
			if (DocumentPermissions != null && !DocumentPermissions.CanEdit)
			{
				if (networkCredentials != null)
				{
					using (new NetworkConnection(fileInfo.Directory.FullName, networkCredentials))
					{
						var attributes = File.GetAttributes(fileInfo.FullName);

						try
						{
							File.SetAttributes(fileInfo.FullName, attributes | FileAttributes.ReadOnly);
							
							// WaitForExit blocks the caller until the opened application exits. If
							// Start returns false, no process is waited on and the attributes are
							// restored at once.
							if (process.Start())
								process.WaitForExit();
						}
						finally
						{
							// Also runs when Start throws, so a failed start does not leave the
							// read-only flag that was added here.
							File.SetAttributes(fileInfo.FullName, attributes);
						}
					}
				}
				else
				{
					var attributes = File.GetAttributes(fileInfo.FullName);

					try
					{
						File.SetAttributes(fileInfo.FullName, attributes | FileAttributes.ReadOnly);
						
						if (process.Start())
							process.WaitForExit();
					}
					finally
					{
						File.SetAttributes(fileInfo.FullName, attributes);
					}
				}

				return;
			}
			else
			{
				// With edit rights the method returns right after starting the process, and any
				// start failure is swallowed without a message.
				try
				{
					if (networkCredentials != null)
					{
						using (new NetworkConnection(fileInfo.Directory.FullName, networkCredentials))
						{
							process.Start();
						}
					}
					else
						process.Start();
				}
				catch (Exception)
				{
					return;
				}
			}
		}

		public void RemoveFile(string file)
		{
			var fileInfo = new FileInfo(file);
			RemoveFile(fileInfo);
		}

		/// <summary>
		/// The connection is scoped to the file's own directory, so the file need not lie under
		/// FullPath.
		/// </summary>
		public void RemoveFile(FileInfo fileInfo)
		{
			try
			{
				if (networkCredentials != null)
				{
					using (new NetworkConnection(fileInfo.Directory.FullName, networkCredentials))
					{
						fileInfo.Delete();
					}
				}
				else
					fileInfo.Delete();
			}
			catch (Exception ex)
			{
				Core.Dialogs.ShowError(Translation.GetTranslationByKey("DocumentManager.RemoveFile.Error", "Fout tijdens het verwijderen van document: "), ex);
			}
		}

		/// <summary>
		/// Returns the non-hidden top-level files of FullPath, or null after an error dialog, so
		/// callers must handle null.
		/// </summary>
		public List<FileInfo> GetFiles()
		{
			try
			{
				DirectoryInfo di = null;

				if (networkCredentials != null)
				{
					using (new NetworkConnection(FullPath, networkCredentials))
					{
						di = new DirectoryInfo(FullPath);
						// The list is built inside the using block so the directory is read while
						// the connection is open.
						return di.GetFiles().Where(pWhere => (pWhere.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden).ToList();
					}
				}
				else
					di = new DirectoryInfo(FullPath);

				return di.GetFiles().Where(pWhere => (pWhere.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden).ToList();
			}
			catch (Exception ex)
			{
				Core.Dialogs.ShowError(Translation.GetTranslationByKey("DocumentManager.GetFiles.Error", "Fout tijdens het ophalen van documenten: "), ex);
				return null;
			}
		}

		/// <summary>
		/// Reads the extension's ProgID from HKEY_CLASSES_ROOT, then the default value of its
		/// shell\open\command key, and strips "%1", quotes and "/dde". For example, a command of
		/// "C:\App\app.exe" "%1" becomes C:\App\app.exe after trimming.
		/// </summary>
		private static bool TryGetRegisteredApplication(string extension, out string registeredApp)
		{
			var progID = GetClassesRootKeyDefaultValue(extension);

			if (progID == null)
			{
				registeredApp = null;
				return false;
			}

			// Path.Combine supplies the backslash separators that registry key paths use.
			var app = GetClassesRootKeyDefaultValue(Path.Combine(progID, "shell", "open", "command"));

			if (app == null)
			{
				registeredApp = null;
				return false;
			}

			registeredApp = app.Replace("%1", string.Empty).Replace("\"", string.Empty).Replace("/dde", string.Empty).Trim();
			return true;
		}

		/// <summary>
		/// Returns the key's unnamed default value as text, or null when the key or the value is
		/// absent.
		/// </summary>
		private static string GetClassesRootKeyDefaultValue(string keyPath)
		{
			using (var key = Registry.ClassesRoot.OpenSubKey(keyPath))
			{
				if (key == null)
					return null;

				var x = key.GetValue(null);

				if (x == null)
					return null;

				return x.ToString();
			}
		}

		[Serializable]
		public class DocumentException : Exception
		{
			public DocumentException() { }
			public DocumentException(string message) : base(message) { }
			public DocumentException(string message, Exception inner) : base(message, inner) { }
			protected DocumentException(
			  System.Runtime.Serialization.SerializationInfo info,
			  System.Runtime.Serialization.StreamingContext context)
				: base(info, context)
			{

			}
		}
	}
}
