/*
 * Compiles script files from a folder through a ScriptEngine and recompiles them when they change.
 * The constructor ensures the folder exists and can compile every matching file in it and its
 * subfolders. FileWatch then listens for create, change and delete events in the top folder only,
 * and sends them to OnChanged. OnChanged keeps a per-file record of the last write time so that
 * repeated events for one write compile it once. It waits for the writer to release the file
 * before reading it. Each script's assembly name is its file name up to the first dot.
 */
using System;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using System.IO;
using System.Threading;

namespace MelreNor
{
    public class ScriptWatch
    {
        FileSystemWatcher fileWatcher;
        ScriptEngine      scriptEngine;
        /// <summary>
        /// This glob pattern selects files both for the startup compile and for the watcher.
        /// </summary>
        public string     ScriptNameFilter = "*.asascr";

        /// <summary>
        /// Keyed by the event's file name relative to the watched folder, and holds the write time
        /// seen at the last compile.
        /// </summary>
        private  Dictionary<string, FileInfo> fileInfoCache
                                           = new Dictionary<string, FileInfo>();
        private string path                = "";
        /// <summary>
        /// Creates the script folder if missing and optionally compiles
        /// all files found matching ScriptNameFilter.
        /// </summary>
        public ScriptWatch(ScriptEngine engine, string scriptFolderPath, bool compileOnStartup = true)
        {
            scriptEngine = engine;
            if(!Directory.Exists(scriptFolderPath))
            Directory.CreateDirectory(scriptFolderPath);
            path=scriptFolderPath;
            if(compileOnStartup)
            {
                CompileFolder(SearchOption.AllDirectories);
            }

        }
        public void CompileFolder(SearchOption option)
        {
            // Recursive in the constructor's call, so subfolder files compile at startup even
            // though the watcher is not set to include subdirectories.
            string[] files = Directory.GetFiles(path,ScriptNameFilter,option);
            Console.WriteLine("Searching for Scripts...");
            for(int i=0;i<files.Length;i++)
            using (StreamReader reader = new StreamReader(files[i]))
            {
                string name = Path.GetFileName(files[i]);
                // Takes the text before the first dot, so "Hero.v2.asascr" compiles as "Hero".
                // Files with the same base name overwrite each other in the engine's cache.
                string[] paths = name.Split('.')[0].Split('\\');
                string fileName =paths[paths.Length-1];
                Console.WriteLine("{0} {1} - {2}/{3}","Compiling",fileName,i+1,files.Length);
                string srcCode = reader.ReadToEnd();
                scriptEngine.Compile(fileName,srcCode);

            }
            Console.WriteLine("Compilation Complete.");
            Console.WriteLine();
        }
        /// <summary>
        /// Watches a folder, compiling any new files, or changed files
        /// found matching ScriptNameFilter.
        /// </summary>
        public void FileWatch()
        {

            // Events arrive on thread-pool threads, so OnChanged and the engine run outside the
            // caller's thread.
            fileWatcher = new FileSystemWatcher();
            fileWatcher.Path = path;
            fileWatcher.NotifyFilter = NotifyFilters.FileName 
                                     | NotifyFilters.DirectoryName 
                                     | NotifyFilters.LastWrite 
                                     | NotifyFilters.LastAccess;

            fileWatcher.Filter = ScriptNameFilter;

            fileWatcher.Changed += OnChanged;
            fileWatcher.Created += OnChanged;
            // Deleted events also reach OnChanged, which drops the file from the cache.
            fileWatcher.Deleted += OnChanged;
            // Nothing is reported until this is set, so all handlers are attached first.
            fileWatcher.EnableRaisingEvents = true;
        }
        /// <summary>
        /// Internal function for file watch (to compile on change) 
        /// </summary>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {

            if (e.ChangeType == WatcherChangeTypes.Deleted)
            {
                fileInfoCache.Remove(e.Name);
                return;
            }

            // A file seen for the first time is cached with this same FileInfo, so its difference
            // below is zero. It is still compiled because newfile is true.
            FileInfo fileInfo = new FileInfo(e.FullPath);
            bool newfile      = false;

            if (!fileInfoCache.ContainsKey(e.Name)) 
            {
                fileInfoCache.Add(e.Name, fileInfo);
                newfile = true;
            }
            FileInfo cachedinfo = fileInfoCache[e.Name];

            // For example, a cached write time of 12.000 s and a new one of 12.250 s gives 250 ms,
            // so the file compiles again.
            double difference   = (fileInfo.LastWriteTime - cachedinfo.LastWriteTime).TotalMilliseconds;

            // An event for a known file is skipped if it was not written after the last compile;
            // this filters duplicate events.
            if( ( !newfile  && difference <= 0) )
                return;

            int loops=0;

            // Polls every 100 ms and gives up when loops reaches 10, which is about one second of
            // waiting.
            while (IsFileLocked(fileInfo))
            {
                Thread.Sleep(100);
                loops++;
                if(loops==10)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("Could not compile \"{0}\" file is in use.", e.FullPath);
                    Console.ResetColor();
                    return;
                }
            }

            // A fresh FileInfo records the write time as of this compile, which later events are
            // compared against.
            fileInfoCache[e.Name] = new FileInfo(e.FullPath);
            fileInfoCache[e.Name].Refresh();
            using(StreamReader reader           = new StreamReader(e.FullPath))
            {      
                // Matches the naming rule of CompileFolder, so a watched change replaces the
                // assembly built at startup.
                string name       = e.Name.Split('.')[0]; /*remove extension*/
                string srcCode    = reader.ReadToEnd();
                scriptEngine.Compile(name, srcCode);
            }
            
        }
        /// <summary>
        /// Returns true if file is in use.
        /// </summary>
        protected static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // An exclusive open fails while any other handle is open. A missing file also
                // throws an IOException subclass and so counts as locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
                        }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

    };
}
