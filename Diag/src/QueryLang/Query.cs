/*
 * Base class for one column filter. Subclasses supply the filter values, title and predicate text,
 * while this class holds the column name, type and combining operator and gives each instance an
 * Id. It clones through Create and OnCreateClone, and its helpers write a row.Field<T>("Name")
 * call with escaped values.
 */
using System;
using System.Text;
using System.Threading;
using ReactiveUI.Fody.Helpers;

namespace Diag.QueryLang
{
    public abstract class Query : ReactiveUI.ReactiveObject
    {
        public enum LogicalType
        {
            And,
            Or
        }

        /// <summary>
        /// Shared counter; Interlocked.Increment gives concurrent constructors distinct Ids,
        /// starting at 1.
        /// </summary>
        private static int _id;
       
        public const string Row = "row";
        public const string RowFieldStart = "row => ";
        protected const int MaxUiLen = 40;
        public abstract string CommandTitle { get; }
        public abstract string DataTableWhere { get; }
        public int Id { get; }
        public LogicalType Logical  { get; set; }
        public bool IsFirstQuery { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// [Reactive] makes setting Title raise a property change notification for bound UI.
        /// </summary>
        [Reactive] public string Title { get; set; }
        public Type Type { get; set; }
        public bool    IsEditing     { get; set; }
        /// <summary>
        /// Copies Name, Type, IsEditing, Logical and IsFirstQuery, and hands this query to the
        /// clone's OnCreateClone, which copies the filter values.
        /// </summary>
        public Query CreateClone()
        {
            // The clone comes from a constructor, so it gets a new Id. Title is not copied and
            // stays at its default until UpdateTitle runs on the clone.
            var query = Create(Name, Type);
            query.IsEditing = IsEditing;
            query.Logical = Logical;
            query.IsFirstQuery = IsFirstQuery;
            query.OnCreateClone(this);
            return query;
        }
        protected abstract void OnCreateClone(Query that);
        public abstract Query Create(string name, Type type);
        protected Query() { Id = Interlocked.Increment(ref _id); }
        protected Query(string name, Type type) : this()
        {
            Name = name;
            Type = type;
        }
        /// <summary>
        /// For a string column the value is placed in double quotes, otherwise it is written bare,
        /// so non-string values must already read as valid literals.
        /// </summary>
        protected void AppendRowField(StringBuilder str, string operation, string quotedOperationValue)
        {
            var name = ConvertTypeToStr;
            str.Append
            (
                name == "string"
                ? "row.Field<" + name + ">(\"" + Name + "\")." + operation + "(\"" + quotedOperationValue + "\")"
                : "row.Field<" + name + ">(\"" + Name + "\")." + operation + "(" + quotedOperationValue + ")"
            );
        }
        protected string EscapeAllQuotes(string value)
        {
            return value?.Replace("\"", "\\\"");
        }
        protected string EscapeAllBackSlashes(string value)
        {
            if (value.IsNullOrEmpty())
            {
                return value;
            }
            if (value.Contains("\\"))
            {
                return value.Replace("\\", "\\\\");
            }
            return value;
        }
        /// <summary>
        /// Types missing from MapTypes fall back to their full name, such as System.Int32.
        /// </summary>
        string ConvertTypeToStr
        {
            get
            {
                return QueryConversion.MapTypes.TryGetValue(Type, out var str) ? str : Type.FullName;
            }
        }
        public abstract void AddFilter(object filter);
        public abstract void ClearFilter();
        public abstract void UpdateTitle();
    }
}
