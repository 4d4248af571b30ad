/*
 * A membership filter on one column. It collects any number of values through AddFilter, shows
 * them as a comma-separated title and builds an OR of one equality test per value.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Diag.QueryLang
{
    public class IsOneOf : Query
    {
        public override string DataTableWhere => GetDataTableWhere();

        public override string CommandTitle => "Is one of";
        /// <summary>
        /// Each AddFilter appends, so duplicates are kept; ClearFilter empties the list.
        /// </summary>
        public List<Object> FilterItems { get; set; } = new List<Object>();
        public IsOneOf() {}
        public IsOneOf(string name, Type type) : base(name, type) {}

        public override Query Create(string name, Type type)
        {
            return new IsOneOf(name, type);
        }

        protected override void OnCreateClone(Query that)
        {
            if (that is IsOneOf q)
            {
                // The clone gets its own copy of the list, so adding to either leaves the other.
                FilterItems = new List<Object>(q.FilterItems);
            }
        }
        public override void AddFilter(object filter)
        {
            FilterItems.Add(filter);
        }
        public override void ClearFilter()
        {
            FilterItems.Clear();
        }
        public override void UpdateTitle()
        {
            var str  = new StringBuilder(IsFirstQuery ? Name + ": " + CommandTitle + ": " : $"{Logical}:{Name}: {CommandTitle}: ");
            // zero is the prefix length, so a comma goes only between values, and ["a", "b"] ends
            // the title with "a, b".
            var zero = str.Length;
            foreach (var item in FilterItems)
            {
                if (str.Length > zero)
                {
                    str.Append(", ");
                }
                var text = item.ToString();
                str.Append(text.Length > MaxUiLen ? text.Substring(0, MaxUiLen) + "..." : text);
            }
            Title = str.ToString();
        }

        /// <summary>
        /// Items are joined with ||; with no items the result is "(false)", which matches no row.
        /// </summary>
        private string GetDataTableWhere()
        {
            var str   = new StringBuilder("(");
            foreach (var item in FilterItems)
            {
                // The opening "(" has length 1, so " || " goes only before the second and later
                // tests, giving (A || B).
                if (str.Length > 1)
                {
                    str.Append(" || ");
                }
                // The operation is chosen per item, so one list may mix string and non-string
                // values.
                var operation = item is string ? "ConvertNull().Equals" : "Equals";
                var s      = EscapeAllBackSlashes(item.ToString());
                AppendRowField(str, operation, EscapeAllQuotes(s));
            }
            str.Append(FilterItems.Count == 0 ? "false)" : ")");
            return str.ToString();
        }
    }
}
