/*
 * Kind of object an event comes from: the panel, a zone or an area.
 */
namespace Zenbebex.SPC.run.Protocol.EventReporting
{
    internal enum EventSourceType : int
    {
        Panel = 0x00,
        Zone = 0x01,
        Area = 0x02,
    }
}
