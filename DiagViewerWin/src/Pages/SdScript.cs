/*
 * Compiles C# script text with Roslyn scripting and summarises the resulting diagnostics. The
 * public Compile imports the namespaces of SdFact and Realm and references the core, fact-library,
 * Realm, netstandard and System.Runtime assemblies. The private overload then builds a Script<T>,
 * compiles it and counts warnings and errors. The returned SdScript pairs the not-yet-run Script
 * with that count, so callers check Errors before running it.
 */
using Diag.Database.Models.DalreLin;
using Diag.Facts;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Realms;
using System.Collections.Immutable;
using System.Reflection;

namespace Diag.Viewer.Win.Pages
{
    /// <summary>
    /// Compiled script plus its diagnostic summary; T is the script's declared return type.
    /// </summary>
    public class SdScript<T>
    {
        public SdScriptCompileOutput CompileOutput { get; }
        public Script<T> Script { get; }

        /// <summary>
        /// Stricter than the check RunCmd makes: a single warning makes IsOk false, even though the
        /// script can still run.
        /// </summary>
        public bool IsOk => CompileOutput.Warnings == 0 && CompileOutput.Errors == 0;
        /// <summary>
        /// With 2 warnings and 1 error this reads "Detected 2 warning(s), 1 error(s), ".
        /// </summary>
        public string Summary => 
            IsOk 
                ? "All ok!" 
                : $"Detected {CompileOutput.Warnings} warning(s), {CompileOutput.Errors} error(s), ";

        public SdScript(Script<T> script, SdScriptCompileOutput compileOutput)
        {
            Script = script;
            CompileOutput = compileOutput;
        }

        public static SdScript<T> Compile(string script)
        {
            var references = AppDomain.CurrentDomain.GetAssemblies();
            // Each Single throws unless exactly one loaded assembly has that name, so compiling
            // fails early if netstandard, System.Runtime or Realm is not loaded exactly once.
            var netstandard = references.Single(a => a.GetName().Name == "netstandard");
            var netsystem = references.Single(a => a.GetName().Name == "System.Runtime");
            var realm = references.Single(a => a.GetName().Name == "Realm");

            // Only the Namespace of each type is used, and each becomes a using import for the
            // script.
            var namespaces = new Type[] 
            { 
                typeof(SdFact), 
                typeof(Realm) 
            };

            var assemblies = new Assembly[]
            {
                typeof(object).Assembly,
                typeof(SdFact).Assembly,
                typeof(Realm).Assembly,
                netstandard,
                netsystem
            };

            return Compile(script, namespaces, assemblies, null);
        }

        private static SdScript<T> Compile(string script, Type[] namespaceTypes, Assembly[] referenceTypes, Type? typeOfGlobals)
        {
            GC.Collect();

            // ScriptOptions is immutable, so each With or Add call returns a new instance that has
            // to be reassigned.
            var scriptOptions = ScriptOptions.Default.WithImports(namespaceTypes.Select(r => r.Namespace));
            scriptOptions = scriptOptions.AddReferences(referenceTypes);

            var scriptRunner = CSharpScript.Create<T>(script, scriptOptions, typeOfGlobals);
            // Compiling here makes the script ready to run; diagnostics are then read from the
            // compilation, and the Script is returned even when it has errors.
            scriptRunner.Compile();
            var scriptCompileDiagnostics = scriptRunner.GetCompilation().GetDiagnostics();

            return new SdScript<T>(
                scriptRunner,
                AnalyseDiagnostics(scriptCompileDiagnostics));
        }

        /// <summary>
        /// Every diagnostic's text goes into Messages, but only Warning and Error severities are
        /// counted: one error, two warnings and one Info give four messages, Warnings 2 and Errors
        /// 1.
        /// </summary>
        private static SdScriptCompileOutput AnalyseDiagnostics(ImmutableArray<Diagnostic> diagnostics)
        {
            var warningCount = 0;
            var errorCount = 0;
            var messages = new List<string>();
            foreach (var diag in diagnostics)
            {
                messages.Add(diag.ToString());
                if (diag.Severity == DiagnosticSeverity.Warning)
                {
                    warningCount++;
                }
                else if (diag.Severity == DiagnosticSeverity.Error)
                {
                    errorCount++;
                }
            }
            return new SdScriptCompileOutput(messages.ToArray(), warningCount, errorCount);
        }
    }

    /// <summary>
    /// Diagnostics of one compile, read-only after construction; the editor page shows Messages in
    /// its compile-output dialog when Errors is non-zero.
    /// </summary>
    public class SdScriptCompileOutput
    {
        public string[] Messages { get; }
        public int Warnings { get; }
        public int Errors { get; }

        public SdScriptCompileOutput(string[] messages, int warnings, int errors)
        {
            Messages = messages;
            Warnings = warnings;
            Errors = errors;
        }
    }
}
