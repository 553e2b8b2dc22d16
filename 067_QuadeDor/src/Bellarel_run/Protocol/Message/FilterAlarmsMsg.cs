/*
 * Declares FilterAlarmsMsg as a class holding no state or behaviour.
 */
namespace QuadeDor.Bellarel_run.Protocol.Message
{
    class FilterAlarmsMsg
    {
    }
}
