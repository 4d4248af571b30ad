/*
 * Reads CSV rows from a StreamReader or from a string, one logical row per call. ReadRow pulls
 * physical lines through ReadLine and joins them while the quote count stays odd, so a quoted
 * field may span lines. It also skips blank lines and then hands the joined text to ParseRow,
 * which splits it into fields and undoubles escaped quotes. Malformed quoting raises CsvException.
 * The reader keeps its position in the source, so each call continues where the last one stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Diag.Lib
{
    public class CsvReader
    {
        /// <summary>
        /// String source, with line ends already normalized to "\n"; sourcestringpos is the index
        /// of the next unread character.
        /// </summary>
        string sourcestring;
        int sourcestringpos;
        StreamReader sourcefile;

        char _QuoteCharacter = '"';

        /// <summary>
        /// Set until the first stream line is read, so a leading byte-order mark is stripped from
        /// that line only.
        /// </summary>
        bool sof = true; // start of file

        public CsvReader(StreamReader in_stream)
        {
            if (in_stream == null)
            {
                throw new ArgumentNullException("in_stream");
            }
            sourcefile = in_stream;
        }

        public CsvReader(string csv_string)
        {
            if (csv_string == null)
            {
                throw new ArgumentNullException("csv_string");
            }
            // CRLF and lone CR both become LF, so ReadLine only searches for '\n'. The order
            // matters, because replacing "\r" first would turn each CRLF into two line breaks.
            sourcestring = csv_string.Replace("\r\n", "\n");
            sourcestring = sourcestring.Replace("\r", "\n");
        }

        public char QuoteCharacter
        {
            get
            {
                return _QuoteCharacter;
            }
            set
            {
                _QuoteCharacter = value;
            }
        }

        /// <summary>
        /// Returns null at end of input and never returns a row for a blank line; a quoted field
        /// still open at end of input throws.
        /// </summary>
        public List<string> ReadRow()
        {
            string line = ReadLine();
            if (line == null)
            {
                return null;
            }

            // A quoted line should have an equal number of quotes
            bool luQuotesEven = IsEven(CountQuotes(line));
            // When line is "" the next line simply replaces it, which skips blank lines. Otherwise
            // an odd count means a field is still open. For example, 'a,"b' (one quote) plus
            // 'c",d' (one quote) gives 1+1, which is even, so the row becomes 'a,"b\nc",d'.
            while (!luQuotesEven || line == "")
            {
                string line2 = ReadLine();
                if (line2 == null)
                {
                    if (luQuotesEven)
                    {
                        return null;
                    }
                    else
                    {
                        throw new CsvException("Unterminated CSV row");
                    }
                }
                // The added 1 stands for the odd count so far, so only the parity is tracked, not
                // the total.
                luQuotesEven = IsEven(CountQuotes(line2) + (!luQuotesEven ? 1 : 0));
                if (line != "")
                {
                    line += "\n";
                }
                line += line2;
            }
            return ParseRow(line, QuoteCharacter);
        }

        public bool ReadRow(out List<string> row)
        {
            row = ReadRow();
            return row != null;
        }

        /// <summary>
        /// Fields are split on ',' only, and quote chooses the enclosing character. Tracing
        /// '"a""b",c': the search finds a quote at 2 and another at 3, jumps past the pair, stops
        /// at 5, and yields 'a"b' and then 'c'.
        /// </summary>
        static public List<string> ParseRow(string row, char quote = '"')
        {
            var retval = new List<string>();
            int Pos = 0; // current parsing position within row
            string quote_str = quote.ToString();
            string double_quote_str = quote_str + quote;
            bool had_comma = false;
            while (Pos < row.Length)
            {
                if (row[Pos] == quote)
                {
                    int i = Pos + 1;
                    while (true)
                    {
                        // find the closing quote
                        i = row.IndexOf(quote, i);
                        if (i < 0)
                            throw new CsvException("Quoted field not closed: " + row);

                        // A quote followed directly by another is an escaped quote inside the
                        // field, so the search resumes after the pair.
                        if (row.IndexOf(quote, i + 1) != i + 1)
                            break;

                        i = i + 2;
                    }

                    // After the closing quote only a comma or the end of the row may follow.
                    if (row.Length > i + 1 && row[i + 1] != ',')
                        throw new CsvException("Quoted field is not immediately follewed by a comma: " + row);

                    // found a value
                    if (i > Pos + 1)
                    {
                        string tv = row.Substring(Pos + 1, i - Pos - 1);
                        tv = tv.Replace(double_quote_str, quote_str);
                        retval.Add(tv);
                    }
                    else
                    {
                        retval.Add("");
                    }

                    // The check above means any comma found here sits at i + 1.
                    int commapos = row.IndexOf(',', i + 1);
                    if (commapos < 0)
                    {
                        Pos = row.Length;
                        had_comma = false;
                    }
                    else
                    {
                        Pos = commapos + 1;
                        had_comma = true;
                    }
                }
                else
                {
                    int commapos = row.IndexOf(',', Pos);
                    int quotepos = row.IndexOf(quote, Pos);

                    // With no comma, commapos is -1, so a quote anywhere in the last unquoted field
                    // is caught as well.
                    if (quotepos >= Pos && (quotepos < commapos || commapos < 0))
                        throw new CsvException("Field containing a quote is not enclosed in quotes: " + row);

                    if (commapos < 0)
                    {
                        retval.Add(row.Substring(Pos));
                        Pos = row.Length;
                        had_comma = false;
                    }
                    else if (commapos == Pos)
                    {
                        retval.Add("");
                        Pos = Pos + 1;
                        had_comma = true;
                    }
                    else
                    {
                        retval.Add(row.Substring(Pos, commapos - Pos));
                        Pos = commapos + 1;
                        had_comma = true;
                    }
                }
            }

            // A row ending in a comma gets one more, empty field, so "a," gives ["a", ""]. An
            // empty row never enters the loop and gives an empty list.
            if (had_comma)
            {
                retval.Add("");
            }

            return retval;
        }

        /// <summary>
        /// Counts occurrences of QuoteCharacter in s. Starting at -1 offsets the loop's first pass,
        /// which runs before any match is found, so "abc" gives 0.
        /// </summary>
        int CountQuotes(string s)
        {
            int QuoteCount = -1;
            int i = -1;
            do
            {
                QuoteCount = QuoteCount + 1;
                i = s.IndexOf(QuoteCharacter, i + 1);
            } while (i >= 0);
            return QuoteCount;
        }

        static bool IsEven(int i)
        {
            return (i & 1) == 0;
        }

        /// <summary>
        /// Returns one physical line without its terminator, or null once the source is exhausted.
        /// </summary>
        string ReadLine()
        {
            if (sourcefile != null)
            {
                if (sourcefile.EndOfStream)
                {
                    return null;
                }
             
                var str = sourcefile.ReadLine();

                // https://stackoverflow.com/questions/7002921/text-reader-adds-u-zero-width-no-break-space-to-my-string
                if (sof)
                {
                    if (str.Length > 0 && (int)str[0] == 0xFEFF)
                        str = str.Substring(1);
                    sof = false;
                }

                return str;
            }
            else
            {
                if (sourcestringpos >= sourcestring.Length)
                {
                    return null;
                }
                int EOL = sourcestring.IndexOf('\n', sourcestringpos);
                string retval = null;
                if (EOL < 0)
                {
                    retval = sourcestring.Substring(sourcestringpos);
                    EOL = sourcestring.Length;
                }
                else
                {
                    retval = sourcestring.Substring(sourcestringpos, EOL - sourcestringpos);
                }
                // This skips past the '\n'. After a final "\n" the position equals the length, so
                // no extra empty line is returned.
                sourcestringpos = EOL + 1;
                return retval;
            }

        }
    }

    /// <summary>
    /// Raised by ParseRow and ReadRow for malformed quoting.
    /// </summary>
    public class CsvException : Exception
    {
        public CsvException(string message)
        : base(message)
        {
        }
    } 
}
