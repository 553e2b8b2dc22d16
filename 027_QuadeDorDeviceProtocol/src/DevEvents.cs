/*
 * Turns decoded device packets into action keys and display text for access, breathalyser and
 * camera events. Each class overrides DevEventBase hooks. GetEventAction yields action keys.
 * GetEventInfo builds text from Direction, the base text and fixed byte offsets in
 * Packet.UserData. AccessEv also records a state flag through SetState. Readings are packed as
 * three decimal digits across two bytes and scaled by 1/100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Properties = QuadeDor.norrinix_run.Properties;

namespace QuadeDor.DeviceProtocol
{
    #region access
    class AccessEv : DevEventBase
    {
        /// <summary>
        /// Codes 0x00 and 0x02 yield a single action and stop. Codes 0x01, 0x05 and 0x80 yield
        /// their own action and then the direction action. Every other code yields only the
        /// direction action.
        /// </summary>
        internal override IEnumerable<string> GetEventAction()
        {
            switch (ExtCmnd)
            {
                case 0x00:
                    yield return "CRACK_DOOR";
                    yield break;
                case 0x01:
                    yield return "ACCESS_ADUNLOCK";
                    break;
                case 0x02:
                    yield return "OPEN_IN";
                    yield break;
                case 0x05:
                    yield return "ACCESS_OPENDOOR";
                    break;
                case 0x80:
                    yield return "ACCESS_CAR";
                    break;
                case 0x03:
                case 0x04:
                default:
                    break;
            }
            // Only Direction.Out maps to ACCESS_OUT1; In, Unknown and Undefined all produce
            // ACCESS_IN.
            yield return Direction == Direction.Out ? "ACCESS_OUT1" : "ACCESS_IN";
        }
        /// <summary>
        /// Adds CRACKED for a code 0x00 event only when the list lacks it, and returns true only
        /// when the list changed, so repeated events report no change.
        /// </summary>
        internal override bool SetState(ref List<string> states)
        {
            if (ExtCmnd == 0x00 && !states.Contains("CRACKED"))
            {
                states.Add("CRACKED");
                return true;
            }
            return false;
        }

        internal override string GetEventInfo()
        {
            var res = new StringBuilder();
            switch (Direction)
            {
                case Direction.Unknown:
                    res.Append(Properties.Resources.DirUnk);
                    break;
                case Direction.In:
                    res.Append(Properties.Resources.DirEntry);
                    break;
                case Direction.Out:
                    res.Append(Properties.Resources.DirExit);
                    break;
                case Direction.Undefined:
                    res.Append(Properties.Resources.DirUndef);
                    break;
            }
            // The base text is added only when no user is attached, so events tied to a user show
            // just the direction.
            if (User == null && !string.IsNullOrWhiteSpace(base.GetEventInfo()))
                res.AppendFormat(", {0}", base.GetEventInfo());

            // Bytes 38 and 39 form a big-endian value; 0 and 0xFFFF both mean no reading and add
            // nothing.
            ushort i = (ushort)((Packet.UserData[38] << 8) + Packet.UserData[39]);
            if (i != ushort.MaxValue && i!=0)
            {
                // The low nibble of byte 38 gives hundreds and byte 39's two nibbles give tens and
                // units, then the sum is divided by 100: bytes 0x01, 0x23 give 123, shown as 1.23.
                var res_im_p = (100 * (Packet.UserData[38] & 0x0F) + 10 * (Packet.UserData[39] >> 4) + (Packet.UserData[39] & 0x0F)) / 100.0f;
                res.AppendFormat(" {0}", Properties.Resources.DingoAnalysisComplete + res_im_p);
            }
            return res.ToString();
        }
    }

    class AccessGrantedEv : DevEventBase
    {
        internal override IEnumerable<string> GetEventAction()
        {
            // Code 2 maps to OPEN_IN; any other code maps to ALLOWED_ACCESS.
            yield return ExtCmnd == 2?"OPEN_IN":"ALLOWED_ACCESS";
        }

        internal override string GetEventInfo()
        {
            var res = new StringBuilder();
            switch (Direction)
            {
                case Direction.Unknown:
                    res.Append(Properties.Resources.DirUnk);
                    break;
                case Direction.In:
                    res.Append(Properties.Resources.DirEntry);
                    break;
                case Direction.Out:
                    res.Append(Properties.Resources.DirExit);
                    break;
                case Direction.Undefined:
                    res.Append(Properties.Resources.DirUndef);
                    break;
            }
            if (User == null)
            {
                var ev_inf = base.GetEventInfo();
                if (!string.IsNullOrWhiteSpace(ev_inf))
                    res.AppendFormat(", {0}", ev_inf);
            }
            return res.ToString();
        }
    }
    #endregion

    class AlcoEvent: DevEventBase
    {
        internal override IEnumerable<string> GetEventAction()
        {
            yield return "ALCO_DONE";
        }

        internal override string GetEventInfo()
        {
            // Decoded from bytes 25 and 26 in the same way as AccessEv's reading, but shown only
            // for the analysis-complete states.
            var res_im_p = (100 * (Packet.UserData[25] & 0x0F) + 10 * (Packet.UserData[26] >> 4) + (Packet.UserData[26] & 0x0F)) / 100.0f;
            // Only the high nibble of ExtCmnd selects the message, so 0x73 and 0x70 both land in
            // case 0x7; nibble 0 and nibbles from 0xA upward return an empty string.
            switch(ExtCmnd >> 4)
            {
                case 0x1:
                    return Properties.Resources.DingoInclusion;
                case 0x2:
                    return Properties.Resources.DingoShutDown;
                case 0x3:
                    return Properties.Resources.DingoAutoPowerOff;
                case 0x4:
                    return Properties.Resources.DingoReady;
                case 0x5:
                    return Properties.Resources.DingoLowExhalation;
                case 0x6:
                    return Properties.Resources.DingoAnalysisStarted;
                case 0x7:
                case 0x8:
                    return Properties.Resources.DingoAnalysisComplete + res_im_p.ToString();
                case 0x9:
                    return Properties.Resources.DingoStandbyMode;
                default:
                    break;
            }
            return string.Empty;
        }
    }
    class CamEvents : DevEventBase
    {
        internal override IEnumerable<string> GetEventAction()
        {
            yield return "ACCESS_CAR"; 
        }

        internal override string GetEventInfo()
        { 
            // Reads UTF-8 text from byte 26 up to the first zero byte, or to the end of the data
            // when there is none.
            var sdk_text = Encoding.UTF8.GetString(Packet.UserData.Skip(26).TakeWhile(s=>s!=0).ToArray());
            switch(Direction)
            {
                case Direction.Unknown:
                    return string.Format("{0}, {1}",Properties.Resources.DirUndef, sdk_text);
                case Direction.In:
                    return string.Format("{0}, {1}", Properties.Resources.DirEntry, sdk_text);
                case Direction.Out:
                    return string.Format("{0}, {1}", Properties.Resources.DirExit, sdk_text);
                case Direction.Undefined:
                    return string.Format("{0}, {1}", Properties.Resources.DirUnk, sdk_text);
                default:
                    // Reached only for Direction values outside the four named ones, which get the
                    // text with no prefix.
                    return sdk_text;
            }
        }
    }
}
