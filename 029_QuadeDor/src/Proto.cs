/*
 * Holds the constants of the line protocol: command codes, answer codes starting at 0x40, and
 * sub-codes for parameters, tests and commands. A table ties each answer to the commands it may
 * reply to and to its frame length. It answers two questions: whether an answer fits the command
 * that was sent, and how long an answer frame is. A second table maps the device type byte
 * reported by hardware to a type string, a marker and a default display name.
 */
using System;
using System.Collections.Generic;
using Properties = QuadeDor.melronor_run.Properties;

namespace QuadeDor
{
    internal static class Proto
    {
        /// <summary>
        /// Rows are (answer, command, frame length), with one row per command an answer can reply
        /// to. ANS_STATE replies to both CF_CMD and CF_REQSTATE, and ANS_CMD to CF_CMD, CF_LED,
        /// CF_RELAY and CF_TEST. All rows of one answer carry the same length, which
        /// GetAnswerLength relies on.
        /// </summary>
        private static List<Tuple<Answers, Commands, int>> _ansCmdsLengths = new List<Tuple<Answers, Commands, int>>
        {
            Tuple.Create(Answers.ANS_CMD,         Commands.CF_CMD     , 8),
            Tuple.Create(Answers.ANS_STATE,       Commands.CF_CMD,     8),
            Tuple.Create(Answers.ANS_EXTCONTACT,  Commands.CF_EXTCONTACT, 8),
            Tuple.Create(Answers.ANS_INIT,        Commands.CF_INIT    , 8),
            Tuple.Create(Answers.ANS_PARREAD ,    Commands.CF_PARREAD , 8),
            Tuple.Create(Answers.ANS_PARSAVE ,    Commands.CF_PARSAVE , 8),
            Tuple.Create(Answers.ANS_REQAN,       Commands.CF_REQAN, 16),
            Tuple.Create(Answers.ANS_REQID ,      Commands.CF_REQID, 8),
            Tuple.Create(Answers.ANS_STATENORM,   Commands.CF_REQSTATE, 3),
            Tuple.Create(Answers.ANS_STATENOPROT, Commands.CF_REQSTATE, 3),
            Tuple.Create(Answers.ANS_STATE,       Commands.CF_REQSTATE, 8),
            Tuple.Create(Answers.ANS_CMD,         Commands.CF_LED, 8),
            Tuple.Create(Answers.ANS_CMD,         Commands.CF_RELAY, 8),
            Tuple.Create(Answers.ANS_CMD,         Commands.CF_TEST, 8),
        };

        internal enum Answers : byte
        {
            /// <summary>
            /// Values count up from 0x40, so ANS_CMD is 0x41 and ANS_STATENOPROT is 0x4A.
            /// ANS_UNKNOWN has no row in the table.
            /// </summary>
            ANS_INIT = 0x40,
            ANS_CMD,
            ANS_PARREAD,
            ANS_PARSAVE,
            ANS_STATENORM,
            ANS_STATE,
            ANS_REQID,
            ANS_UNKNOWN,
            ANS_EXTCONTACT,
            ANS_REQAN,
            ANS_STATENOPROT
        }

        internal static bool IsCommandsValidAnswer(Commands command, Answers answer)
        {
            // A pair with no row is logged as a warning and rejected; for example, ANS_PARREAD
            // after CF_PARSAVE returns false.
            if(!_ansCmdsLengths.Exists(x=> x.Item1 == answer && x.Item2 == command))
            {
                System.Diagnostics.Trace.TraceWarning("Bad length");
            }
            return _ansCmdsLengths.Exists(x => x.Item1 == answer && x.Item2 == command);
        }
        

        internal enum Commands : byte
        {
            /// <summary>
            /// Codes run from 0x00 to 0x0A in declaration order, so CF_PARREAD is 0x02 and
            /// CF_PARSAVE is 0x03.
            /// </summary>
            CF_INIT = 0x00,
            CF_CMD,
            CF_PARREAD,
            CF_PARSAVE,
            CF_REQSTATE,
            CF_REQID,
            CF_EXTCONTACT,
            CF_REQAN,
            CF_LED,
            CF_RELAY,
            CF_TEST,
        };

        /// <summary>
        /// Parameter numbers of CF_PARREAD / CF_PARSAVE (the first data byte), as the searcher reads
        /// them: 0 is a detector's sensitivity, 0x23 a double detector's settings.
        /// </summary>
        internal enum CfgParamIds : byte
        {
            PARAM_SENS = 0x00,
            PARAM_MIR = 0x23,
        }

        internal enum TestCodes : byte
        {
            TEST_DISPLAY_LED_BR = 0x01,
        }

        internal enum CmdCodes : byte
        {
            /// <summary>
            /// Sub-codes 0 to 6 in declaration order; CMD_DISARM is 1.
            /// </summary>
            CMD_ARM = 0,
            CMD_DISARM,
            CMD_REMOTE_CONTROL,
            CMD_WORK_MODE,
            CMD_LEARN_MODE,
            CMD_SET_POWER_AE,
            CMD_UNSET_POWER_AE,
        };

