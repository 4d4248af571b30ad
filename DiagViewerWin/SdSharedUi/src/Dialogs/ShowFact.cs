/*
 * Shows one generated fact in a read-only, scrollable text window centred on the main window. The
 * window makes its own ShowFactVm, so the caller must call ViewModel.Init with the fact and its
 * report before activation, which reads both.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Diag.Database.Models.DalreLin;
using ReactiveUI;

namespace Diag.Ui.Dialogs
{
    public class ShowFactVm : ViewModel
    {
        public SdFact SdFact { get; private set; }
        public UserData UserData { get; private set; }

        public void Init(SdFact sdFact, UserData userData)
        {
            SdFact = sdFact;
            UserData = userData;
        }
    }

    /// <summary>
    /// Shows a generated fact, titled with its name and its report's file name.
    /// </summary>
    public class ShowFact : ReactiveWindow<ShowFactVm>
    {
        public ShowFact()
        {
            Width = 600;
            Height = 400;
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var text = new TextBox { IsReadOnly = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            Content = text;
            ViewModel = new ShowFactVm();
            this.WhenActivated(disposables =>
            {
                // E.g. "DlpAgent services -- report.sd"; GetFileName drops the folder of Source.
                Title = $"{ViewModel.SdFact.Name} -- {Path.GetFileName(ViewModel.UserData.Source)}";
                text.Text = ViewModel.SdFact.Value;
            });
        }
    }
}
