/*
 * Converts door configuration between a protocol message and a string-keyed dictionary. FromMsg
 * reads named parameters into the properties, and ToDictionary writes the same keys back. Enums
 * travel as plain ints in both directions. Timezone ids go through a matched pair of helpers: the
 * reader turns any missing or unusable value into 255, and the writer turns 255, or any id outside
 * 0–254, into an empty string.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;

namespace QuadeDor.Protocol
{
    public class DoorSettings
    {
        public int UnlockHold { get; set; }
        public int CloseTimeout { get; set; }
        public int AlwayOpenTZ { get; set; }
        public int AlwayClosedTZ { get; set; }
        public int RemoteTZ { get; set; }
        public bool RemoteTZEnabled { get; set; }
        public DoorOpenMethod OpenMethod { get; set; }
        public DoorAccessState AccessState { get; set; }
        public DoorFlags DoorFlags { get; set; }

        internal static DoorSettings FromMsg(Msg msg) => new DoorSettings
        {
            UnlockHold = msg.GetParamAsInt32("unlock_hold"),
            CloseTimeout = msg.GetParamAsInt32("close_timeout"),
            AlwayOpenTZ = getParamsAsTzId(msg, "open_timezone"),
            AlwayClosedTZ = getParamsAsTzId(msg, "closed_timezone"),
            RemoteTZ = getParamsAsTzId(msg, "remote_timezone"),
            RemoteTZEnabled = msg.GetParamAsBool("remote_timezone_enabled"),
            DoorFlags = (DoorFlags)msg.GetParamAsInt32("control_flags"),
            AccessState = (DoorAccessState)msg.GetParamAsInt32("access_state"),
            OpenMethod = (DoorOpenMethod)msg.GetParamAsInt32("open_method")
        };

        internal Dictionary<string, object> ToDictionary() =>
            new Dictionary<string, object>()
            {
                {"unlock_hold", UnlockHold},
                {"close_timeout", CloseTimeout },
                {"open_timezone", getParamsAsTzString(AlwayOpenTZ) },
                {"closed_timezone", getParamsAsTzString(AlwayClosedTZ) },
                {"remote_timezone", getParamsAsTzString(RemoteTZ) },
                {"remote_timezone_enabled", RemoteTZEnabled },
                {"control_flags", (int) DoorFlags},
                {"access_state", (int) AccessState},
                {"open_method", (int) OpenMethod }
            };

        /// <summary>
        /// Accepts only whole numbers from 0 to 254. Anything else falls back to 255, including
        /// blank, non-numeric, negative and too-large values. Examples: "12" gives 12, "300" gives
        /// 255, "-1" gives 255, "" gives 255.
        /// </summary>
        private static int getParamsAsTzId(Msg msg, string prm)
        {
            string strTz = msg.GetParam(prm);
            int intTz;
            if (!string.IsNullOrWhiteSpace(strTz) && Int32.TryParse(strTz, out intTz) && intTz >= 0 && intTz <= 254)
                return intTz;

            return 255;
        }

        /// <summary>
        /// Inverse of getParamsAsTzId. Ids from 0 to 254 become decimal text, and every other value
        /// becomes an empty string. So a zone read as 255 is written back as "".
        /// </summary>
        private static string getParamsAsTzString(int tzNum)
        {
            if (tzNum >= 0 && tzNum < 255)
                return tzNum.ToString();

            return string.Empty;
        }
    }
}
