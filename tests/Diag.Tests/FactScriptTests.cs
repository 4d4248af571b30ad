/*
 * Tests the fact-script path. SdScript<FactCreator> compiles a script. Run chains "new
 * Fact().Execute" onto it and calls the result on a small test report. Report builds that report
 * with SdMap rows for the examples to filter. The editor's starting template and three embedded
 * example scripts are checked, as are error counts and the compile-output dialog's error and
 * warning lists.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Diag.Database.Models.DalreLin;
using Diag.Facts;
using Diag.Viewer.Win.Dialogs;
using Diag.Viewer.Win.Pages;
using Realms;
using Xunit;

namespace Diag.Tests
{
    public class FactScriptTests
    {
        static FactScriptTests()
        {
            // As App.OnStartup does: SdScript looks these up among the loaded assemblies.
            foreach (var name in new[] { "netstandard", "System.Linq", "System.Linq.Expressions", "System.Linq.Queryable", "MongoDB.Bson", "Realm" })
                Assembly.Load(name);
        }

        static string Template()
        {
            var source = File.ReadAllText(TestDir.InRepository("DiagViewerWin", "src", "Pages", "EditorPage.xaml.cs"));
            // Takes the text between the first pair of triple quotes after "string FactSource" in
            // the editor page's source. The +3 skips the opening quotes.
            var start = source.IndexOf("\"\"\"", source.IndexOf("string FactSource")) + 3;
            return source.Substring(start, source.IndexOf("\"\"\"", start) - start);
        }

        static string Example(string name)
        {
            // The examples are embedded in the viewer assembly under "Diag.Viewer.Win.Facts." plus
            // the file name.
            using var reader = new StreamReader(typeof(SdScript<>).Assembly.GetManifestResourceStream("Diag.Viewer.Win.Facts." + name + ".cs"));
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Compiles the script and runs "new Fact().Execute" on the report, as the editor's Run does.
        /// </summary>
        static FactResult Run(string script, UserData userData)
        {
            var compiled = SdScript<FactCreator>.Compile(script);
            // On a failed compile, the assertion message lists every compiler message.
            Assert.True(compiled.IsOk, string.Join("\n", compiled.CompileOutput.Messages));
            // ContinueWith adds an expression whose value is the Execute delegate. Invoke(null)
            // runs the script without globals, and .Result waits for that delegate. The delegate
            // is then called with the UserData as its ISdFile.
            return compiled.Script
                .ContinueWith<Func<ISdFile, FactResult>>("new Fact().Execute")
                .CreateDelegate()
                .Invoke(null)
                .Result(userData);
        }

        static UserData Report()
        {
            var dir = TestDir.Create();
            // The rows cover each example's filter. There are services of two products, two
            // browser extensions of which one has no product, and one SepAgent URL.
            var sd = TestReport.Create(dir, realm =>
            {
                realm.Add(new SdMap { Name = "DlpAgentSvc", ProductShortName = "DlpAgent", MapTypeStr = "Service", Value = "Running" });
                realm.Add(new SdMap { Name = "SepSvc", ProductShortName = "SepAgent", MapTypeStr = "Service", Value = "Stopped" });
                realm.Add(new SdMap { Name = "Chrome DLP", ProductShortName = "DlpAgent", MapTypeStr = "BrowserExtension", Value = "1.2" });
                realm.Add(new SdMap { Name = "AdBlock", MapTypeStr = "BrowserExtension", Value = "3.0" });
                realm.Add(new SdMap { Name = "Updates", ProductShortName = "SepAgent", MapTypeStr = "Url", Value = "https://example.test/u" });
            });
            // The report's working folder is "work" inside the same fresh test folder.
            return new UserData(sd, Path.Combine(dir, "work"));
        }

        [Fact]
        public void TemplateCompilesAndRunsToOk()
        {
            var result = Run(Template(), Report());
            Assert.Equal(Status.Ok, result.Status.Status);
            // The template returns Ok without making a fact.
            Assert.Null(result.SdFact);
        }

        /// <summary>
        /// SepSvc is left out of the services fact because it belongs to SepAgent. Both extensions
        /// are listed, and only the DlpAgent one is marked.
        /// </summary>
        [Theory]
        [InlineData("DlpAgentServices", "DlpAgent services", "DlpAgentSvc: Running")]
        [InlineData("DlpAgentBrowserExtensions", "DlpAgent browser extensions", "Chrome DLP: 1.2 (DlpAgent)\nAdBlock: 3.0")]
        [InlineData("SepUrls", "SepAgent URLs", "Updates: https://example.test/u")]
        public void ExamplesGenerateTheirFacts(string example, string name, string value)
        {
            var result = Run(Example(example), Report());
            Assert.Equal(Status.GenerateFact, result.Status.Status);
            Assert.Equal(name, result.SdFact.Name);
            // The examples join their lines with Environment.NewLine, so the "\n" in the expected
            // text is turned into that.
            Assert.Equal(value.Replace("\n", Environment.NewLine), result.SdFact.Value);
        }

        [Fact]
        public void ErrorsAreCountedAndListed()
        {
            // Fact leaves the abstract OnExecute unimplemented, which gives exactly one error,
            // CS0534.
            var compiled = SdScript<FactCreator>.Compile("using Diag.Facts; public class Fact : FactCreator { }");
            Assert.Equal(1, compiled.CompileOutput.Errors);
            Assert.False(compiled.IsOk);
            Assert.Contains(compiled.CompileOutput.Messages, m => m.Contains("error CS0534"));
        }

        [Fact]
        public void CompileOutputDialogListsWarningsApartFromErrors()
        {
            // The unused "int x" gives warning CS0168 and the undefined Nope() gives error CS0103.
            // Each must land in its own list.
            var compiled = SdScript<FactCreator>.Compile("using Diag.Facts;\n"
                + "public class Fact : FactCreator { protected override FactStatus OnExecute(ISdFile f) { int x; return Nope(); } }");
            var vm = new ShowCompileOutputVm { CompileOutput = compiled.CompileOutput };
            // Activate runs the WhenActivated setup of the ViewModel base, so the lists are read
            // while the view model is active; disposing the activation ends it.
            using (vm.Activator.Activate())
            {
                Assert.Contains("error CS0103", Assert.Single(vm.Errors).Message);
                Assert.Contains("warning CS0168", Assert.Single(vm.Warnings).Message);
            }
        }
    }
}
