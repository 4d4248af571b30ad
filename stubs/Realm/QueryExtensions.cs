// Part of the Realm stand-in: Filter answers the query forms that the project uses,
// "Field == $0", "Field != nil" and the like, optionally followed by "DISTINCT(Field)".
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Realms
{
    public static class CollectionExtensions
    {
        private static readonly Regex Query = new Regex(@"^(\w+) (==|!=) (nil|\$(\d+))(?: DISTINCT\((\w+)\))?$");

        public static IQueryable<T> Filter<T>(this IQueryable<T> query, string predicate, params object[] arguments)
        {
            var match = Query.Match(predicate.Trim());
            // Any other predicate throws NotSupportedException in this stub, whereas Realm's
            // Filter parses its full query language.
            if (!match.Success)
            {
                throw new NotSupportedException("Query not supported: " + predicate);
            }
            var field = typeof(T).GetProperty(match.Groups[1].Value);
            var value = match.Groups[4].Success ? arguments[int.Parse(match.Groups[4].Value)] : null;
            var equal = match.Groups[2].Value == "==";
            var result = query.AsEnumerable().Where(o => Equals(field.GetValue(o), value) == equal);
            if (match.Groups[5].Success)
            {
                var distinct = typeof(T).GetProperty(match.Groups[5].Value);
                result = result.GroupBy(o => distinct.GetValue(o)).Select(g => g.First());
            }
            return result.AsQueryable();
        }
    }
}
