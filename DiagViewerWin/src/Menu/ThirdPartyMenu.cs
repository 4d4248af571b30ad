/*
 * Builds a menu item whose command opens a dialog listing third-party package attributions. On
 * each run the command joins a shared list of entries with this file's local list. It then keeps
 * one entry per Name and sorts by Name. The result goes into the dialog's view model before the
 * dialog is shown modally. The local list is a static field, built once for the type and only read
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Windows;
using ReactiveUI;
using ExtensionMethods = System.ExtensionMethods;

namespace Diag.Viewer.Win.Menu
{
    /// <summary>
    /// Derives from MenuItem so it can be placed directly in menu item lists, as the Help menu
    /// does.
    /// </summary>
    public class ThirdPartyMenu : System.Windows.Controls.MenuItem
    {
        /// <summary>
        /// One string serves as both the visible header and, once its whitespace is stripped, the
        /// element Name.
        /// </summary>
        public const string LtId = "Third Party Attributions";

        /// <summary>
        /// Construction only sets identity and the command; the attribution list is assembled each
        /// time the command runs, not when the menu is built.
        /// </summary>
        public ThirdPartyMenu()
        {
            // A WPF element Name must be a valid identifier and rejects spaces, so the header text
            // is passed through TrimAllWhitespace before it is used here.
            Name = ExtensionMethods.TrimAllWhitespace(LtId);
            // The header keeps LtId unchanged, spaces included.
            Header = LtId;
            // Each run builds a fresh list and a fresh dialog, so entries from earlier openings
            // never carry over into a later one.
            Command = ReactiveCommand.Create<Unit>(p =>
            {
                // The two static source lists are only read by the AddRange calls that follow,
                // never changed, so repeated runs see the same input.
                var thirdParties = new List<Diag.Ui.Dialogs.ThirdParty>();
                // Shared entries go in first, so theirs is kept for a package listed twice; everything
                // is sorted by Name before display.
                thirdParties.AddRange(Diag.Ui.Dialogs.ThirdParty.SharedThirdParties);
                // A package present both here and in the shared list, or twice here, is shown once by
                // the DistinctBy below.
                thirdParties.AddRange(_thirdParties);
                // DistinctBy compares Name with default string equality, so names that differ only
                // in case both survive. OrderBy then uses the current culture's comparer, under
                // which a prefix sorts first; for example "System.Reactive" comes before
                // "System.Reactive.Linq". The collection is filled before ShowDialog, so the list
                // is complete when the window first renders.
                var sdlg = new Ui.Dialogs.ShowThirdParty();
                // Sorting by Name interleaves shared and local entries alphabetically.
                sdlg.ViewModel.ThirdParties.AddRange(thirdParties.DistinctBy(p1 => p1.Name).OrderBy(p1 => p1.Name).ToList());
                // ShowDialog blocks the command until the user closes the dialog; the dialog
                // instance is dropped afterwards and never reused.
                sdlg.ShowDialog();
            });
        }

        /// <summary>
        /// Static and initialised once with the type. Order here does not affect the display,
        /// because the command re-sorts by Name. The license type and the license label are set
        /// separately and need not match. For example, WCF-typed entries and the RangeTree-typed
        /// entry all still carry the label "MIT License". An entry added here that shares a Name
        /// with a shared entry is hidden behind the shared one.
        /// </summary>
        private static List<Ui.Dialogs.ThirdParty> _thirdParties = new List<Ui.Dialogs.ThirdParty>()
        {
            new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.Google, "7.3.7083", "Google.OrTools", "https://developers.google.com/optimization", "Apache License 2.0"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "2.1.3", "JUST.NETCore", "https://github.com/WorkMaze/JUST.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "3.3.4", "Microsoft.CodeAnalysis.AnalyzerUtilities", "https://github.com/dotnet/roslyn-analyzers", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "3.3.4", "Microsoft.CodeAnalysis.AnalyzerUtilities", "https://github.com/dotnet/roslyn-analyzers", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "4.8.0", "Microsoft.CodeAnalysis.CSharp.Workspaces", "https://github.com/dotnet/roslyn", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "1.0.0", "Microsoft.CodeAnalysis.Elfie", "https://github.com/microsoft/elfie-arriba", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "2.0.0", "Microsoft.DiaSymReader", "https://github.com/dotnet/symreader", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "1.0.460503", "Microsoft.dotnet-interactive", "https://github.com/dotnet/interactive", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "8.0.0", "Microsoft.Win32.SystemEvents", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.BSDTwoClauseLicense, "3.0.220", "PeanutButter.TempDb.Runner", "https://github.com/fluffynuts/PeanutButter", "BSD Two Clause License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.RangeTree, "1.0.6", "RangeTree", "https://github.com/mbuchetics/RangeTree", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "6.0.0", "System.Reactive", "https://github.com/dotnet/reactive", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "6.0.0", "System.Reactive.Linq", "https://github.com/dotnet/reactive", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "4.8.0", "RoslynPad.Editor.Windows", "https://roslynpad.net/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "4.8.0", "RoslynPad.Roslyn", "https://roslynpad.net/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "4.8.0", "RoslynPad.Roslyn.Windows", "https://roslynpad.net/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "0.4.0", "run-script", "https://github.com/xt0rted/dotnet-run-script", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.ComponentModel.Composition", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.ComponentModel.Composition.Registration", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "8.0.0", "System.Composition.AttributedModel", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "8.0.0", "System.Composition.Convention", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "8.0.0", "System.Composition.Hosting", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "8.0.0", "System.Composition.Runtime", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "8.0.0", "System.Composition.TypedParts", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.Data.Odbc", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.Data.OleDb", "https://dot.net", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "4.8.6", "System.Data.SqlClient", "https://github.com/dotnet/corefx", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.1", "System.DirectoryServices", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.DirectoryServices.AccountManagement", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.1", "System.DirectoryServices.Protocols", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.IO.Ports", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "6.0.1", "System.Linq.Async", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.2", "System.Management", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "4.9.0", "System.Private.ServiceModel", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.Reflection.Context", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "8.0.0", "System.Reflection.MetadataLoadContext", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.Runtime.Caching", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.2", "System.Security.Cryptography.Pkcs", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.1", "System.Security.Cryptography.ProtectedData", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.1", "System.Security.Cryptography.Xml", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.WCF, "4.9.0", "System.ServiceModel.Duplex", "https://github.com/dotnet/wcf", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.WCF, "4.9.0", "System.ServiceModel.Http", "https://github.com/dotnet/wcf", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.WCF, "4.9.0", "System.ServiceModel.NetTcp", "https://github.com/dotnet/wcf", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.WCF, "4.9.0", "System.ServiceModel.Primitives", "https://github.com/dotnet/wcf", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.WCF, "4.9.0", "System.ServiceModel.Security", "https://github.com/dotnet/wcf", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.ServiceModel.Syndication", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.1", "System.ServiceProcess.ServiceController", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.0", "System.Speech", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.MIT, "7.0.1", "System.Threading.AccessControl", "https://dotnet.microsoft.com/en-us/", "MIT License"),
			new Ui.Dialogs.ThirdParty(Ui.Dialogs.ThirdParty.LicenseType.WCF, "4.9.0", "System.Web.Services.Description", "https://github.com/dotnet/wcf", "MIT License"),
		};
	}
}
