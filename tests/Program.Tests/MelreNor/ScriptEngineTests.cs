using System;
using System.IO;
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
            Console.SetError(error);
            try { engine.Compile("broken", "public class C { int M() { return \"x\"; } }"); }
            finally { Console.SetError(old); }

            Assert.Contains("CS0029", error.ToString());
            Assert.Null(engine.Invoke("broken", "C", "M"));
        }
    }
}
