/*
 * Holds the timing values for the In and Out sides, a relay timeout, two byte flags and a pair of
 * ushort limits as plain settable properties, with no checks, each starting at zero.
 */
namespace QuadeDor {
    class ControllerConfig
    {
        internal byte TimeRelayIn { get; set; }
        internal byte TimeAccessIn { get; set; }
        internal byte TimeHeldIn { get; set; }
        internal byte TimeApproveIn { get; set; }

        internal byte TimeRelayOut { get; set; }
        internal byte TimeAccessOut { get; set; }
        internal byte TimeHeldOut { get; set; }
        internal byte TimeApproveOut { get; set; }

        internal byte RelayTimeout { get; set; }

        internal byte UseApb { get; set; }
        internal byte UseFreeLogic { get; set; }

        internal ushort LimitMin { get; set; }

        internal ushort LimitMax { get; set; }

    }
}
