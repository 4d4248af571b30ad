/*
 * Checks that Is, IsNot and IsOneOf queries joined in a Queries collection yield a lambda string
 * in DataTableWhere. The text must match exactly, and when Roslyn scripting compiles it, it must
 * pick the right rows of a four-row table. It also checks that clones copy filter and title
 * without sharing later filters, and that Title changes reach ReactiveUI observers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Diag.QueryLang;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using ReactiveUI;
using Xunit;

namespace Diag.Tests
{
    public class QueryTests
    {
        /// <summary>
        /// Sizes run 1, 2, 3, 2, so the kept Size values show which rows matched. The first name
        /// holds a quote and a backslash to test escaping, and the second name is null.
        /// </summary>
        static DataTable Table()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Size", typeof(int));
            table.Rows.Add("a\"b\\c", 1);
            table.Rows.Add(null, 2);
            table.Rows.Add("x", 3);
            table.Rows.Add("y", 2);
            return table;
        }

        static List<int> Select(Queries queries)
        {
            // References cover DataRow, the Field<T> extension and the assembly of
            // ExtensionMethods; the imports let the lambda's type names resolve unqualified.
            var options = ScriptOptions.Default
                .AddReferences(typeof(DataRow).Assembly, typeof(DataRowExtensions).Assembly, typeof(ExtensionMethods).Assembly)
                .AddImports("System", "System.Data");
            var predicate = CSharpScript.EvaluateAsync<Func<DataRow, bool>>(queries.DataTableWhere, options).Result;
            return Table().Rows.Cast<DataRow>().Where(predicate).Select(r => r.Field<int>("Size")).ToList();
        }

        [Fact]
        public void QueriesGiveAPredicateThatSelectsTheRightRows()
        {
            var isName = new Is("Name", typeof(string)) { IsFirstQuery = true };
            isName.AddFilter("a\"b\\c");
            var oneOf = new IsOneOf("Name", typeof(string)) { Logical = Query.LogicalType.Or };
            oneOf.AddFilter("x");
            oneOf.AddFilter("");
            var queries = new Queries();
            queries.Items.AddRange(new Query[] { isName, oneOf });

            Assert.Equal("row => (row.Field<string>(\"Name\").ConvertNull().Equals(\"a\\\"b\\\\c\")) || "
                         + "(row.Field<string>(\"Name\").ConvertNull().Equals(\"x\") || row.Field<string>(\"Name\").ConvertNull().Equals(\"\"))",
                         queries.DataTableWhere);
            // Row 1 matches the escaped name and row 3 matches x. The null name of row 2 matches
            // the empty filter after ConvertNull, and row 4, named y, matches nothing.
            Assert.Equal(new[] { 1, 2, 3 }, Select(queries));

            var isNot = new IsNot("Size", typeof(int)) { Logical = Query.LogicalType.And };
            isNot.AddFilter(2);
            queries.Items.Add(isNot);
            // Adding Size is not 2 with And removes row 2, leaving rows 1 and 3.
            Assert.Equal(new[] { 1, 3 }, Select(queries));
        }

        [Fact]
        public void ClonesKeepTheirSourcesFilter()
        {
            var isCount = new Is("Count", typeof(int)) { IsFirstQuery = true };
            isCount.AddFilter(5);
            var isNot = new IsNot("Count", typeof(int)) { Logical = Query.LogicalType.Or };
            isNot.AddFilter(9);
            var oneOf = new IsOneOf("Product", typeof(string));
            oneOf.AddFilter("Agent");
            oneOf.AddFilter("Tool \"X\"");

            foreach (var query in new Query[] { isCount, isNot, oneOf })
            {
                var copy = query.CreateClone();
                Assert.Equal(query.DataTableWhere, copy.DataTableWhere);
                query.UpdateTitle();
                copy.UpdateTitle();
                Assert.Equal(query.Title, copy.Title);
            }
            var clone = oneOf.CreateClone();
            oneOf.AddFilter("Viewer");
            // A filter added to the source after cloning stays out of the clone, so the two do not
            // share filter values.
            Assert.DoesNotContain("Viewer", clone.DataTableWhere);
        }

        [Fact]
        public void TitlesNameTheFilterAndAreSeenWhenTheyChange()
        {
            var isNot = new IsNot("Name", typeof(string)) { IsFirstQuery = true };
            var titles = new List<string>();
            using (isNot.WhenAnyValue(q => q.Title).Subscribe(titles.Add))
            {
                isNot.AddFilter(new string('v', 45));
                isNot.UpdateTitle();
            }
            // WhenAnyValue gives the current null on subscribing, then one value after
            // UpdateTitle; AddFilter by itself adds none. The 45-character value is cut to 40
            // characters followed by "...".
            Assert.Equal(new[] { null, "Name:Is not:" + new string('v', 40) + "..." }, titles);

            var oneOf = new IsOneOf("Size", typeof(int)) { Logical = Query.LogicalType.Or };
            oneOf.AddFilter(1);
            oneOf.AddFilter(2);
            oneOf.UpdateTitle();
            // A query that is not first starts its title with its logical operator, and IsOneOf
            // lists its values comma-separated.
            Assert.Equal("Or:Size: Is one of: 1, 2", oneOf.Title);
        }
    }
}
