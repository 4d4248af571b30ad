/*
 * View model for the archive picker. On activation it opens the component dialog. For each chosen
 * component it queries the Realm database for its archives and copies them into a seven-column
 * DataTable, which a new grid view model reads back through CreateDataTable(name). OK turns the
 * selected grid rows into ArchiveFile entries in SelectedFiles and closes the dialog with true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using Diag.Database;
using Diag.Database.Models;
using Diag.Database.Models.DalreLin;
using Diag.Ui;
using Diag.Ui.CustomControls;
using Diag.Ui.Dialogs;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;
using Realms;

namespace Diag.Viewer.Win.Dialogs
{
    public class ShowLogJointPickerVm : ViewModel, ICreateDataTable
    {
        private readonly IClose _close;
        [Reactive] public SdDataGridVm SdDataGridVm { get; set; }
        public List<ArchiveFile> SelectedFiles { get; set; } = new List<ArchiveFile>();
        public string ViewPath => string.Empty;
        /// <summary>
        /// Must be set before activation, because the component dialog receives it and its DbConfig
        /// opens the Realm.
        /// </summary>
        public UserData UserData { get; set; }

        /// <summary>
        /// Replaced on each confirmed component selection; it stays null until the first one.
        /// </summary>
        private DataTable _dataTable;

        public bool HasEncryptedColumns => false;

        public ReactiveCommand<Unit, Unit> ComponentsCmd { get; set; }
        public ReactiveCommand<Unit, Unit> OkCmd { get; set; }

        public ShowLogJointPickerVm(IClose close)
        {
            _close = close;
        }

        protected override void OnActivated(CompositeDisposable disposables)
        {
            // Reopens the component dialog so the table and grid can be rebuilt from a different
            // selection.
            ComponentsCmd = ReactiveCommand
                .Create<Unit>(_ =>
                {
                    SelectComponents();
                })
                .DisposeWith(disposables);

            OkCmd = ReactiveCommand.Create<Unit>(_ =>
            {
                if (SdDataGridVm?.DataGrid != null)
                {
                    foreach (var item in SdDataGridVm.DataGrid.SelectedItems)
                    {
                        if (item is DataRowView row)
                        {
                            // Indexes 5 and 6 are ArchivePath and IsEncrypted in the column order
                            // CreateDataTable defines; reordering those columns would change what
                            // is read here.
                            var path = row.Row[5].ToString();
                            var isEncrypted = Convert.ToBoolean(row.Row[6]);
                            if (path != null) 
                                SelectedFiles.Add(new ArchiveFile(path, isEncrypted));
                        }
                    }
                }

                // Closes with true even when no rows are selected, in which case SelectedFiles
                // gets no new entries.
                _close.Close(true);
            }).DisposeWith(disposables);

            // The component dialog opens as soon as the picker is activated, before the user sees
            // the grid.
            SelectComponents();
        }

        void SelectComponents()
        {
            var showComponents = new ShowComponents();
            showComponents.ViewModel!.UserData = UserData;
            // Cancelling leaves the current table and grid as they were.
            if (showComponents.ShowDialog() != true)
                return;

            // A fresh table discards rows from any earlier selection.
            _dataTable = CreateDataTable();

            // The realm is disposed after the loop; each row holds copied values, so the table
            // does not depend on live Realm objects.
            using (var realm = UserData.DbConfig.GetRealm())
            {
                foreach (var component in showComponents.ViewModel!.SelectedComponents)
                {
                    // One query per selected component, matching the product short name exactly.
                    var archives = realm.All<SdArchive>().Filter("ProductShortNameStr == $0", component);
                    foreach (var archive in archives)
                    {
                        var dr = _dataTable.NewRow();
                        dr[0] = archive.ProductShortNameStr;
                        dr[1] = archive.Name;
                        dr[2] = archive.Extension;
                        dr[3] = archive.FsFileModified;
                        dr[4] = archive.Path;
                        dr[5] = archive.ArchivePath;
                        dr[6] = archive.IsEncrypted;
                        _dataTable.Rows.Add(dr);
                    }
                }
            }

            // The new grid view model is built with this object, which supplies the table through
            // CreateDataTable(name).
            SdDataGridVm = new SdDataGridVm(this);
        }

        /// <summary>
        /// Ignores the name and always returns the table filled by the most recent confirmed
        /// selection.
        /// </summary>
        public DataTable CreateDataTable(string name)
        {
            return _dataTable;
        }

        /// <summary>
        /// Column order must match the row indexes used in SelectComponents and in the OK command.
        /// </summary>
        private DataTable CreateDataTable()
        {
            return new DataTable("ShowLogJointPickerVm")
            {
                Columns =
                {
                    DataColumnExtendedParameter.SetDbColumn(new DataColumn("Component", typeof(string)), new DbColumn("Component", "Component", true)),
                    DataColumnExtendedParameter.SetDbColumn(new DataColumn("Name", typeof(string)), new DbColumn("Name", "Name", true)),
                    DataColumnExtendedParameter.SetDbColumn(new DataColumn("Extension", typeof(string)), new DbColumn("Extension", "Extension", true)),
                    DataColumnExtendedParameter.SetDbColumn(new DataColumn("Modified", typeof(DateTimeOffset)), new DbColumn("Modified", "Modified", true)),
                    DataColumnExtendedParameter.SetDbColumn(new DataColumn("Path", typeof(string)), new DbColumn("Path", "Path", true)),
                    DataColumnExtendedParameter.SetDbColumn(new DataColumn("ArchivePath", typeof(string)), new DbColumn("ArchivePath", "ArchivePath", false)),
                    DataColumnExtendedParameter.SetDbColumn(new DataColumn("IsEncrypted", typeof(bool)), new DbColumn("IsEncrypted", "IsEncrypted", false)),
                }
            };
        }
    }
}
