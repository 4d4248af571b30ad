/*
 * Lets the user pick product components from the distinct non-null ProductShortNameStr values of
 * the archives stored in the Realm database. Activation builds the commands and loads the items on
 * a worker thread; when loading ends, HasPickItems turns true and FilteredItems becomes the
 * default view of the loaded set. Filtering, select-all and the checkbox state all act on that one
 * default view, which CollectionViewSource shares per collection. UserData must be set before
 * activation. OK copies the selected names into SelectedComponents and closes the dialog with
 * true.
 */
using Diag.Ui.Dialogs;
using Diag.Ui.CustomControls;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Data;
using Diag.Ui;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Realms;
using Diag.Database.Models.DalreLin;

namespace Diag.Viewer.Win.Dialogs;

public class ShowComponentsVm : ViewModel, IPickSelection
{
    private IClose _close;

    [Reactive] public string FilterText { get; set; }
    [Reactive] public bool IsAllChecked { get; set; }
    [Reactive] public ICollectionView FilteredItems { get; set; }

    [Reactive] public bool HasPickItems { get; set; } = false;


    public bool IsSingleSelection => false;
    public PickItem Selected { get; set; }


    public List<string> SelectedComponents { get; } = new();
    public ReactiveCommand<Unit, Unit> IsAllCheckedCmd { get; set; }
    public ReactiveCommand<Unit, Unit> OkCmd { get; set; }
    public UserData UserData { get; set; }

    private SortedSet<PickItem> _pickItems = new();

    public ShowComponentsVm(IClose close)
    {
        _close = close;
    }


    protected override void OnActivated(CompositeDisposable disposables)
    {
        try
        {
            this.WhenAnyValue(p => p.HasPickItems)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(p => p == true)
                .Subscribe(p =>
                {
                    FilteredItems = CollectionViewSource.GetDefaultView(_pickItems);
                })
                .DisposeWith(disposables);

            IsAllCheckedCmd = ReactiveCommand.Create<Unit>(p =>
            {
                // Enumerating the view yields only items that pass the current filter, so items
                // hidden by the filter keep their selection.
                foreach (var pickItem in CollectionViewSource.GetDefaultView(_pickItems))
                {
                    if (pickItem is PickItem pi)
                    {
                        pi.IsSelected = IsAllChecked;
                    }
                }

                FilterItems();
            }).DisposeWith(disposables);


            OkCmd = ReactiveCommand.Create<Unit>(p =>
            {
                // Walks the whole set, not the view, so selected items that the filter hides are
                // included; names are appended to any already in the list.
                foreach (var item in _pickItems.Where(o => o.IsSelected))
                {
                    if (item.Item is string value)
                    {
                        SelectedComponents.Add(value);
                    }
                }

                _close.Close(true);
            }).DisposeWith(disposables);

            Task.Run(FillPickItems);
        }
        catch (Exception e)
        {
        }
    }

    protected override void OnDeactivation()
    {
        FilteredItems = null;
        _pickItems?.Clear();
        _pickItems = null;
    }
    
    public void FilterItems()
    {
        var view = CollectionViewSource.GetDefaultView(_pickItems);
        if (string.IsNullOrEmpty(FilterText))
            view.Filter = o => true;
        else
            view.Filter = o =>
            {
                var pi = (PickItem)o;
                // Case-insensitive substring match: the filter "ab" keeps the titles "Abc" and
                // "xAB" but not "ba".
                return pi.Title.ToLower().Contains(FilterText.ToLower());
            };

        // The checkbox is ticked only when every visible item is selected; an empty view leaves it
        // ticked.
        foreach (var pickItem in view)
        {
            if (pickItem is PickItem p && p.IsSelected == false)
            {
                IsAllChecked = false;
                return;
            }
        }
        IsAllChecked = true;
    }


    private void FillPickItems()
    {
        try
        {
            // Filled apart and handed over whole, so the UI thread never enumerates a set that is
            // still growing.
            var pickItems = new SortedSet<PickItem>();
            using (var realm = UserData.DbConfig.GetRealm())
            {
                foreach (var arc in realm.All<SdArchive>().Filter("ProductShortNameStr != nil DISTINCT(ProductShortNameStr)"))
                {
                    var pi = new PickItem(arc.ProductShortNameStr, this);
                    pickItems.Add(pi);
                }
            }

            _pickItems = pickItems;
            FilterItems();
        }
        catch (Exception e)
        {
            System.Windows.MessageBox.Show("Error loading the components: " + e.Message);
        }

        // Set after a failed load too, so the list is still attached, then showing the set as it
        // was before loading.
        HasPickItems = true;
    }
}
