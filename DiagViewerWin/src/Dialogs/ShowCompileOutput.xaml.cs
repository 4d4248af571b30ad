/*
 * Holds a selectable message wrapper and a window that shows errors and warnings from its view
 * model in two list views, with a copy command next to each list. The window creates its own view
 * model and takes the application's main window as its owner. It binds the list sources and button
 * commands only while it is activated.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Diag.Viewer.Win.Dialogs;

public class PickMessage : ReactiveObject
{
    /// <summary>
    /// [Reactive] raises change notifications, so bound views see selection changes; Message has no
    /// such notification.
    /// </summary>
    [Reactive] public bool IsSelected { get; set; }
    public string Message { get; set; }

    public PickMessage(string message)
    {
        Message = message;
    }
}

public partial class ShowCompileOutput : ReactiveWindow<ShowCompileOutputVm>
{
    public ShowCompileOutput()
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
        Title = Properties.Current.ToolName;
        ViewModel = new ShowCompileOutputVm();
        // Each binding is added to the activation's disposables, so it is removed on deactivation
        // and rebuilt on the next activation instead of piling up.
        this.WhenActivated(disposables =>
        {
            this.OneWayBind(ViewModel,
                vm => vm.Errors,
                v => v.errorsListView.ItemsSource)
                .DisposeWith(disposables);

            this.OneWayBind(ViewModel,
                vm => vm.CopyErrorsCmd,
                v => v.copyErrorsButton.Command)
                .DisposeWith(disposables);

            this.OneWayBind(ViewModel,
                vm => vm.CopyWarningsCmd,
                v => v.copyWarningsButton.Command)
                .DisposeWith(disposables);

            this.OneWayBind(ViewModel,
                    vm => vm.Warnings,
                    v => v.warningsListView.ItemsSource)
                .DisposeWith(disposables);
        });
    }
}
