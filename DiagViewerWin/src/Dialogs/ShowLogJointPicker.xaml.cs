/*
 * Dialog window for choosing archive files. It is owned by the main window and creates its view
 * model with itself as the IClose the model uses to end the dialog. While active, it binds the two
 * buttons to the model's commands and keeps the data grid in step with the model's grid view
 * model.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Diag.Database;
using Diag.Database.Models.DalreLin;
using Diag.Ui.CustomControls;
using Diag.Ui.Dialogs;
using ReactiveUI;

namespace Diag.Viewer.Win.Dialogs
{
    public partial class ShowLogJointPicker : ReactiveWindow<ShowLogJointPickerVm>, IClose
    {
        public ShowLogJointPicker()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            Title = Properties.Current.ToolName;
            // The window passes itself as the IClose target, so the model's OK command can set
            // this dialog's result.
            ViewModel = new ShowLogJointPickerVm(this);
            this.WhenActivated(disposables =>
            {
                this.OneWayBind(ViewModel, vm => vm!.ComponentsCmd, view => view!.componentsButton.Command)
                    .DisposeWith(disposables);
                // A two-way bind, because the view model replaces its grid view model each time a
                // new component selection is confirmed.
                this.Bind(ViewModel, vm => vm!.SdDataGridVm, v => v.sdDataGrid.ViewModel).DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm!.OkCmd, view => view!.okButton.Command)
                    .DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Sets the value that ShowDialog returns to the caller, then closes the window.
        /// </summary>
        public void Close(bool? result)
        {
            DialogResult = result;
            Close();
        }
    }
}
