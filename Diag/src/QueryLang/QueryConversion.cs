/*
 * Maps CLR types to short type names for predicate text; only string is listed.
 */
using System;
using System.Collections.Generic;

namespace Diag.QueryLang
{
    internal static class QueryConversion
    {
        internal static Dictionary<Type, string> MapTypes = new Dictionary<Type, string>()
        {
            { typeof(string), "string" }
        };
    }
}
