/*
 * String constants for control actions, grouped as zone omit/unomit, group MAKE_ actions, outputs
 * on/off with timed variants, lock/unlock, writing persons, and link and config requests. Each
 * value equals its constant's name, except MAKE_PART_SET.
 */
using System;

namespace QuadeDor {
    static class GalaxyReacts {
        internal const String UNOMIT = "UNOMIT";
        internal const String OMIT = "OMIT";

        internal const String MAKE_UNSET = "MAKE_UNSET";
        internal const String MAKE_SET = "MAKE_SET";
        /// <summary>
        /// The value has no underscore between PART and SET ("MAKE_PARTSET"), so matching on the
        /// name's spelling will not find it.
        /// </summary>
        internal const String MAKE_PART_SET = "MAKE_PARTSET";
        internal const String MAKE_RESET = "MAKE_RESET";
        internal const String MAKE_ABORT = "MAKE_ABORT";
        internal const String MAKE_FORCE = "MAKE_FORCE";
        internal const String MAKE_CANCEL_ALARM = "MAKE_CANCEL_ALARM";

        internal const String ON = "ON";
        internal const String OFF = "OFF";
        internal const String ON_TIME = "ON_TIME";
        internal const String OFF_TIME = "OFF_TIME";

        internal const String LOCK = "LOCK";
        internal const String UNLOCK = "UNLOCK";

        internal const String WRITE_PERSONS = "WRITE_PERSONS";

        internal const String TEST_CONNECTION = "TEST_CONNECTION";
        internal const String SEND_TIME = "SEND_TIME";
        internal const String READ_CONFIG = "READ_CONFIG";
    }
}
