/*
 * Combines a list of filters into one lambda text of the form "row => ...". Each query's predicate
 * is joined to the previous one with the And/Or operator of the query that follows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Diag.QueryLang
{
    public class Queries
    {
        public string DataTableWhere => CreateDataTableWhere(Items);
        public List<Query> Items { get; } = new List<Query>();
        public static string CreateDataTableWhere(List<Query> queries)
        {
            var str     = new StringBuilder(Query.RowFieldStart);
            var isFirst = true;
            foreach (var query in queries)
            {
                if (!isFirst)
                {
                    // The operator comes from the later query, so the first query's Logical is
                    // never used. Is on A followed by IsNot on B with Or gives row => (A test) ||
                    // (!B test), with no parentheses added around combined terms.
                    str.Append(GetLogicalOperator(query));
                }
                else
                {
                    isFirst = false;
                }

                str.Append(query.DataTableWhere);
            }
            // An empty list yields just "row => ".
            return str.ToString();
        }
        static string GetLogicalOperator(Query query)
        {
            switch (query.Logical)
            {
                case Query.LogicalType.And : return " && ";
                case Query.LogicalType.Or  : return " || ";
                default                    : return " && ";
            }
        }
    }
}
