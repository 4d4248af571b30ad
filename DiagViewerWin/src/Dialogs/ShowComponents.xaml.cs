/*
 * Hosts the component picker as a dialog owned by the main window, and on activation wires its
 * controls to ShowComponentsVm: the select-all checkbox and its command, the filter text, the
 * filtered list and the OK button. Every text change in the filter box re-runs the view model's
 * filter. The view model closes the window through the IClose interface that this window passes to
 * it.
 */
using Diag.Ui.CustomControls;
using ReactiveUI;
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using DynamicData.Binding;
using System.Reactive.Disposables;
using Diag.Ui.Dialogs;

namespace Diag.Viewer.Win.Dialogs;

/// <summary>
///     Interaction logic for ShowComponents.xaml
/// </summary>
public partial class ShowComponents : ReactiveWindow<ShowComponentsVm>, IClose
{
    private void FilterText_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        ViewModel?.FilterItems();
    }

    public ShowComponents()
    {
        InitializeComponent();

        Owner = Application.Current.MainWindow;
        Title = Properties.Current.ToolName;

        ViewModel = new ShowComponentsVm(this);

        this.WhenActivated(disposables =>
        {
            try
            {
                this.Bind(ViewModel, vm => vm.IsAllChecked, 
                        v => v.selectAll.IsChecked)
                    .DisposeWith(disposables);

                this.OneWayBind(ViewModel, x => x.IsAllCheckedCmd, x => x.selectAll.Command)
                    .DisposeWith(disposables);

                this.Bind(ViewModel, vm => vm.FilterText, v => v.filterText.Text)
                    .DisposeWith(disposables);

                this.OneWayBind(ViewModel, vm => vm.FilteredItems, 
                        v => v.listView.ItemsSource)
                    .DisposeWith(disposables);

                this.OneWayBind(ViewModel, v => v.OkCmd, x => x.okButton.Command)
                    .DisposeWith(disposables);
            }
            catch (Exception e)
            {
            }
        });
    }

    /// <summary>
    /// WPF allows setting DialogResult only while the window was opened with ShowDialog and throws
    /// otherwise.
    /// </summary>
    public void Close(bool? result)
    {
        DialogResult = result;
        Close();
    }
}

/// <summary>
/// Plain holder pairing a file name with a flag telling whether the file is encrypted.
/// </summary>
public class ArchiveFile
{
    public string Name { get; set; }
    public bool IsEncrypted { get; set; }


    public ArchiveFile(string name, bool isEncrypted)
    {
        Name = name;
        IsEncrypted = isEncrypted;
    }
}
