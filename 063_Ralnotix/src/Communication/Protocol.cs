using System.Text.RegularExpressions;

namespace Ralnotix.Communication
{
    /// <summary>Rules of the panel's command protocol that the transport and the panel object share.</summary>
    internal static class Protocol
    {
        /// <summary>
        /// A status message: "&lt;type&gt;STT[&lt;number&gt;]" with the status letters as its value, e.g.
        /// "SSTT" (the panel), "PSTT2" (partition 2), "ZSTT14" (zone 14).
        /// </summary>
        private static readonly Regex StatusCmd = new Regex(@"^([A-Z])STT(\d*)$");

        internal static bool TryParseStatusMsg(RalnotixMsg msg, out string type, out int index)
        {
            type = null;
            index = 0;
            var match = msg == null || msg.Value == null ? Match.Empty : StatusCmd.Match(msg.Cmd);
            if (!match.Success)
                return false;
            type = match.Groups[1].Value;
            if (match.Groups[2].Length > 0)
                index = int.Parse(match.Groups[2].Value);
            return true;
        }

        /// <summary>The panel's reply codes: ACK, and the refusals BCK (with optional detail) and N04..N27.</summary>
        internal static class ResultCode
        {
            internal const string ACK = "ACK";
            internal const string BCK = "BCK";

            private static readonly Regex ErrorCode = new Regex(@"^(BCK.*|N\d\d)$");

            internal static bool IsError(string code)
            {
                return code != null && ErrorCode.IsMatch(code);
            }
        }
    }
}
