/*
 * Compiles C# source strings into in-memory assemblies with Roslyn, caches each loaded assembly
 * under a caller-chosen name, and calls methods in them by reflection. Compile first passes the
 * source through the optional CustomProcessor, then through Process, which strips ~...~ commands
 * and records a RUN target. The text left over is compiled against the shared reference list. A
 * successful build is loaded and stored in assemblyCache, and the RUN target, if any, is then sent
 * to Invoke. References added with AddReference apply only to compilations made after the call.
 */
using System;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using System.IO;
using System.Linq;

namespace MelreNor
{
    public class ScriptEngine
    {
        /// <summary>
        /// Takes the assembly name and the raw source, and returns the text that command parsing
        /// and compilation then use.
        /// </summary>
        public delegate string CustomProcessorDelegate( string assembly, string src);
        /// <summary>
        ///   Custom method to process src in compile.
        /// <para>
        /// Commands in the source are enclosed in ~ with the following:
        /// <list type="bullet">
        ///     <listheader>
        ///         <term>Command</term>
        ///         <description>Params</description>
        ///     </listheader>
        ///      <item>
        ///         <term>RUN</term>
        ///         <description>Type:Method</description>
        ///     </item>
        /// </list>
        /// </para>
        /// </summary>
        public CustomProcessorDelegate CustomProcessor = null; 
        /// <summary>
        ///   Adds reference to all source files compiled.
        /// </summary>
        public void AddReference(params Type[] types)
        {
            // One reference is added per type, with no check for duplicates, so two types from the
            // same assembly add it twice.
            foreach(var t in types)
                dataReferences.Add( MetadataReference.CreateFromFile(t.Assembly.Location));

        }
        /// <summary>
        ///   Sets default DLLs to: object and enumerable.
        /// </summary>
        private void setDefaultReferences()
        {
            // These two references are set up in the constructor, so every compilation can use
            // core types and LINQ without calling AddReference.
            dataReferences.Add(  MetadataReference.CreateFromFile(typeof(Object).Assembly.Location));          
            dataReferences.Add(  MetadataReference.CreateFromFile(typeof(System.Linq.Enumerable).Assembly.Location));          
        }
        /// <summary>
        /// This list is shared by every later Compile call and is copied to an array each time.
        /// </summary>
        private List<MetadataReference> dataReferences = new List<MetadataReference>();
        /// <summary>
        /// Maps an assembly name to the most recently loaded successful build of that name.
        /// </summary>
        private Dictionary<string, System.Reflection.Assembly> assemblyCache               = new Dictionary<string, System.Reflection.Assembly>();

