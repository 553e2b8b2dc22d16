/*
 * Maps controller event code bytes to a tuple of channel, a nullable hasUser flag, an event name
 * and an extra text taken from Resources. The static constructor fills a single list once, before
 * first use. GetSyncParams then searches that list by code. Codes with no entry get a made-up
 * Controller tuple, so a lookup never returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.welvenia_run.Properties;

namespace QuadeDor
{
    static class EventsSync
    {

        // TZ - Проход по времени запрещен    6
        // TotalInput - Превышен проходной лимит  30

        private static List<Tuple<byte, Channel, bool?, string, string>> _sync =
            new List<Tuple<byte, Channel, bool?, string, string>>();

        /// <summary>
        /// Each entry is a tuple of code, channel, hasUser, name and extra text. The four-argument
        /// overload below stores string.Empty as the extra text.
        /// </summary>
        private static void add(byte ev, Channel ch, bool? hasUser, string name, string ex)
        {
            _sync.Add(new Tuple<byte,Channel,bool?,string,string>(ev, ch, hasUser, name, ex)
            );
        }

        private static void add(byte ev, Channel ch, bool? hasUser, string name)
        {
            _sync.Add(new Tuple<byte, Channel, bool?, string,string>(ev, ch, hasUser, name, string.Empty)
            );
        }

        /// <summary>
        /// For every entry on the In or Out channel, even codes are In and odd codes are Out. Codes
        /// 18–20, 28 and 29 belong to the Controller. Codes 21 and 44–51 have no entry. Several
        /// codes share a name such as ACCESS_DENIED or ACCESS_IN and differ only in their extra
        /// text. No code appears twice, so the order of the adds does not change any lookup.
        /// </summary>
        static EventsSync()
        {
            add(0, Channel.In, false, "OPEN_BUTTON");
            add(1, Channel.Out, false, "OPEN_BUTTON");
            add(2, Channel.In, false, "UNKNOWN_CARD");
            add(3, Channel.Out, false, "UNKNOWN_CARD");
            add(4, Channel.In, true, "ACCESS_ALLOWED");
            add(5, Channel.Out, true, "ACCESS_ALLOWED");
            add(6, Channel.In, true, "ACCESS_DENIED", Resources.EventExTimeZone);
            add(7, Channel.Out, true, "ACCESS_DENIED", Resources.EventExTimeZone);
            add(8, Channel.In, false, "OPEN_PC");
            add(9, Channel.Out, false, "OPEN_PC");
            add(10, Channel.In, null, "ACCESS_DENIED", Resources.EventExBlocking);
            add(11, Channel.Out, null, "ACCESS_DENIED", Resources.EventExBlocking);
            add(12, Channel.In, false, "DOOR_CRACK");
            add(13, Channel.Out, false, "DOOR_CRACK");
            add(14, Channel.In, null, "DOOR_HELD");
            add(15, Channel.Out, null, "DOOR_HELD");
            add(16, Channel.In, null, "ACCESS_IN");
            add(17, Channel.Out, null, "ACCESS_OUT1");
            add(18, Channel.Controller, false, "SENSOR1");
            add(19, Channel.Controller, false, "SENSOR2");
            add(20, Channel.Controller, false, "REBOOT");
            add(22, Channel.In, false, "BUTTON_HELD");
            add(23, Channel.Out, false, "BUTTON_HELD");
            add(24, Channel.In, true, "ACCESS_IN", Resources.EventExParking);
            add(25, Channel.Out, true, "ACCESS_OUT1", Resources.EventExParking);
            add(26, Channel.In, true, "ACCESS_DENIED", Resources.EventExApb);
            add(27, Channel.Out, true, "ACCESS_DENIED", Resources.EventExApb);
            add(28, Channel.Controller, false, "GATE_OPEN", Resources.EventExParking);
            add(29, Channel.Controller, false, "GATE_CLOSE", Resources.EventExParking);
            add(30, Channel.In, true, "ACCESS_DENIED", Resources.EventExParkingLimit);
            add(31, Channel.Out, true, "ACCESS_DENIED", Resources.EventExParkingLimit);
            add(32, Channel.In, true, "ACCESS_DENIED", Resources.EventExWrongPin);
            add(33, Channel.Out, true, "ACCESS_DENIED", Resources.EventExWrongPin);
            add(34, Channel.In, true, "ACCESS_IN", Resources.EventExApprove);
            add(35, Channel.Out, true, "ACCESS_OUT1", Resources.EventExApprove);
            add(36, Channel.In, true, "ACCESS_DENIED", Resources.EventExBadApprove);
            add(37, Channel.Out, true, "ACCESS_DENIED", Resources.EventExBadApprove);
            add(38, Channel.In, true, "ACCESS_DENIED", Resources.EventExApproveTimeout);
            add(39, Channel.Out, true, "ACCESS_DENIED", Resources.EventExApproveTimeout);
            add(40, Channel.In, null, "ACCESS_NOENTER");
            add(41, Channel.Out, null, "ACCESS_NOENTER");
            add(42, Channel.In, false, "DOOR_CLOSED");
            add(43, Channel.Out, false, "DOOR_CLOSED");
            add(52, Channel.In, false, "READER_HELD_D0");
            add(53, Channel.Out, false, "READER_HELD_D0");
            add(54, Channel.In, false, "READER_HELD_D10");
            add(55, Channel.Out, false, "READER_HELD_D10");
            add(56, Channel.In, true, "ACCESS_ALLOWED", Resources.EventExGuestCard);
            add(57, Channel.Out, true, "ACCESS_ALLOWED", Resources.EventExGuestCard);
        }

        /// <summary>
        /// Scans linearly and returns the first entry whose code matches. An unknown code gets a
        /// new tuple on each call, with the code shown as two hex digits. For example, code 21
        /// gives "UNKNOWN_MESSAGE: 15" with channel Controller and hasUser false.
        /// </summary>
        internal static Tuple<byte, Channel, bool?, string,string> GetSyncParams(byte code)
        {
            return _sync.FirstOrDefault(x => x.Item1 == code) ??
                   new Tuple<byte, Channel, bool?, string, string>(code,
                       Channel.Controller, false, string.Format("UNKNOWN_MESSAGE: {0:X2}", code), string.Empty);
        }


    }
}
