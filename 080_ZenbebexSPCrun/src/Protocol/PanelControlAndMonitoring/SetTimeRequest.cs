/*
 * Sends the panel a command that sets its clock from a DateTime.
 */
using System;
using System.Collections.Generic;
using Property = Zenbebex.SPC.run.Properties.Resources;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class SetTimeRequest : CommandRequest
    {

        public SetTimeRequest(uint destination, DateTime time) : base(destination)
        {
            Data = new List<byte>{
                (byte)CommandCode.SetTime
            };
            // Year is sent as an offset from 2000 in one byte, so only 2000 to 2255 fit and other
            // years wrap modulo 256 under the unchecked cast; the payload totals 7 bytes.
            Data.Add((byte)(time.Year - 2000));
            Data.Add((byte)(time.Month));
            Data.Add((byte)(time.Day));
            Data.Add((byte)(time.Hour));
            Data.Add((byte)(time.Minute));
            Data.Add((byte)(time.Second));
        }

        internal override string Description
        {
            get
            {
                return Property.PanelCommand_SetTime_Description;
            }
        }
    }
}
