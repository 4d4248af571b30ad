/*
 * Runs script commands against a temporary directory. CommonViews must store its ten views, in
 * order, in the sd.realm database there. A Xaml tree must count and run the commands of the files
 * that LoadXaml loads.
 */
using System.IO;
using System.Linq;
using Diag.Database.Models.DalreLin;
using Diag.Script;
using Realms;
using Xunit;

namespace Diag.Tests
{
    /// <summary>
    /// Joins the LogFile test collection, so xUnit runs these tests one at a time with any others
    /// that share the static LogFile.Current.
    /// </summary>
    [Collection(nameof(LogFile))]
    public class ScriptTests
    {
        [Fact]
        public void CommonViewsStoresItsViewsInTheReportsDatabase()
        {
            var dir = TestDir.Create();
            // The log file's name reappears as the ArchivePath in the last view's data.
            LogFile.Current.Init(Path.Combine(dir, "BriroZa42.log"), new CmdLine(new string[0]), false);
            var userData = new UserData(Path.Combine(dir, "new.sd"), dir);

            var (status, _) = new CommonViews().Run(userData, new Message());

            Assert.Equal(Status.Completed, status);
            // CommonViews' output is read back from sd.realm in the same directory.
            using var realm = Realm.GetInstance(Path.Combine(dir, "sd.realm"));
            var views = realm.All<SdView>().ToList();
            Assert.Equal(new[]
            {
                "Applications\\Diagnostic Tool\\Cmds", "Applications\\Diagnostic Tool\\Cmds Log",
                "Applications\\Diagnostic Tool\\Views", "Applications\\Diagnostic Tool\\SdMap",
                "File Explorer\\All", "File Explorer\\Archived Files", "File Explorer\\Archived Trace Sessions",
                "Facts", "Informations", "Applications\\Diagnostic Tool\\Files\\Log",
            }, views.Select(v => v.Path));
            Assert.Equal("ViewDbDataGrid", views[0].Type);
            Assert.Contains("\"Field\":\"CompletedMessage\"", views[0].Data);
            Assert.Contains("\"Header\":\"Error Message\"", views[1].Data);
            Assert.Contains("\"Value\":\"TraceSession\"", views[6].Data);
            Assert.Equal("ViewEditorItem", views[9].Type);
            Assert.Contains("\"ArchivePath\":\"BriroZa42.log\"", views[9].Data);
            // Every view that has a command id shares the same one, and each view id is distinct.
            Assert.Single(views.Select(v => v.SdCmdId).Where(id => id != null).Distinct());
            Assert.Equal(views.Count, views.Select(v => v.Id).Distinct().Count());
        }

        [Fact]
        public void XamlCountsItsTreeWithTheTreesThatItLoads()
        {
            var dir = TestDir.Create();
            var inner = Path.Combine(dir, "inner.xml");
            File.WriteAllText(inner, "<Xaml><CommonViews /><Xaml><CommonViews /></Xaml></Xaml>");
            var outer = Path.Combine(dir, "outer.xml");
            // outer.xml reaches inner.xml only through LoadXaml, by its absolute path.
            File.WriteAllText(outer, $"<Xaml><CommonViews /><LoadXaml File=\"{inner}\" /></Xaml>");

            var xaml = new Xaml();
            xaml.Cmds.Add(new LoadXaml { File = outer });

            // Xaml and its LoadXaml (2), outer.xml's tree (3), inner.xml's tree (4).
            Assert.Equal(9, xaml.Count());
            // Run with no user data still completes, with an empty message.
            Assert.Equal((Status.Completed, ""), xaml.Run(null, new Message()));
            Assert.Equal("Diag.Script", xaml.NameSpace);
        }
    }
}
