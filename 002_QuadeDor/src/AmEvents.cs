/*
 * Names string identifiers for events as internal constants. Every value repeats its own
 * identifier text exactly, so callers use the constant and the compiler catches a misspelled event
 * name that a raw string would let through.
 */
using QuadeDor;
using QuadeDor.GUI;

namespace QuadeDor
{
    static class AmEvents
    {
        internal const string CHECK_INITS = "CHECK_INITS";
        internal const string STARTUP_FINISHED = "STARTUP_FINISHED";
        internal const string BEGIN_READ_CARD = "BEGIN_READ_CARD";
        internal const string END_READ_CARD = "END_READ_CARD";
        internal const string GET_CAMS_OPTIONS = "GET_CAMS_OPTIONS";
        internal const string SEND_FILE = "SEND_FILE";
        internal const string REMOVE_FILE = "REMOVE_FILE";
        internal const string SETUP_DATA_PROVIDER = "SETUP_DATA_PROVIDER";
        internal const string PASS_PRINTED = "PASS_PRINTED";
        internal const string AREA_INFO = "AREA_INFO";
        internal const string TREE_REQUEST = "TREE_REQUEST";
        internal const string CREATE_PIN = "CREATE_PIN";
    }
}
