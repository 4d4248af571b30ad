/*
 * An equality filter on one column. It holds a single filter value, builds a UI title and produces
 * a parenthesized text predicate over "row", which Queries joins with the other filters.
 */
using System;
using System.Text;

namespace Diag.QueryLang
{
    public class Is : Query
    {
        public override string DataTableWhere => GetDataTableWhere();

        public override string CommandTitle => "Is";

        public Object FilterItem { get; set; }
        public Is() {}
        public Is(string name, Type type) : base(name, type) {}
        public override Query Create(string name, Type type)
        {
            return new Is(name, type);
        }
        public override void AddFilter(object filter)
        {
            FilterItem = filter;
        }
        /// <summary>
        /// AddFilter replaces the single value, so there is nothing to clear.
        /// </summary>
        public override void ClearFilter()
        {
        }
        public override void UpdateTitle()
        {
            var item = FilterItem?.ToString();
            // Values longer than MaxUiLen (40) are cut to 40 characters plus "...".
            var str  = item?.Length > MaxUiLen ? item.Substring(0, MaxUiLen) + "..." : item;
            Title = IsFirstQuery ? Name + ":" + CommandTitle + ":" + str
                                 : $"{Logical}:{Name}:{CommandTitle}:{str}";
        }

        protected override void OnCreateClone(Query that)
        {
            if (that is Is q)
            {
                FilterItem = q.FilterItem;
            }
        }

        private string GetDataTableWhere()
        {
            var str = new StringBuilder("(");
            var operation = FilterItem is string ? "ConvertNull().Equals" : "Equals";
            // Backslashes are escaped before quotes, since the reverse order would double the
            // backslash added for each quote. For a string column Name with value a"b the result
            // is (row.Field<string>("Name").ConvertNull().Equals("a\"b")).
            var item = EscapeAllBackSlashes(FilterItem?.ToString());
            AppendRowField(str, operation, EscapeAllQuotes(item));
            str.Append(")");
            return str.ToString();
        }
    }
}