        public ScriptEngine()
        {
            setDefaultReferences();
        }
        /// <summary>
        /// Command parsing runs after CustomProcessor, so commands that the processor writes are
        /// also seen.
        /// </summary>
        private CompileObject Process(string assemblyName, string source)
        {
            CompileObject info = new CompileObject();
            info.source = source;
            if (CustomProcessor !=null)
               info.source= CustomProcessor(assemblyName,info.source);

            // Each pass removes at least one ~, so the loop ends. Every ~ anywhere in the text
            // counts as a delimiter.
            while (info.source.Contains("~"))
            {
                int i = info.source.IndexOf("~");
                // The index is relative to the character after the opening ~, so it equals the
                // length of the command text between the two tildes.
                int index=info.source.Substring(i+1).IndexOf("~");
                // A lone ~ with no partner is dropped, and the scan goes on with the rest of the
                // text.
                if(index==-1)
                {
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    Console.WriteLine("Could not find end of command, invalid tidle "+
                                      "character removed, code compilation will be continued.");
                    Console.ResetColor();
                    info.source=info.source.Remove(i,1);
                    continue;
                }

                // For example, with "~RUN:Foo:Bar~class Foo{}", i is 0 and index is 11, so command
                // is "RUN:Foo:Bar".
                string command = info.source.Substring(i+1, index);
                string[] operation = command.Split(':');
                Console.ForegroundColor = ConsoleColor.Red;
                switch(operation[0])
                {
                    case "RUN":
                        // AutoRun is set even when the parameter count is wrong. In that case the
                        // type and member stay null, so Invoke later does nothing and returns
                        // null.
                        info.AutoRun=true;
                        if(operation.Length!=3)
                            Console.WriteLine("Run command invalid, only 2 paramaters expected."+command);
                        else
                        {
                            info.AutoRunType = operation[1];
                            info.AutoRunMember=operation[2];  
                        }
                        break;
                    default:
                        Console.WriteLine("Command string invalid "+command);
                        break;
                    
                }
                Console.ResetColor();
                // Removes the command and both tildes. In the example above this is Remove(0, 13),
                // which leaves "class Foo{}".
                info.source=info.source.Remove(i, index+2);

            }
            
            return info;
        }
        /// <summary>
        ///   Add a src(string) to be compiled, with a name ID used to run source code.
        /// </summary>
        public void Compile(string assemblyName, string srcCode)
        {
            // Commands are stripped before parsing, so they never reach the C# parser.
            CompileObject info = Process(assemblyName, srcCode);

            SyntaxTree codeTree          = CSharpSyntaxTree.ParseText(info.source);
            CSharpCompilation compilation= CSharpCompilation.Create(
                assemblyName, 
                new[] { codeTree }, 
                dataReferences.ToArray(), 
                new CSharpCompilationOptions(
                        Microsoft.CodeAnalysis.OutputKind.DynamicallyLinkedLibrary
                    )
                );
            using(var stream = new MemoryStream())
            {
                // The assembly is emitted into memory only, and no file is written.
                EmitResult result = compilation.Emit(stream);

                if(!result.Success)
                {
                    // Only errors and warnings promoted to errors are printed. Plain warnings are
                    // not shown.
                    IEnumerable<Diagnostic> failures = result.Diagnostics.Where(
                                                       d => d.IsWarningAsError || 
                                                       d.Severity == DiagnosticSeverity.Error);

                    foreach(Diagnostic d in failures)
                    {
                        // Roslyn line and column positions are zero-based, so the printed numbers
                        // are one less than an editor's numbering.
                        var loc = d.Location.SourceTree.GetLineSpan(d.Location.SourceSpan);
                        int line= (loc.StartLinePosition.Line);
                        int col = (loc.StartLinePosition.Character);

                        Console.ForegroundColor = ConsoleColor.DarkRed;
                        Console.Error.Write("{0} (Line{1}:Col{2}) ",d.Id,line, col);
                        Console.ForegroundColor = ConsoleColor.Red;
                        Console.Error.WriteLine(d.GetMessage());

                    }
                    Console.ResetColor();
                }
                else
                {
                    // The stream is rewound, but ToArray copies the whole buffer whatever the
                    // position.
                    stream.Seek(0, SeekOrigin.Begin);
                    if(!assemblyCache.ContainsKey(assemblyName))
                    {
                        assemblyCache.Add(assemblyName,
                                          System.Reflection.Assembly.Load(stream.ToArray()));
                        Console.WriteLine("{0}: {1}", "Successfully compiled", assemblyName);
                    }
                    else
                    {
                        // A recompile replaces the cache entry, so later Invoke calls use the new
                        // build.
                        assemblyCache[assemblyName] = System.Reflection.Assembly.Load(stream.ToArray());
                        Console.WriteLine("{0}: {1}","Successfully recompiled",assemblyName);
                    }
                    // Auto-run happens only after the build has loaded and been cached, because
                    // Invoke looks the assembly up by name.
                    if(info.AutoRun)
                        Invoke(assemblyName,info.AutoRunType,info.AutoRunMember);
                          
                }
            }
        }
        /// <summary>
        ///   Invoke the member method of a Type inside of an compiled source file.
        ///   Stored in memory in the Dictionary assemblyCache with a matching name.
        /// </summary>
        public object Invoke( string assemblyName, string typeName, string memberName, params object[] args)
        {
            // An unknown assembly name or an empty type or member name skips the call and returns
            // null.
            if(assemblyCache.ContainsKey(assemblyName) && 
               !string.IsNullOrEmpty(typeName) && 
               !string.IsNullOrEmpty(memberName)
                )
            {
                try
                {
                    // GetType needs the namespace-qualified type name and returns null if none
                    // matches. The next line then throws, and the catch below handles it.
                    var type     = assemblyCache[assemblyName].GetType(typeName);
                    // A new instance is created on every call, so the type needs a public
                    // parameterless constructor, and no state carries over between calls.
                    var instance = Activator.CreateInstance(type);
                    var value    = type.InvokeMember(memberName, 
                                   System.Reflection.BindingFlags.InvokeMethod, 
                                   null, instance, args);
                    return value;
                }
                catch(Exception ex)
                {
                    // Failures are printed and the method falls through to return null, which a
                    // caller cannot tell apart from a method that returned null.
                    Console.WriteLine("Invocation error for {0} - throw {1} : {2}", 
                                     typeName+"."+memberName, 
                                     ex.Message,
                                     ex.InnerException
                                     );
                }
            }
            return null;
            
        }
    };
    
}
