using System.Data;
using System.Reactive.Disposables;
using System.Windows.Controls;
using Diag.Database;
using ReactiveUI;

namespace Diag.Ui.CustomControls
{
    /// <summary>
    /// Gives the table that an SdDataGrid shows.
    /// </summary>
    public interface ICreateDataTable
    {
        string ViewPath { get; }
        bool HasEncryptedColumns { get; }
        DataTable CreateDataTable(string name);
    }

    /// <summary>
    /// Keeps each table column's DbColumn with it.
    /// </summary>
    public static class DataColumnExtendedParameter
    {
        public static DataColumn SetDbColumn(DataColumn column, DbColumn dbColumn)
        {
            // GetDbColumn reads the same key, so both methods must keep using nameof(DbColumn).
            column.ExtendedProperties[nameof(DbColumn)] = dbColumn;
            return column;
        }

        public static DbColumn GetDbColumn(DataColumn column)
        {
            return column.ExtendedProperties[nameof(DbColumn)] as DbColumn;
        }
    }

    /// <summary>
    /// A read-only grid of the table, with the columns whose DbColumn is visible, under its header.
    /// </summary>
    public class SdDataGridVm : ViewModel
    {
        public DataGrid DataGrid { get; }

        public SdDataGridVm(ICreateDataTable createDataTable)
        {
            var table = createDataTable.CreateDataTable(createDataTable.ViewPath);
            DataGrid = new DataGrid { ItemsSource = table.DefaultView, IsReadOnly = true };
            DataGrid.AutoGeneratingColumn += (_, e) =>
            {
                var dbColumn = DataColumnExtendedParameter.GetDbColumn(table.Columns[e.PropertyName]);
                // Only an explicit IsVisible of false hides a column. An untagged column has a
                // null DbColumn, so it stays visible and keeps its property name as its header.
                e.Cancel = dbColumn?.IsVisible == false;
                e.Column.Header = dbColumn?.Header ?? e.PropertyName;
            };
        }
    }

    public class SdDataGrid : ReactiveUserControl<SdDataGridVm>
    {
        public SdDataGrid()
        {
            this.WhenActivated(disposables =>
            {
                // DisposeWith ends the binding when the control is deactivated.
                this.OneWayBind(ViewModel, vm => vm.DataGrid, v => v.Content).DisposeWith(disposables);
            });
        }
    }
}
