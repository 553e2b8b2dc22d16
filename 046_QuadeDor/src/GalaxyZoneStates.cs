/*
 * String constants for zone states. Each value equals its name, and OMIT has the same text as
 * GalaxyReacts.OMIT.
 */
using System;

namespace QuadeDor {
    static class GalaxyZoneStates {
        internal const String ALARM = "ALARM";
        internal const String CLOSE = "CLOSE";
        internal const String CLOSE_SET = "CLOSE_SET";
        internal const String FAULT = "FAULT";
        internal const String MASKED = "MASKED";
        internal const String OMIT = "OMIT";
        internal const String OPEN = "OPEN";
        internal const String RESISTANCE = "RESISTANCE";
        internal const String TAMPER_OCSC = "TAMPER_OCSC";
    }
}
