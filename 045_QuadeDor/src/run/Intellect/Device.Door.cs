/*
 * Door device that answers an OPEN message by sending the panel an open-door command built from
 * its ElredexId, for example "OPENDOOR 012.1!".
 */
using DRAREREX.Misc;
using QuadeDor.run.Protocol;
using QuadeDor.Tools;
using JaldeRen;

namespace QuadeDor.run.Intellect
{
    class Door : Device
    {
        internal Door(Msg prms) : base(prms) { }

        protected override void onMessage(Msg message)
        {
            if (message.Action == "OPEN")
            {
                Utils.Send(RootObject.HardwareConnector, Commands.GetOpenDoorCommand(ElredexId));
            }
        }
    }
}
