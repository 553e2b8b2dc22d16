using System;
using System.Collections.Generic;
using System.Linq;

namespace JalmeMex.run.Utils
{
    /// <summary>
    /// Splits a reply of the command socket. A reply is one line: "OK" and the items separated by
    /// ';' (e.g. "OK K1:AP7803 Hall;K2:AP7003 Yard"), or "ERROR" and a text.
    /// </summary>
    internal static class SocketResponseParser
    {
        /// <summary>The items of the reply; null when there is no reply or it is an error.</summary>
        internal static IEnumerable<string> Parse(string response)
        {
            if (string.IsNullOrEmpty(response) || !response.StartsWith("OK", StringComparison.Ordinal))
            {
                return null;
            }
            return response.Substring(2).Split(';').Select(item => item.Trim()).Where(item => item.Length > 0).ToList();
        }
    }
}
