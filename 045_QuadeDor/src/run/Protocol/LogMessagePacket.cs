/*
 * Parses one log reply from the panel. A reply holding only a date and log number gives
 * IsAccessEvent false. A full access line gives user, card, controller, direction, result and two
 * message texts. Dates use the 19-character format HH:mm:ss dd/MM/yyyy.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using QuadeDor.run;

namespace QuadeDor.run.Protocol
{
    class LogMessagePacket : Packet
    {
        internal int LogNumber { get; private set; }
        internal DateTime Date { get; private set; }
        internal bool IsAccessEvent { get; private set; }
        internal string UserId { get; private set; }
        internal string Card { get; private set; }
        internal string DoorId { get; private set; }
        internal bool IsExit { get; private set; }
        internal bool WasAccessGranted { get; private set; }
        internal string Message1 { get; private set; }
        internal string Message2 { get; private set; }

        static Regex _accessRegex = new Regex(@"^L1\:(?<logNumber>\d{5}) (?<date>.{19})\s+(?<message1>(UNKN0WN USER|USER ID:(?<userId>\d{5})))\s+CARD CODE\[(?<card>[\d|a-f|A-F]{16})\]CONTROLLER (?<doorId>[\d|\.]{5}) (?<enter>(ENTERED|EXITED))->(?<access>(ACCESS DENIED|ACCESS GRANTED))\{(?<message2>.+)\}");
        static Regex _noNewLog = new Regex(@"^.+ (?<date>.{19}) L1:(?<logNumber>\d{5})");

        internal static bool TryParse(string data, out Packet result)
        {
            try
            {
                Match parts;

                // The short form is tried first: a space, a 19-character date, then " L1:" with
                // five digits, after at least one leading character.
                if ((parts = _noNewLog.Match(data)).Success)
                {
                    result = new LogMessagePacket
                    {
                        LogNumber = int.Parse(parts.Groups["logNumber"].Value), 
                        Date = DateTime.ParseExact(parts.Groups["date"].Value, "HH:mm:ss dd/MM/yyyy", CultureInfo.InvariantCulture), 
                        IsAccessEvent = false
                    };
                    return true;
                }
                if ((parts = _accessRegex.Match(data)).Success)
                {
                    var accessPacket = new LogMessagePacket();
                    accessPacket.LogNumber = int.Parse(parts.Groups["logNumber"].Value);
                    // The access date has the same fixed format as the no-new-log reply's.
                    accessPacket.Date = DateTime.ParseExact(parts.Groups["date"].Value, "HH:mm:ss dd/MM/yyyy", CultureInfo.InvariantCulture);
                    accessPacket.IsAccessEvent = true;
                    // Empty for UNKN0WN USER, because the userId group takes no part in that
                    // alternative.
                    accessPacket.UserId = parts.Groups["userId"].Value;
                    accessPacket.Message1 = parts.Groups["message1"].Value;
                    accessPacket.Message2 = parts.Groups["message2"].Value;
                    // Trailing F fill is cut from the 16 hex digits, then the result is padded
                    // with F to at least six characters; "12345FFFFFFFFFFF" gives "12345F".
                    accessPacket.Card = parts.Groups["card"].Value.TrimEnd('F').PadRight(6, 'F');
                    accessPacket.DoorId = parts.Groups["doorId"].Value;
                    accessPacket.IsExit = parts.Groups["enter"].Value == "EXITED";
                    accessPacket.WasAccessGranted = parts.Groups["access"].Value != "ACCESS DENIED";
                    result = accessPacket;
                    return true;
                }
                
            }
            catch (Exception) { }

            // Reached when neither pattern matches, or when int.Parse or ParseExact throws in
            // either branch.
            result = null;
            return false;
        }
    }
}
