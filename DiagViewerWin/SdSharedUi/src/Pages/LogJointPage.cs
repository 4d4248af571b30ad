/*
 * Hosts the page's Windows Forms log viewer inside WPF, building the form once, on first
 * activation with a view model, without a border.
 */
using System.Windows.Forms.Integration;
using ReactiveUI;

namespace Diag.Ui.Pages
{
    public class LogJointPage : ReactiveUserControl<LogJointPageVm>
    {
        public LogJointPage()
        {
            this.WhenActivated(disposables =>
            {
                // Later activations find Content set and keep the first form.
                if (Content == null && ViewModel != null)
                {
                    var form = ViewModel.CreateForm();
                    form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                    Content = new WindowsFormsHost { Child = form };
                    form.Show();
                }
            });
        }
    }
}
