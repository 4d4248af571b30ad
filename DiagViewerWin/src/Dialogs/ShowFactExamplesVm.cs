/*
 * Supplies the fixed list Example.Examples to the dialog and closes it through IClose when the
 * user confirms. The dialog result is true only when an example is selected, both for the select
 * command and for a double-click.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Diag.Ui;
using Diag.Ui.Dialogs;
using Diag.Viewer.Win.Facts;
using System;
using Diag.Ui.Lib;

namespace Diag.Viewer.Win.Dialogs;

public class ShowFactExamplesVm : ViewModel
{
    private readonly SourceList<Example> _examples = new();
    private IClose _close;

    [Reactive] public Example SelectedExample { get; set; }
    public IObservableCollection<Example> Examples { get; } = new ObservableCollectionExtended<Example>();
    public ReactiveCommand<Unit, Unit> SelectCmd { get; set; }

    public ShowFactExamplesVm(IClose close)
    {
        _close = close;
    }
    

    protected override void OnActivated(CompositeDisposable disposables)
    {
        // Runs on every activation; both lists are emptied first, so a second activation shows
        // each example once.
        _examples.Clear();
        Examples.Clear();
        _examples.AddRange(Example.Examples);

        // The second argument of Bind is the reset threshold: a batch of more than 25 examples
        // reaches the view as one reset instead of separate additions.
        _examples.Connect()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(Examples, 25)
            .Subscribe()
            .DisposeWith(disposables);

        SelectCmd = ReactiveCommand.Create<Unit>(p =>
        {
            // Example: pressing select with nothing chosen closes the dialog with false, so a
            // caller can tell a confirmed choice from an empty one by the result alone.
            _close.Close(SelectedExample != null);
        });

    }

    public void OnListViewDoubleClick()
    {
        _close.Close(SelectedExample != null);
    }
    
}
