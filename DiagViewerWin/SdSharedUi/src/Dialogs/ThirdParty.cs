/*
 * Holds the packages the shared UI library credits, and a window that lists such packages in a
 * four-column grid. ThirdParty is read-only once built, and SharedThirdParties is one list shared
 * by every caller. ShowThirdParty makes its own empty ShowThirdPartyVm, so the caller fills
 * ViewModel.ThirdParties before the window is activated, when the list view binds to it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ReactiveUI;

namespace Diag.Ui.Dialogs
{
    /// <summary>
    /// A package that the program uses, with its licence.
    /// </summary>
    public class ThirdParty
    {
        public enum LicenseType
        {
            Google,
            MIT,
            BSDTwoClauseLicense,
            RangeTree,
            WCF,
        }

        /// <summary>
        /// The enum classifies the licence, but the grid shows the LicenseTitle text instead.
        /// </summary>
        public LicenseType License { get; }
        public string Version { get; }
        public string Name { get; }
        public string Url { get; }
        public string LicenseTitle { get; }

        /// <summary>
        /// Four of the five parameters are strings, so swapping name, version, url or title still
        /// compiles; keep the order shown.
        /// </summary>
        public ThirdParty(LicenseType license, string version, string name, string url, string licenseTitle)
        {
            License = license;
            Version = version;
            Name = name;
            Url = url;
            LicenseTitle = licenseTitle;
        }

        /// <summary>
        /// The packages that this shared UI library uses.
        /// </summary>
        public static List<ThirdParty> SharedThirdParties { get; } = new List<ThirdParty>
        {
            new ThirdParty(LicenseType.MIT, "20.1.1", "ReactiveUI", "https://github.com/reactiveui/ReactiveUI", "MIT License"),
            new ThirdParty(LicenseType.MIT, "8.4.1", "DynamicData", "https://github.com/reactivemarbles/DynamicData", "MIT License"),
            new ThirdParty(LicenseType.MIT, "15.1.1", "Splat", "https://github.com/reactiveui/splat", "MIT License"),
            new ThirdParty(LicenseType.MIT, "6.0.0", "System.Reactive", "https://github.com/dotnet/reactive", "MIT License"),
        };
    }

    public class ShowThirdPartyVm : ViewModel
    {
        public List<ThirdParty> ThirdParties { get; } = new List<ThirdParty>();
    }

    /// <summary>
    /// Lists the third parties in the order given: name, version, licence and link.
    /// </summary>
    public class ShowThirdParty : ReactiveWindow<ShowThirdPartyVm>
    {
        public ShowThirdParty()
        {
            Title = "Third Party Attributions";
            Width = 800;
            Height = 500;
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var columns = new GridView();
            // Each pair is a column header and the ThirdParty property its cells bind to by name,
            // so renaming a property leaves that column empty without an error.
            foreach (var (header, path) in new[] { ("Name", "Name"), ("Version", "Version"), ("License", "LicenseTitle"), ("Link", "Url") })
            {
                columns.Columns.Add(new GridViewColumn { Header = header, DisplayMemberBinding = new Binding(path) });
            }
            var list = new ListView { View = columns };
            Content = list;
            ViewModel = new ShowThirdPartyVm();
            // A List raises no change notifications, so items added after activation do not
            // appear.
            this.WhenActivated(disposables => list.ItemsSource = ViewModel.ThirdParties);
        }
    }
}
