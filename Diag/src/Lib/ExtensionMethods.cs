using System.Linq;

namespace System
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns the text before the first separator (the last one if atLast) and gives the text
        /// after it in after; without a separator, the whole text and "".
        /// </summary>
        public static string BisectAt(this string text, char separator, bool atLast, out string after)
        {
            var i = atLast ? text.LastIndexOf(separator) : text.IndexOf(separator);
            if (i < 0)
            {
                after = "";
                return text;
            }
            after = text.Substring(i + 1);
            return text.Substring(0, i);
        }

        public static string[] SplitOnNewLine(this string text, StringSplitOptions options)
        {
            return text.Split(new[] { "\r\n", "\n", "\r" }, options);
        }

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static string TrimAllWhitespace(this string text)
        {
            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// Null becomes "", so a predicate can compare a missing string field.
        /// </summary>
        public static string ConvertNull(this string text)
        {
            return text ?? "";
        }
    }
}
