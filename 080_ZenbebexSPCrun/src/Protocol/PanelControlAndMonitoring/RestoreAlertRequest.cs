/*
 * Panel command with a one-byte payload whose Description is the reset-alerts resource text; its
 * reply is a plain CommandResponseEx through CommandRequest.
 */
using System.Collections.Generic;
using Property = Zenbebex.SPC.run.Properties.Resources;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class RestoreAlertRequest : CommandRequest
    {
        internal override string Description
        {
            get
            {
                return Property.PanelCommand_ResetAlerts_Description;
            }
        }

        public RestoreAlertRequest(uint destination) : base(destination)
        {
            Data = new List<byte>()
            {
                (byte)CommandCode.DoorUnlock
            };
        }
    }
}
