/*
 * Common base for controller objects: it takes the object's type and id from the message that
 * created it and keeps that message as its parameter source. Outgoing events are logged, then
 * forwarded through the given sender.
 */
using DRAREREX.Misc;
using SharpHandlers;

namespace Valnotra.ValnotraRun.Objects
{
    abstract class BaseObject
    {
        private IMessageSender _eventSender;

        internal BaseObject(Msg parameters, IMessageSender eventSender)
        {
            IntellectType = parameters.SourceType;
            IntellectId = parameters.SourceId;
            Parameters = parameters;
            _eventSender = eventSender;
        }

        internal string IntellectType { get; private set; }

        internal string IntellectId { get; private set; }

        internal Msg Parameters { get; set; }

        /// <summary>
        /// Parsed from the _location parameter on each read, so replacing Parameters changes it.
        /// </summary>
        internal uint Location { get { return (uint)Parameters.GetParamAsInt32("_location"); } }
        
        protected void sendEvent(Msg msg)
        {
            Program.Log.Info(msg.ToString());
            _eventSender.SendMsg(ref msg);
        }
    }
}
