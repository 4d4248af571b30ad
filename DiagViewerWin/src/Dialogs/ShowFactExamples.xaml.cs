/*
 * Shows the fact examples as a dialog owned by the main window, binding the list and its selected
 * item to ShowFactExamplesVm. A double-click on the list and the select button both end the dialog
 * through the view model, which calls back into Close on this window.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using DynamicData.Binding;
using ReactiveUI;
using Diag.Ui.Dialogs;

namespace Diag.Viewer.Win.Dialogs;

/// <summary>
///     Interaction logic for ShowFactExamples.xaml
/// </summary>
public partial class ShowFactExamples : ReactiveWindow<ShowFactExamplesVm>, IClose
{
    public ShowFactExamples()
    {
        InitializeComponent();

        Owner = Application.Current.MainWindow;
        Title = Properties.Current.ToolName;

        ViewModel = new ShowFactExamplesVm(this);

        this.WhenActivated(disposables =>
        {
            this.OneWayBind(ViewModel,
                    vm => vm.Examples,
                    v => v.listView.ItemsSource)
                .DisposeWith(disposables);

            this.Bind(ViewModel,
                    vm => vm.SelectedExample,
                    v => v.listView.SelectedItem)
                .DisposeWith(disposables);

            // Events() exposes the control's WPF events as observables; the subscription ends with
            // the activation.
            listView.Events().MouseDoubleClick
                .Subscribe(p => ViewModel?.OnListViewDoubleClick())
                .DisposeWith(disposables);
            this.OneWayBind(ViewModel, v => v.SelectCmd, 
                x => x.selectButton.Command).DisposeWith(disposables);
        });
    }


    public void Close(bool? result)
    {
        DialogResult = result;
        Close();
    }
}
