using System;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Diag.Ui.Dialogs
{
    /// <summary>
    /// A dialog that its view model closes with a result.
    /// </summary>
    public interface IClose
    {
        void Close(bool? result);
    }

    public interface IPickSelection
    {
        bool IsSingleSelection { get; }
        PickItem Selected { get; set; }
    }

    /// <summary>
    /// One item to check in a pick list, ordered by Title. Where the list takes a single
    /// selection, checking an item unchecks the one selected before.
    /// </summary>
    public class PickItem : ReactiveObject, IComparable<PickItem>
    {
        public object Item { get; }
        public string Title => Item?.ToString();
        [Reactive] public bool IsSelected { get; set; }

        public PickItem(object item, IPickSelection selection)
        {
            Item = item;
            this.WhenAnyValue(p => p.IsSelected)
                .Where(isSelected => isSelected && selection.IsSingleSelection && selection.Selected != this)
                .Subscribe(_ =>
                {
                    if (selection.Selected != null)
                    {
                        selection.Selected.IsSelected = false;
                    }
                    selection.Selected = this;
                });
        }

        public int CompareTo(PickItem other)
        {
            return string.CompareOrdinal(Title, other?.Title);
        }
    }
}
