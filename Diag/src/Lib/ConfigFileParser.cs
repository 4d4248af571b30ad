/*
 * Reads "key = value" settings: LookupFromFile loads a file, splits it into non-empty lines and
 * passes them to LookupProperty, which returns the trimmed value of the first line whose trimmed
 * key equals the property.
 */
using System;
using System.IO;

namespace Diag.Lib
{
    public class ConfigFileParser
    {
        public static string LookupProperty(string[] lines, string property)
        {
            foreach (string line in lines)
                if (line.Contains(property)
                && line.Contains("="))
                {
                    var key = line.BisectAt('=', false, out var val);
                    // The Contains checks only prefilter lines; this exact match keeps "port" from
                    // matching "portal = 1".
                    if (property == key.Trim())
                    {
                        return val.Trim();
                    }
                }
            return null;
        }
        public static string LookupFromFile(string filename, string property)
        {
            try
            {
                return LookupProperty(File.ReadAllText(filename)
                            .SplitOnNewLine(StringSplitOptions.RemoveEmptyEntries), property);
            }
            catch (Exception e)
            {
                LogFile.Current.Write(e);
                // A read failure is logged and returns "", unlike the null returned when no key
                // matches.
                return "";
            }
        }
    }
}
