/*
 * Writes CSV rows to a StreamWriter or a StringBuilder. WriteRow turns a row into one line through
 * ToCSV and EncodeCell, then _WriteRow appends it to whichever destination the constructor set. On
 * a stream it first writes a byte-order mark once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Diag.Lib
{
    public class CsvWriter
    {
        #region Object Model
        StreamWriter destfile;
        StringBuilder deststring;
        /// <summary>
        /// True once the mark is written, or from the start when the caller passed write_bom false.
        /// </summary>
        bool written_bom;

        static char[] special_chars = new char[] { ',', '"', '\r', '\n' };

        public bool AreAllFieldsQuoted { get; set; }

        private CsvWriter()
        {
            AreAllFieldsQuoted = false;
        }

        /// <summary>
        /// Create a new CSV writer for writing the output to a stream.
        /// </summary>
        /// <param name="out_stream">Receives the CSV output</param>
        /// <param name="write_bom">If true writes BOM (\uFEFF) to the stream</param>
        public CsvWriter(StreamWriter out_stream, bool write_bom = true)
        : this()
        {
            written_bom = !write_bom;
            if (out_stream == null)
            {
                throw new ArgumentNullException("out_stream");
            }
            destfile = out_stream;
        }

        public CsvWriter(StringBuilder csv_string)
        : this()
        {
            if (csv_string == null)
            {
                throw new ArgumentNullException("csv_string");
            }
            deststring = csv_string;
        }

        /// <summary>
        /// An ICollection is not an IEnumerable&lt;string&gt;, so this call uses the object-based
        /// ToCSV overload.
        /// </summary>
        public void WriteRow(ICollection row)
        {
            _WriteRow(ToCSV(row, AreAllFieldsQuoted));
        }

        public static string ToCSV(IEnumerable row, bool quote_all_fields = false)
        {
            return string.Join(",", row.Cast<object>().Select(item => EncodeCell(item, quote_all_fields)));
        }

        public static string ToCSV(IEnumerable<string> row, bool quote_all_fields = false)
        {
            return string.Join(",", row.Select(item => EncodeCell(item, quote_all_fields)));
        }

        /// <summary>
        /// Null becomes an empty cell. A value containing a comma, quote, CR or LF, or any value
        /// when quote_all_fields is set, is wrapped in quotes with inner quotes doubled, so say
        /// "hi" becomes "say ""hi""".
        /// </summary>
        private static string EncodeCell(object item, bool quote_all_fields = false)
        {
            string the_item = (item ?? "").ToString() ?? "";
            if (quote_all_fields || the_item.IndexOfAny(special_chars) >= 0)
            {
                return "\"" + the_item.Replace("\"", "\"\"") + "\"";
            }
            return the_item;
        }
        #endregion

        void _WriteRow(string row)
        {
            if (deststring != null)
            {
                // AppendLine ends each row with Environment.NewLine.
                deststring.AppendLine(row);
            }
            if (destfile != null)
            {
                // the byte-order-mark (BOM) is \uFEFF unicode char
                if (!written_bom && destfile.BaseStream.Position == 0L)
                {
                    // Reached only at stream position 0, so writing into a stream that already
                    // holds data adds no mark.
                    destfile.Write('\ufeff');
                    written_bom = true;
                }
                destfile.WriteLine(row);
            }
        }
    }
}
