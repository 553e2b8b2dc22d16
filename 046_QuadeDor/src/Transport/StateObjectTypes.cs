/*
 * Three state object kinds, numbered 0 to 2: Zones, Groups, Outptus.
 */
namespace QuadeDor.Transport {
    internal enum StateObjectTypes {
        Zones,
        Groups,
        Outptus
    }
}
