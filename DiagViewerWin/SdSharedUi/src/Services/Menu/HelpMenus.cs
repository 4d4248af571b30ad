/*
 * Two menu items: DecryptMenu gets only its name and header, with no command. AboutMenu's command
 * shows the app title and the entry assembly's version in a message box.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;

namespace Diag.Ui.Services.Menu
{
    public class DecryptMenu : MenuItem
    {
        public DecryptMenu()
        {
            Name = "Decrypt";
            Header = "Decrypt";
        }
    }

    /// <summary>
    /// Shows the tool's title and version.
    /// </summary>
    public class AboutMenu : MenuItem
    {
        public AboutMenu()
        {
            // MenuService.Find matches this Name as one segment of its path.
            Name = "About";
            Header = "About";
            Command = ReactiveCommand.Create(() =>
            {
                MessageBox.Show($"{Properties.Current.AppTitle} {Assembly.GetEntryAssembly()?.GetName().Version}", Properties.Current.AppTitle);
            });
        }
    }
}
