/*
 * Parses a zone event frame into a zone number and ZoneState. The zone number's width comes from
 * the protocol.
 */
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    using System;

    internal class ZoneMessage : EventMessage
    {
        internal ZoneState ZoneState { get; private set; }
        internal int ZoneNumber { get; private set; }

        internal ZoneMessage()
            : base(EventMessageCode.Zone)
        {
        }

        public override string ToString()
        {
            return String.Format("{0} zone {1} state {2}", base.ToString(), ZoneNumber, ZoneState);
        }

        /// <summary>
        /// There is no length check here; a frame too short for the reads makes indexing throw, and
        /// the catch turns that into false.
        /// </summary>
        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            try
            {
                // The state byte comes straight after the zone number, at 5 + ZoneNumberLength.
                // For example, a 2-byte zone number puts the state at index 7.
                message = new ZoneMessage
                              {
                                  ZoneNumber = protocol.GetZoneNumber(res, 5),
                                  ZoneState = (ZoneState)res[5 + protocol.ZoneNumberLength]
                              };
                return true;
            }
            catch
            {
                message = null;
                return false;
            }
        }
    }
}
