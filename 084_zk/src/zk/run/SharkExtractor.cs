/*
 * Reads a text hex dump of a captured conversation and turns each reply into a Packet. Lines
 * starting with an offset hold the sent side, and lines indented by four spaces hold the replies.
 * Each run of sent lines is skipped, and the run of reply lines after it is joined into one
 * packet's bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZKTransport;

namespace zk.run
{
    static class SharkExtractor
    {
        /// <summary>
        /// A dump line is an 8-digit offset, up to 8 bytes, an extra space, up to 8 more bytes,
        /// then the text column. On a short line, missing bytes are padded with three spaces each.
        /// </summary>
        private static Regex _commandRegex = new Regex(@"^[0-9A-F]{8}  (?<hex_left>(([0-9a-f]{2} )|(   )){1,8}) (?<hex_right>(([0-9a-f]{2} )|(   )){1,8})  .{1,19}$");
        private static Regex _answerRegex = new Regex(@"^    [0-9A-F]{8}  (?<hex_left>(([0-9a-f]{2} )|(   )){1,8}) (?<hex_right>(([0-9a-f]{2} )|(   )){1,8})  .{1,19}$");
        internal static List<Packet> ParseAnswers(string sharkHexDumpFilePath)
        {
            var lines = File.ReadAllLines(sharkHexDumpFilePath);
            var result = new List<Packet>();
            var cursor = 0;
            // Stops at the first line that is not a sent line, or when a sent run has no reply
            // after it.
            while (lines.Length > cursor)
            {
                var matchCommand = _commandRegex.Match(lines[cursor++]);
                if (!matchCommand.Success) break;

                while (lines.Length > cursor && _commandRegex.Match(lines[cursor]).Success)
                {
                    cursor++;
                };

                var rawAnswerData = new List<byte>();
                while (lines.Length > cursor)
                {
                    var matchAnswer = _answerRegex.Match(lines[cursor]);
                    if (matchAnswer.Success)
                    {
                        rawAnswerData.AddRange(matchAnswer.Groups["hex_left"].Value.Trim(' ').Split(' ')
                            .Select(b => byte.Parse(b, NumberStyles.HexNumber)));
                        // On a short last line the right half can be all padding, which trims to
                        // an empty string, so empty parts are dropped here before hex parsing.
                        rawAnswerData.AddRange(matchAnswer.Groups["hex_right"].Value.Trim(' ').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(b => byte.Parse(b, NumberStyles.HexNumber)));
                        cursor++;
                    }
                    else break;
                }
                if (rawAnswerData.Count == 0) break;
                Packet p;
                // Replies are decoded without authentication mode. One reply that fails to decode
                // aborts the whole file with InvalidCastException.
                if (!Packet.TryParse(rawAnswerData.ToArray(), false, out p))
                    throw new InvalidCastException("unable to parse");
                result.Add(p);
            }

            return result;
        }
    }
}