        static Proto()
        {
            // Fills the type table before any member of Proto is first used. Each entry is (type
            // string, marker, default name), and the default names come from resources.
            _typeToMarker = new Dictionary<byte, Tuple<string, string, string>>();
            _typeToMarker.Add(0, new Tuple<string, string, string>("MELRONOR_SENSOR", "f_relief", Properties.Resources.DevDefName0));
            _typeToMarker.Add(1, new Tuple<string, string, string>("MELRONOR_SENSOR", "f_fantom", Properties.Resources.DevDefName1));
            _typeToMarker.Add(2, new Tuple<string, string, string>("MELRONOR_SENSOR", "f_fantom", Properties.Resources.DevDefName2));
            _typeToMarker.Add(3, new Tuple<string, string, string>("MELRONOR_SENSOR", "f_ciklon", Properties.Resources.DevDefName3));
            _typeToMarker.Add(4, new Tuple<string, string, string>("MELRONOR_SENSOR", "f_luchmi", Properties.Resources.DevDefName4));
            _typeToMarker.Add(5, new Tuple<string, string, string>("MELRONOR_SENSOR", "f_adapter", Properties.Resources.DevDefName5));
            _typeToMarker.Add(6, new Tuple<string, string, string>("MELRONOR_FORT_K", "f_fortk", Properties.Resources.DevDefName6));
            _typeToMarker.Add(7, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName7));
            _typeToMarker.Add(8, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName8));
            _typeToMarker.Add(9, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName9));
            _typeToMarker.Add(10, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName10));
            _typeToMarker.Add(11, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName11));
            _typeToMarker.Add(12, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName12));
            _typeToMarker.Add(13, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName13));
            _typeToMarker.Add(14, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_mir", Properties.Resources.DevDefName14));
            _typeToMarker.Add(15, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_mir", Properties.Resources.DevDefName15));
            _typeToMarker.Add(16, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName16));
            _typeToMarker.Add(17, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName17));
            _typeToMarker.Add(18, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName18));
            _typeToMarker.Add(19, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName19));
            _typeToMarker.Add(20, new Tuple<string, string, string>("MELRONOR_LED", "f_led", Properties.Resources.DevDefName20));
            _typeToMarker.Add(21, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName21));
            _typeToMarker.Add(22, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName22));
            _typeToMarker.Add(23, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName23));
            _typeToMarker.Add(24, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName24));
            _typeToMarker.Add(25, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName25));
            _typeToMarker.Add(26, new Tuple<string, string, string>("MELRONOR_DOUBLE", "f_melronor", Properties.Resources.DevDefName26));
            _typeToMarker.Add(38, new Tuple<string, string, string>("MELRONOR_SINGLE", "f_zebra", Properties.Resources.DevDefName38));
            _typeToMarker.Add(41, new Tuple<string, string, string>("MELRONOR_MELRONOR_M", "f_melronor", Properties.Resources.DevDefName41));
            _typeToMarker.Add(42, new Tuple<string, string, string>("MELRONOR_MELRONOR_M", "f_melronor", Properties.Resources.DevDefName42));
            _typeToMarker.Add(43, new Tuple<string, string, string>("MELRONOR_MELRONOR_M", "f_melronor", Properties.Resources.DevDefName43));
            _typeToMarker.Add(44, new Tuple<string, string, string>("MELRONOR_MELRONOR_M", "f_melronor", Properties.Resources.DevDefName44));
            _typeToMarker.Add(45, new Tuple<string, string, string>("MELRONOR_MELRONOR_M", "f_melronor", Properties.Resources.DevDefName45));
            _typeToMarker.Add(46, new Tuple<string, string, string>("MELRONOR_SENSOR", "f_liana", Properties.Resources.DevDefName46));
        }

        /// <summary>
        /// Assigned only in the static constructor; it has no initializer of its own.
        /// </summary>
        private static Dictionary<byte, Tuple<string, string, string>> _typeToMarker;

        /// <summary>
        /// Types 27–37, 39, 40 and anything above 46 have no entry; for these the method returns
        /// false and the out tuple is null.
        /// </summary>
        internal static bool TryGetMarkerByType(byte type, out Tuple<string, string, string> devTypeMarkerDefName)
        {
            return _typeToMarker.TryGetValue(type, out devTypeMarkerDefName);
        }


        internal static byte GetAnswerLength(Answers answer)
        {
            // ANS_UNKNOWN is handled before the lookup because it has no table row; its frames are
            // 3 bytes long.
            if(answer == Answers.ANS_UNKNOWN)
            {
                return 3;
            }
            // Only the answer is matched, and the first row found wins. Because rows of one answer
            // share a length, row order doesn't matter, but a later row giving an existing answer
            // another length would never be used. For example, ANS_REQAN gives 16 and
            // ANS_STATENORM gives 3. A byte cast outside the named answers finds no row and yields
            // 0xFF.
            var item = _ansCmdsLengths.Find(a => a.Item1 == answer);
            return item != null ? (byte)item.Item3 : (byte)0xFF;
            
        }
    }
}
