/*
 * Groups event names as string constants, each equal to its own identifier, for use within the
 * assembly.
 */
namespace QuadeDor
{
    static class Events
    {
        internal const string SYSTEM_MESSAGE   = "SYSTEM_MESSAGE";
        internal const string CONNECT          = "CONNECT";
        internal const string DISCONNECT       = "DISCONNECT";
        internal const string ERROR_SEND_REACT = "ERROR_SEND_REACT";
        internal const string REACT_EXECUTED   = "REACT_EXECUTED";
        internal const string ALARM            = "ALARM";
        internal const string SECURE           = "SECURE";
        internal const string TAMPER           = "TAMPER";
        internal const string SUPERVISION      = "SUPERVISION";
        /// <summary>
        /// The side fault names come in an active and an INACTIV form for each of sides A and B,
        /// four names in all.
        /// </summary>
        internal const string SIDEAFAULT       = "SIDEAFAULT";
        internal const string SIDEBFAULT       = "SIDEBFAULT";
        internal const string SIDEAFAULTINACTIV = "SIDEAFAULTINACTIV";
        internal const string SIDEBFAULTINACTIV = "SIDEBFAULTINACTIV";
    }
}
