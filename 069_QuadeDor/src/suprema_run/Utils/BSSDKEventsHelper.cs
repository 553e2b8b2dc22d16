/*
 * Translates SDK event codes into readable text and structured door and input descriptions through
 * four static lookup tables. Verification and identification sub-events map to localized resource
 * strings, door and relay events map to a door index and an action, carrier input events map to an
 * input number from 0 to 3, and Secure I/O carrier events map to a module index, an input index
 * and an action. The tables are built once when the type is first used and are only read
 * afterwards, so callers need no setup or call order. Each public method is a thin TryGetValue
 * wrapper; only the sub-event lookup turns a miss into a value rather than a false result.
 */
using System;
using System.Collections.Generic;
using QuadeDor.suprema_run.SDK.BioStar1.API;

namespace QuadeDor.suprema_run.Utils
{
	internal static class BSSDKEventsHelper
	{
		//https://kb.supremainc.com/bssdk/doku.php?id=en:bseventcode - Global event.
		private static readonly Dictionary<BESubEvent, string> _subEvents = new Dictionary<BESubEvent, string>
        {
			{ BESubEvent.VERIFY_FINGER,				Properties.Resources.VERIFY_FINGER },
            { BESubEvent.VERIFY_PIN,				Properties.Resources.VERIFY_PIN },
            { BESubEvent.VERIFY_CARD_FINGER,		Properties.Resources.VERIFY_CARD_FINGER },
            { BESubEvent.VERIFY_CARD_PIN,			Properties.Resources.VERIFY_CARD_PIN },
            { BESubEvent.VERIFY_CARD,				Properties.Resources.VERIFY_CARD },
            { BESubEvent.VERIFY_CARD_FINGER_PIN,	Properties.Resources.VERIFY_CARD_FINGER_PIN },
            { BESubEvent.VERIFY_FINGER_PIN,			Properties.Resources.VERIFY_FINGER_PIN },
            { BESubEvent.VERIFY_FACE,				Properties.Resources.VERIFY_FACE },
            { BESubEvent.VERIFY_CARD_FACE,			Properties.Resources.VERIFY_CARD_FACE },
            { BESubEvent.VERIFY_CARD_FACE_PIN,		Properties.Resources.VERIFY_CARD_FACE_PIN },
            { BESubEvent.VERIFY_FACE_PIN,			Properties.Resources.VERIFY_FACE_PIN },
            { BESubEvent.IDENTIFY_FINGER,			Properties.Resources.IDENTIFY_FINGER },
            { BESubEvent.IDENTIFY_FINGER_PIN,		Properties.Resources.IDENTIFY_FINGER_PIN },
            { BESubEvent.IDENTIFY_FACE,				Properties.Resources.IDENTIFY_FACE },
            { BESubEvent.IDENTIFY_FACE_PIN,			Properties.Resources.IDENTIFY_FACE_PIN },
        };

		//https://kb.supremainc.com/bssdk/doku.php?id=en:3000_tc_events - OUTPUT EVENTS
        internal class OutputEvent
        {
            /// <summary>
            /// Door is 0 for the base event codes and 1 for the "_1" variants; for example,
            /// DOOR_CLOSED_1 yields Door 1 with Action "CLOSED".
            /// </summary>
            internal int Door { get; private set; }
            internal string Action { get; private set; }
            public OutputEvent(int door, string action)
            {
                Door = door;
                Action = action;
            }
        }
		/// <summary>
		/// Each of the five door and relay conditions appears twice, once per door. Any BEEvent not
		/// listed here makes GetOutputEvent return false.
		/// </summary>
		private static readonly Dictionary<BEEvent, OutputEvent> _outputEevents = new Dictionary<BEEvent, OutputEvent>
		{
			{ BEEvent.DOOR_OPENED,			new OutputEvent(0, "OPENED") },
			{ BEEvent.DOOR_OPENED_1,		new OutputEvent(1, "OPENED") },
			{ BEEvent.DOOR_CLOSED,			new OutputEvent(0, "CLOSED") },
			{ BEEvent.DOOR_CLOSED_1,		new OutputEvent(1, "CLOSED") },
			{ BEEvent.FORCED_OPEN,			new OutputEvent(0, "FORCED_OPEN") },
			{ BEEvent.FORCED_OPEN_1,		new OutputEvent(1, "FORCED_OPEN") },
			{ BEEvent.HELD_OPEN,			new OutputEvent(0, "HELD_OPEN") },
			{ BEEvent.HELD_OPEN_1,			new OutputEvent(1, "HELD_OPEN") },
			{ BEEvent.RELAY_ON,				new OutputEvent(0, "RELAY_ON") },
			{ BEEvent.RELAY_ON_1,			new OutputEvent(1, "RELAY_ON") },
		};

