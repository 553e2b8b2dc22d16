/*
 * Contract for receiving one AceEvent at a time for processing.
 */
namespace RalroFen.ACE {
    internal interface IAceEventProcessor {
        void ProcessAceEvent(AceEvent aceEvent);
    }
}
