/*
 * Builds the viewer's File menu: two open items, a separator, and a Close item that closes the
 * main window if one exists. The page factory given to the first open item creates the viewer's
 * pages, one of which hosts an embedded LogJoint form. When that form asks for files, a picker is
 * shown and each chosen entry is passed to the archive reader. The form then gets back paths under
 * the archive directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Diag.Ui;
using Diag.Ui.Pages;
using Diag.Ui.Services.Menu;
using LogJoint.UI;
using Path = System.IO.Path;

namespace Diag.Viewer.Win.Menu
{
    public static class ViewerFileMenu
    {
        public const string LtId = "File";
        public static List<MenuItem> Create()
        {
            var fileMenu = new MenuItem {Name = LtId.TrimAllWhitespace(), Header = LtId};
            // OpenAsArchive receives OpenReportMenu's own page factory, not this class's
            // CreatePagesList, so the two items can build different page sets.
            fileMenu.AddMenuItems(new List<MenuItem>
            {
                new OpenReportMenu(CreatePagesList),
                new OpenAsArchive(OpenReportMenu.CreatePagesList),
                new SdSeparator(),
                new MenuItem{Name = "Close", Header = "Close", Command = ReactiveUI.ReactiveCommand.Create(() => System.Windows.Application.Current.MainWindow?.Close())},
            });
            return new List<MenuItem>{fileMenu};
        }

        private static List<PageViewModel> CreatePagesList(UserData userData) =>
        new List<PageViewModel>
        {
            new HomeReadOnlyPageVm(userData){IsSelected = true},
            new FactsPageVm(userData),
            new InformationPageVm(userData), 
            new ViewerPageVm(userData),
            new DatabasePageVm(userData),
            new ArchivePageVm(userData),
            new Pages.EditorPageVm(userData),
            new LogJointPageVm(userData, CreateLogJointMainForm),
        };

        private static System.Windows.Forms.Form CreateLogJointMainForm()
        {
            System.Windows.Forms.Form form = MainForm.Create(RequestFiles);
            // A WinForms form must not be top level to be placed inside another control; this lets
            // the page embed it rather than show a separate window.
            form.TopLevel = false;
            return form;
        }

		private static string[] RequestFiles()
		{
			var userData = Properties.Current.UserData;

			var picker = new Dialogs.ShowLogJointPicker();
			if (picker.ViewModel != null)
			{
				picker.ViewModel.UserData = userData;
			}

			// Cancelling or closing the picker gives a null or false ShowDialog result, which
			// GetValueOrDefault treats as false, so nothing is loaded.
			if (!picker.ShowDialog().GetValueOrDefault())
				return Array.Empty<string>();
			if (picker.ViewModel == default)
				return Array.Empty<string>();

			return WriteFiles(userData, picker.ViewModel.SelectedFiles);
		}

		private static string[] WriteFiles(UserData userData, List<Dialogs.ArchiveFile> files)
		{
			List<string> filesToLoad = new();
			string targetFolder = userData.ArchiveDir;
			foreach (var file in files)
			{
				// Only the file name is kept. For example, entry "logs/app.log" maps to
				// ArchiveDir\app.log, so same-named entries from different folders map to the same
				// path.
				var fName = Path.GetFileName(file.Name);
				var targetFile = Path.Combine(targetFolder, fName);
				// A failing entry is reported in a message box and skipped; the remaining entries
				// are still processed and returned.
				try
				{
                    userData.ArchiveReader.Read(file.Name, userData.ArchiveDir, true);

                    filesToLoad.Add(targetFile);
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show("Error writing " + fName + ": " + ex.Message);
				}
			}

			return filesToLoad.ToArray();
		}
	}
}
