/*
 * Tests CsvReader and CsvWriter. Reading is checked from a string and from a StreamReader,
 * including quoted fields, doubled quotes and rejected malformed rows. Writing is checked to a
 * StringBuilder and to a stream, with round trips back through the reader.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Diag.Lib;
using Xunit;

namespace Diag.Tests
{
    public class CsvTests
    {
        [Fact]
        public void ReadsRowsFromStringWithQuotedFieldAcrossLines()
        {
            // Trace: row one is a, then "b\r\nc" read back as "b\nc", then "d""e" read as d"e. The
            // empty line yields no row. "f," gives "f" plus an empty last field. After that the
            // input is done.
            var reader = new CsvReader("a,\"b\r\nc\",\"d\"\"e\"\n\nf,");
            Assert.Equal(new[] { "a", "b\nc", "d\"e" }, reader.ReadRow());
            // The out overload reports a row with true; the plain overload signals the end with
            // null.
            Assert.True(reader.ReadRow(out var row));
            Assert.Equal(new[] { "f", "" }, row);
            Assert.Null(reader.ReadRow());
        }

        [Fact]
        public void ReadsRowsFromStreamDroppingTheBom()
        {
            var bytes = Encoding.UTF8.GetBytes("\ufeffx,y\n1,2\n");
            var reader = new CsvReader(new StreamReader(new MemoryStream(bytes), Encoding.UTF8, false));
            // The first field must be "x" with no BOM character in front.
            Assert.Equal(new[] { "x", "y" }, reader.ReadRow());
            Assert.Equal(new[] { "1", "2" }, reader.ReadRow());
            Assert.Null(reader.ReadRow());
        }

        /// <summary>
        /// The cases are an unclosed quote at the end of input, text after a closing quote, and a
        /// quote inside an unquoted field.
        /// </summary>
        [Theory]
        [InlineData("a,\"b")]
        [InlineData("\"a\"b,c")]
        [InlineData("a\"b,c")]
        public void MalformedRowsThrow(string csv)
        {
            Assert.Throws<CsvException>(() => new CsvReader(csv).ReadRow());
        }

        [Fact]
        public void WritesToStringBuilderAndReadsBack()
        {
            var rows = new List<string[]> { new[] { "", "a,b", "say \"hi\"" }, new[] { "line\nbreak", "" } };
            var sb = new StringBuilder();
            var writer = new CsvWriter(sb);
            rows.ForEach(writer.WriteRow);

            // Only fields that need it are quoted: "" is written bare, "a,b" is quoted for its
            // comma, and inner quotes are doubled.
            Assert.StartsWith(",\"a,b\",\"say \"\"hi\"\"\"", sb.ToString());
            var reader = new CsvReader(sb.ToString());
            foreach (var row in rows)
            {
                Assert.Equal(row, reader.ReadRow());
            }
            Assert.Null(reader.ReadRow());
        }

        [Fact]
        public void WritesToStreamWithBomAndAllFieldsQuoted()
        {
            var stream = new MemoryStream();
            // leaveOpen keeps the MemoryStream readable after disposing the writer flushes it.
            using (var sw = new StreamWriter(stream, new UTF8Encoding(false), leaveOpen: true))
            {
                var writer = new CsvWriter(sw) { AreAllFieldsQuoted = true };
                // With AreAllFieldsQuoted, the int is written as "1" and null as "", each in
                // quotes.
                writer.WriteRow(new object[] { 1, null, "x" });
            }
            var text = Encoding.UTF8.GetString(stream.ToArray());
            // The BOM is there although UTF8Encoding(false) writes none, so CsvWriter itself puts
            // it first. The row ends with Environment.NewLine.
            Assert.Equal("\ufeff\"1\",\"\",\"x\"" + System.Environment.NewLine, text);

            stream.Position = 0;
            Assert.Equal(new[] { "1", "", "x" }, new CsvReader(new StreamReader(stream)).ReadRow());
        }
    }
}
