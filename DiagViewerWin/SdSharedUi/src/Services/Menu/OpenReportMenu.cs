using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using Diag.Lib;
using Diag.Ui.Pages;
using Microsoft.Win32;
using ReactiveUI;

namespace Diag.Ui.Services.Menu
{
    /// <summary>
    /// File > Open: opens a report and shows the pages that createPages makes for it.
    /// </summary>
    public class OpenReportMenu : MenuItem
    {
        private readonly Func<UserData, List<PageViewModel>> _createPages;

        public event Action<UserData> FileOpenedEvent;

        public OpenReportMenu(Func<UserData, List<PageViewModel>> createPages)
        {
            _createPages = createPages;
            Name = "Open";
            Header = "Open...";
            Command = ReactiveCommand.Create(() => OpenFile());
        }

        /// <summary>
        /// Opens the report at path, or the one the user picks when path is null, into its own
        /// folder under the program's temp folder.
        /// </summary>
        public void OpenFile(string path = null)
        {
            if (path == null)
            {
                var dialog = new OpenFileDialog { Filter = "Report (*.sd)|*.sd" };
                if (dialog.ShowDialog() != true)
                {
                    return;
                }
                path = dialog.FileName;
            }
            var userData = new UserData(path, Path.Combine(Properties.Current.PrivateTempDir.Path, SdGuid.Guid(true)));
            Properties.Current.UserData = userData;
            PageService.Current.Pages.Edit(pages =>
            {
                pages.Clear();
                pages.AddRange(_createPages(userData));
            });
            FileOpenedEvent?.Invoke(userData);
        }

        public static List<PageViewModel> CreatePagesList(UserData userData)
        {
            return new List<PageViewModel> { new HomeReadOnlyPageVm(userData) { IsSelected = true }, new ArchivePageVm(userData) };
        }
    }

    /// <summary>
    /// File > Open as Archive: opens a report with the pages it is handed.
    /// </summary>
    public class OpenAsArchive : OpenReportMenu
    {
        public OpenAsArchive(Func<UserData, List<PageViewModel>> createPages) : base(createPages)
        {
            Name = "OpenAsArchive";
            Header = "Open as Archive...";
        }
    }
}
