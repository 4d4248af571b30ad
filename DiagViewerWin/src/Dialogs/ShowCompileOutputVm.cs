/*
 * Sorts the compiler messages held in CompileOutput into a warning list and an error list when the
 * dialog activates, and mirrors each list into a bindable collection on the UI thread. Two
 * commands copy a list's text to the clipboard: the messages the user has selected, or the whole
 * list when none are selected. CompileOutput must be set before activation, and both commands
 * exist only after it.
 */
using Diag.Ui.Lib;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Diag.Ui;
using Diag.Viewer.Win.Pages;

namespace Diag.Viewer.Win.Dialogs;

public class ShowCompileOutputVm : ViewModel
{
    public SdScriptCompileOutput CompileOutput { get; set; }
    public IObservableCollection<PickMessage> Errors { get; } = new ObservableCollectionExtended<PickMessage>();
    private readonly SourceList<PickMessage> _errors = new();
    public IObservableCollection<PickMessage> Warnings { get; } = new ObservableCollectionExtended<PickMessage>();
    private readonly SourceList<PickMessage> _warnings = new();


    public ReactiveCommand<Unit, Unit> CopyErrorsCmd { get; set; }
    public ReactiveCommand<Unit, Unit> CopyWarningsCmd { get; set; }


    protected override void OnActivated(CompositeDisposable disposables)
    {
        foreach (var m in CompileOutput.Messages)
        {
            // Roslyn's text marks a warning with "warning" at its start or after its position, as in
            // "(2,92): warning CS0168: ..."; any other message, of whatever kind, lands in the error list.
            if (Regex.IsMatch(m, @"^(\(\d+,\d+\): )?warning"))
                _warnings.Add(new PickMessage(m));
            else
                _errors.Add(new PickMessage(m));
        }


        // The second argument of Bind is the reset threshold: a batch of more than 25 changes
        // reaches the view as one reset instead of item by item, which matters here because every
        // message is added before the binding connects.
        _errors.Connect()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(Errors, 25)
            .Subscribe()
            .DisposeWith(disposables);

        _warnings.Connect()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(Warnings, 25)
            .Subscribe()
            .DisposeWith(disposables);

        CopyErrorsCmd = ReactiveCommand.Create<Unit>(p =>
        {
            CopyToClipboard(_errors.Items);
        });

        CopyWarningsCmd = ReactiveCommand.Create<Unit>(p =>
        {
            CopyToClipboard(_warnings.Items);
        });
    }


    /// <summary>
    /// Example: with no message selected, the first pass builds empty text and returns false, so
    /// the second pass copies every message of the list; with two selected, only those two lines
    /// are copied.
    /// </summary>
    private void CopyToClipboard(IEnumerable<PickMessage> pickMessages)
    {
        if (CopyAllToClipboard(pickMessages.Where(p => p.IsSelected)))
            return;
        
        CopyAllToClipboard(pickMessages);
    }

    private bool CopyAllToClipboard(IEnumerable<PickMessage> pickMessages)
    {
        var sb = new StringBuilder();
        foreach (var t in pickMessages)
        {
            sb.AppendLine(t.Message);
        }

        SdClipboard.SetText(sb.ToString());

        // AppendLine adds a line break per message, so any message, even an empty one, makes the
        // text non-empty; only an empty sequence gives false.
        return sb.Length > 0;
    }
}
