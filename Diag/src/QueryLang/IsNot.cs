/*
 * A negated equality filter on one column. It works as Is does, except that the predicate is
 * prefixed with "!" and the title reads "Is not".
 */
using System;
using System.Text;

namespace Diag.QueryLang
{
    public class IsNot : Query
    {
        public override string DataTableWhere => GetDataTableWhere();

        public override string CommandTitle => "Is not";

        public Object FilterItem { get; set; }
        public IsNot() {}
        public IsNot(string name, Type type) : base(name, type) {}
        public override Query Create(string name, Type type)
        {
            return new IsNot(name, type);
        }
        public override void AddFilter(object filter)
        {
            FilterItem = filter;
        }
        /// <summary>
        /// AddFilter replaces the single value, so clearing has nothing to do.
        /// </summary>
        public override void ClearFilter()
        {
        }
        public override void UpdateTitle()
        {
            var item = FilterItem?.ToString();
            var str  = item?.Length > MaxUiLen ? item.Substring(0, MaxUiLen) + "..." : item;
            // A later query shows its And/Or first, as in "Or:Name:Is not:x", while the first
            // query shows "Name:Is not:x".
            Title = IsFirstQuery ? Name + ":" + CommandTitle + ":" + str
                                 : $"{Logical}:{Name}:{CommandTitle}:{str}";
        }

        protected override void OnCreateClone(Query that)
        {
            if (that is IsNot q)
            {
                FilterItem = q.FilterItem;
            }
        }

        private string GetDataTableWhere()
        {
            // The "!" negates the call appended next. For an Int32 column Count with filter 5 this
            // gives (!row.Field<System.Int32>("Count").Equals(5)).
            var str = new StringBuilder("(!");
            var operation = FilterItem is string ? "ConvertNull().Equals" : "Equals";
            // Backslashes are escaped first, so the backslashes added before quotes are not
            // doubled.
            var item = EscapeAllBackSlashes(FilterItem?.ToString());
            AppendRowField(str, operation, EscapeAllQuotes(item));
            str.Append(")");
            return str.ToString();
        }
    }
}
