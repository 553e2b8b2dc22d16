/*
 * Acknowledgement for an event frame, either parsed through the base class or built directly from
 * a sequence number and a destination.
 */
namespace Zenbebex.SPC.run.Protocol.EventReporting
{
    internal class EventResponse : EdpResponse
    {
        /// <summary> <inheritdoc /> </summary>
        public EventResponse()
        {
        }

        /// <summary> <inheritdoc /> </summary>
        public EventResponse(uint sequence, uint source)
        {
            SequenceNumber = sequence;
            DestinationId = source;

            CommandMajor = FunctionCode.Event;
            CommandMinor = 1;
        }
    }
}
