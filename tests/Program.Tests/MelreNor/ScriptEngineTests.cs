/*
 * Compiles C# script text under a name with ScriptEngine and invokes methods of its types by type
 * and method name. ScriptWatch feeds changed script files in a folder to the same engine. The
 * tests cover a run command in the script header, compile errors written to Console.Error, and a
 * file deleted after it was compiled.
 */
using System;
using System.IO;
using System.Reflection;
using MelreNor;
using Xunit;

namespace Program.Tests.MelreNor
{
    public class ScriptEngineTests
    {
        [Fact]
        public void CompilesAndRunsAScript_AndAutoRunsTheRunCommand()
        {
            var engine = new ScriptEngine();
            // The test expects the ~RUN:S.Calc:Touch~ header to run Touch once at compile time;
            // hits is static, so Hits on a later instance returns 1.
            engine.Compile("calc", "~RUN:S.Calc:Touch~ namespace S { public class Calc { static int hits; public int Add(int a, int b) { return a + b; } public void Touch() { hits++; } public int Hits() { return hits; } } }");

            Assert.Equal(5, engine.Invoke("calc", "S.Calc", "Add", 2, 3));
            Assert.Equal(1, engine.Invoke("calc", "S.Calc", "Hits"));
        }

        [Fact]
        public void ReportsACompileErrorAndRunsNothing()
        {
            var engine = new ScriptEngine();
            var error = new StringWriter();
            var old = Console.Error;
            // Console.Error is redirected to capture the compiler message, and restored in finally
            // even if Compile throws.
            Console.SetError(error);
            try { engine.Compile("broken", "public class C { int M() { return \"x\"; } }"); }
            finally { Console.SetError(old); }

            Assert.Contains("CS0029", error.ToString());
            // Invoke is expected to return null for a script that failed to compile.
            Assert.Null(engine.Invoke("broken", "C", "M"));
        }

        [Fact]
        public void DeletingACompiledScriptIsNotAnError()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var engine = new ScriptEngine();
            var watch = new ScriptWatch(engine, folder, false);
            // OnChanged is private, so it is called by reflection with a null sender to drive the
            // watcher without waiting for file system events.
            var onChanged = typeof(ScriptWatch).GetMethod("OnChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            var file = Path.Combine(folder, "calc.asascr");
            File.WriteAllText(file, "namespace S { public class Calc { public int One() { return 1; } } }");
            try
            {
                // The script name "calc" comes from the file name without its .asascr extension,
                // as the Invoke call below relies on.
                onChanged.Invoke(watch, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Changed, folder, "calc.asascr") });
                Assert.Equal(1, engine.Invoke("calc", "S.Calc", "One"));

                File.Delete(file);
                // The test passes if handling the deletion throws nothing.
                onChanged.Invoke(watch, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Deleted, folder, "calc.asascr") });
            }
            finally { Directory.Delete(folder, true); }
        }
    }
}
