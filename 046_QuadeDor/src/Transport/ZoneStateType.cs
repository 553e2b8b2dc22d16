/*
 * Seven zone condition kinds, numbered 0 (ALARM) to 6 (FAULT).
 */
namespace QuadeDor.Transport {
    internal enum ZoneStateType {
        ALARM,
        OMIT,
        OPEN,
        OCSC,
        LOW_HIGH,
        MASK,
        FAULT
    }
}
