/*
 * Tests the viewer against real inputs: the startup page named in App.xaml must exist as compiled
 * BAML, command-line switches must parse in several prefix forms, and a report built by TestReport
 * must open into its database and files. Further tests cover per-process temp paths, the query
 * forms passed to Filter, and telemetry lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using Diag.CmdLineCommands;
using Diag.Database.Models.DalreLin;
using Diag.Telemetry;
using Diag.Telemetry.Reporting;
using Diag.Viewer.Win.Pages;
using Realms;
using Xunit;

namespace Diag.Tests
{
    public class ViewerTests
    {
        static CmdLine Parse(params string[] args)
        {
            // The shared commands are added before Init so that parsing the arguments has them to
            // match.
            var cmdLine = new CmdLine(args);
            cmdLine.Commands.AddRange(CmdLineShared.Commands);
            cmdLine.Init();
            return cmdLine;
        }

        [Fact]
        public void StartupUriNamesAPageCompiledIntoTheViewer()
        {
            // App.xaml loads no markup, so WPF resolves its StartupUri against the root of the viewer's resources.
            var app = XDocument.Load(TestDir.InRepository("DiagViewerWin", "src", "BriroZa", "App.xaml"));
            // Resolving against a placeholder base turns a relative StartupUri into an absolute
            // path. It then gets a .baml extension and is lower-cased to match WPF's resource
            // keys, so Pages/Main.xaml gives pages/main.baml.
            var startupUri = new Uri(new Uri("http://root/"), app.Root.Attribute("StartupUri").Value);
            var page = Path.ChangeExtension(startupUri.AbsolutePath.TrimStart('/'), ".baml").ToLowerInvariant();

            // SdScript<> serves only to locate the viewer assembly that holds
            // DiagViewerWin.g.resources.
            using var resources = new ResourceReader(typeof(SdScript<>).Assembly.GetManifestResourceStream("DiagViewerWin.g.resources"));
            Assert.Contains(page, resources.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key));
        }

        [Fact]
        public void CommandLineFindsSdOpenAndTheTelemetrySwitch()
        {
            // Double-dash and single-dash prefixes both work, and the value comes from the next
            // argument; the trailing "other" does not disturb it.
            var cmdLine = Parse("--tel-debug", "-sd-open", "r.sd", "other");
            var sdOpen = cmdLine.FindCommand<CmdLineStrArg>("sd-open");
            Assert.True(sdOpen.IsPresent);
            Assert.Equal("r.sd", sdOpen.CmdLineValue);
            Assert.True(NonProdTelemetry.IsTelDebug(cmdLine));

            // A slash prefix also marks the switch, but with nothing after it the value is null;
            // an argument before a switch is not taken as its value.
            cmdLine = Parse("r.sd", "/sd-open");
            Assert.True(cmdLine.FindCommand<CmdLineStrArg>("sd-open").IsPresent);
            Assert.Null(cmdLine.FindCommand<CmdLineStrArg>("sd-open").CmdLineValue);
            Assert.False(NonProdTelemetry.IsTelDebug(cmdLine));
            Assert.False(Parse().FindCommand<CmdLineStrArg>("sd-open").IsPresent);
        }

        [Fact]
        public void PrivateTempFolderIsMadePerProcess()
        {
            var baseDir = TestDir.Create();
            // Process ids 4711 and 4712 yield different paths under the same base.
            var path = SdFileTempFolder.BuildPath(baseDir, 4711);
            Assert.NotEqual(path, SdFileTempFolder.BuildPath(baseDir, 4712));

            var folder = new TempFolder(path);
            folder.Create();
            Assert.True(Directory.Exists(path));
        }

        [Fact]
        public void OpeningAReportGivesItsDatabaseAndArchivedFiles()
        {
            var dir = TestDir.Create();
            // The report holds one SdArchive and a zip entry under the same archive path, so the
            // database row and the file can be matched.
            var sd = TestReport.Create(dir,
                realm => realm.Add(new SdArchive { ArchivePath = "logs\\a.log", ProductShortNameStr = "DlpAgent" }),
                new Dictionary<string, string> { ["logs\\a.log"] = "line 1\nline 2" });
            var work = Path.Combine(dir, "work");

            var userData = new UserData(sd, work);

            Assert.Equal(sd, userData.Source);
            using (var realm = userData.DbConfig.GetRealm())
            {
                Assert.Equal("DlpAgent", realm.All<SdArchive>().Single().ProductShortNameStr);
            }
            // The entry is extracted into ArchiveDir under the file-name part of its path, and an
            // unknown entry throws FileNotFoundException.
            userData.ArchiveReader.Read("logs\\a.log", userData.ArchiveDir, true);
            Assert.Equal("line 1\nline 2", File.ReadAllText(Path.Combine(userData.ArchiveDir, Path.GetFileName("logs\\a.log"))));
            Assert.Throws<FileNotFoundException>(() => userData.ArchiveReader.Read("logs\\b.log", userData.ArchiveDir, true));
        }

        [Fact]
        public void FilterAnswersTheFormsThatThePickersUse()
        {
            var dir = TestDir.Create();
            var userData = new UserData(TestReport.Create(dir, realm =>
            {
                foreach (var (product, name) in new[] { ("B", "b1"), (null, "n"), ("A", "a1"), ("B", "b2") })
                {
                    realm.Add(new SdArchive { ProductShortNameStr = product, Name = name });
                }
            }), Path.Combine(dir, "work"));

            using var realm = userData.DbConfig.GetRealm();
            var archives = realm.All<SdArchive>();
            // DISTINCT keeps products in first-seen order, B then A, and the nil test drops the
            // archive without a product.
            Assert.Equal(new[] { "B", "A" }, archives.Filter("ProductShortNameStr != nil DISTINCT(ProductShortNameStr)").Select(a => a.ProductShortNameStr));
            Assert.Equal(new[] { "b1", "b2" }, archives.Filter("ProductShortNameStr == $0", "B").Select(a => a.Name));
            // Distinct values and $0 equality are accepted, while BEGINSWITH is expected to be
            // refused.
            Assert.Throws<NotSupportedException>(() => archives.Filter("Name BEGINSWITH $0", "b"));
        }

        [Fact]
        public void TelemetryWritesEachItemAsALine()
        {
            Telemetry.Properties.Current.Product = "symhelpviewer";
            Telemetry.Properties.Current.SessionId = Lib.SdGuid.Guid(true);
            // The telemetry file may already hold lines from earlier runs, so those are counted
            // and skipped, and the rest are narrowed to this session id.
            var before = File.Exists(EnttTelemetry.FilePath) ? File.ReadAllLines(EnttTelemetry.FilePath).Length : 0;

            new InvalidOperationException("boom").SendTelemetry("Unknown source", "UnhandledException");
            new Run(Run.EditionType.Viewer).Send();

            var lines = File.ReadAllLines(EnttTelemetry.FilePath).Skip(before).Where(l => l.Contains(Telemetry.Properties.Current.SessionId)).ToList();
            Assert.Equal(2, lines.Count);
            // Each line ends with the tab-separated item name and details; the exception's details
            // read source, type and message.
            Assert.EndsWith("\tUnhandledException\tUnknown source: System.InvalidOperationException: boom", lines[0]);
            Assert.EndsWith("\tRun\tViewer", lines[1]);
            Assert.Contains("symhelpviewer", lines[1]);
        }
    }
}
