using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Diag.Database.Models.DalreLin;
using Diag.Lib;

namespace Diag.Database
{
    /// <summary>
    /// One view of a report, stored as an SdView row whose Data is the view as JSON.
    /// </summary>
    public abstract class View
    {
        [JsonIgnore] public string Id { get; } = SdGuid.Guid(true);
        /// <summary>
        /// Backslashes separate the levels of the view tree.
        /// </summary>
        public string Path { get; }
        public string Type => GetType().Name;
        [JsonIgnore] public string Data => JsonSerializer.Serialize(this, GetType());

        protected View(string path)
        {
            Path = path;
        }

        public SdView AsSdView(string sdCmdId = null)
        {
            return new SdView { Id = Id, SdCmdId = sdCmdId, Path = Path, Type = Type, Data = Data };
        }
    }

    public class DbColumn
    {
        public string Field { get; }
        public string Header { get; }
        public bool IsVisible { get; }

        public DbColumn(string field, string header = null, bool isVisible = true)
        {
            Field = field;
            Header = header ?? field;
            IsVisible = isVisible;
        }
    }

    /// <summary>
    /// All objects of one type in the report's database.
    /// </summary>
    public class DbRealmQuery
    {
        public string ObjectType { get; }
        public List<DbColumn> Columns { get; set; }

        public DbRealmQuery(Type type)
        {
            ObjectType = type.Name;
        }
    }

    public class ViewDbDataGrid : View
    {
        public DbRealmQuery DbQuery { get; set; }
        public ViewDbDataGrid(string path) : base(path) {}
    }

    public class ViewDirExplorer : View
    {
        public ViewDirExplorer(string path) : base(path) {}
    }

    public class ViewFacts : View
    {
        public ViewFacts(string path) : base(path) {}
    }

    public class ViewInformations : View
    {
        public ViewInformations(string path) : base(path) {}
    }

    /// <summary>
    /// The archived files whose Field has the Value.
    /// </summary>
    public class ViewArchives : View
    {
        public string Field { get; set; }
        public string Value { get; set; }
        public ViewArchives(string path) : base(path) {}
    }

    /// <summary>
    /// One archived file shown as text.
    /// </summary>
    public class ViewEditorItem : View
    {
        public enum IdDbType
        {
            False,
            True,
        }

        public SdArchiveNonDb Archive { get; }
        public IdDbType IdDb { get; }

        public ViewEditorItem(string path, SdArchiveNonDb archive) : base(path)
        {
            Archive = archive;
        }

        public ViewEditorItem(string path, string archivePath, IdDbType idDb) : base(path)
        {
            Archive = new SdArchiveNonDb { ArchivePath = archivePath, Path = archivePath };
            IdDb = idDb;
        }
    }
}