		//https://kb.supremainc.com/bssdk/doku.php?id=en:3000_tc_events - INPUT EVENT
		private static readonly Dictionary<BEEvent, int> _internalInputEvents = new Dictionary<BEEvent, int>
		{
			{ BEEvent.IN_0_CARRIER,	0 },
			{ BEEvent.IN_1_CARRIER,	1 },
			{ BEEvent.IN_2_CARRIER,	2 },
			{ BEEvent.IN_3_CARRIER,	3 }
		};
        /// <summary>
        /// Describes one carrier input on a Secure I/O module. Both indexes run from 0 to 3 in the
        /// table below, and every entry there uses Action "DETECT".
        /// </summary>
        internal class SecureIOInputEvent
        {
            internal int SecureIO { get; private set; }
            internal int Input { get; private set; }
            internal string Action { get; private set; }
            public SecureIOInputEvent(int secureIO, int input, string action)
            {
                SecureIO = secureIO;
                Input = input;
                Action = action;
            }
        }
        //https://kb.supremainc.com/bssdk/doku.php?id=en:secure_io_events - INPUT EVENT
		private static readonly Dictionary<BEEvent, SecureIOInputEvent> _secureIoInputEvents =
            new Dictionary<BEEvent, SecureIOInputEvent>
            {
                { BEEvent.SECURE_IO_0_INPUT_0_CARRIER, new SecureIOInputEvent(0, 0, "DETECT") },
                { BEEvent.SECURE_IO_0_INPUT_1_CARRIER, new SecureIOInputEvent(0, 1, "DETECT") },
                { BEEvent.SECURE_IO_0_INPUT_2_CARRIER, new SecureIOInputEvent(0, 2, "DETECT") },
                { BEEvent.SECURE_IO_0_INPUT_3_CARRIER, new SecureIOInputEvent(0, 3, "DETECT") },
                { BEEvent.SECURE_IO_1_INPUT_0_CARRIER, new SecureIOInputEvent(1, 0, "DETECT") },
                { BEEvent.SECURE_IO_1_INPUT_1_CARRIER, new SecureIOInputEvent(1, 1, "DETECT") },
                { BEEvent.SECURE_IO_1_INPUT_2_CARRIER, new SecureIOInputEvent(1, 2, "DETECT") },
                { BEEvent.SECURE_IO_1_INPUT_3_CARRIER, new SecureIOInputEvent(1, 3, "DETECT") },
                { BEEvent.SECURE_IO_2_INPUT_0_CARRIER, new SecureIOInputEvent(2, 0, "DETECT") },
                { BEEvent.SECURE_IO_2_INPUT_1_CARRIER, new SecureIOInputEvent(2, 1, "DETECT") },
                { BEEvent.SECURE_IO_2_INPUT_2_CARRIER, new SecureIOInputEvent(2, 2, "DETECT") },
                { BEEvent.SECURE_IO_2_INPUT_3_CARRIER, new SecureIOInputEvent(2, 3, "DETECT") },
                { BEEvent.SECURE_IO_3_INPUT_0_CARRIER, new SecureIOInputEvent(3, 0, "DETECT") },
                { BEEvent.SECURE_IO_3_INPUT_1_CARRIER, new SecureIOInputEvent(3, 1, "DETECT") },
                { BEEvent.SECURE_IO_3_INPUT_2_CARRIER, new SecureIOInputEvent(3, 2, "DETECT") },
                { BEEvent.SECURE_IO_3_INPUT_3_CARRIER, new SecureIOInputEvent(3, 3, "DETECT") },
            };

        /// <summary>
        /// Looks up the localized text for a sub-event. An unmapped sub-event returns string.Empty
        /// instead of null, so callers can append the result directly. However, they cannot tell a
        /// missing mapping from an empty resource string.
        /// </summary>
        public static string GetSubEventString(BESubEvent subEvent)
        {
            string result;
            if (!_subEvents.TryGetValue(subEvent, out result))
                return string.Empty;

            return result;
        }

        /// <summary>
        /// Returns false for events outside the door and relay table, and result is then null, so
        /// the Boolean must be checked before result is read.
        /// </summary>
        public static bool GetOutputEvent(BEEvent eventType, out OutputEvent result)
        {
            return _outputEevents.TryGetValue(eventType, out result);
        }

        /// <summary>
        /// On a miss, result is set to 0, which is also the valid index for IN_0_CARRIER. Only the
        /// returned Boolean tells the two cases apart.
        /// </summary>
        public static bool GetInternalInputEvent(BEEvent eventType, out int result)
        {
            return _internalInputEvents.TryGetValue(eventType, out result);
        }

        /// <summary>
        /// For example, SECURE_IO_2_INPUT_1_CARRIER yields SecureIO 2, Input 1 and "DETECT". Any
        /// other event returns false with result set to null.
        /// </summary>
        public static bool GetSecureIOInputEvent(BEEvent eventType, out SecureIOInputEvent result)
        {
            return _secureIoInputEvents.TryGetValue(eventType, out result);
        }
	}
}
