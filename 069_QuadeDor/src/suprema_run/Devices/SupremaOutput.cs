/*
 * Tree node that drives a door or a relay on a Suprema device. OPEN and CLOSE act on a door, and
 * RELAY_ON and RELAY_OFF act on a relay; which one is chosen from the node's Id and its place in
 * the tree. Each command is queued as a task on the Device found through
 * GetParent<SupremaSlave>(). When the task runs, sendResult turns its SDK result into an ON_ or
 * OFF_ SUCCESS or FAIL message. Ids or parents that the code does not map are dropped without any
 * reply.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using CSharpRunUtils;
using QuadeDor.suprema_run.Codes;
using QuadeDor.suprema_run.SDK.Base.Exceptions;
using QuadeDor.suprema_run.SDK.BioStar1.Exceptions;
using QuadeDor.suprema_run.Utils;

namespace QuadeDor.suprema_run.Devices
{
    class SupremaOutput: TreeBase
    {
        internal int Id { get; private set; }
        
        public SupremaOutput(DRAREREX.Misc.Msg message) : base(message)
        {
            Id = 0;
        }

        protected override void onInit(Msg message)
        {
            setParams(message);
        }

        protected override void onSetParams(Msg oldParams)
        {
            setParams(DrarerexParams);
        }
        
        private void setParams(Msg msg)
        {
            Id = msg.GetParamAsInt32("_id");
        }
        
        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                // Any action other than these four is ignored without a reply.
                case "OPEN":
                    {
                        controlDoor(true);
                        break;
                    }
                case "CLOSE":
                    {
                        controlDoor(false);
                        break;
                    }
                case "RELAY_ON":
                    {
                        controlRelay(true);
                        break;
                    }
                case "RELAY_OFF":
                    {
                        controlRelay(false);
                        break;
                    }
            }
        }        

        private void controlDoor(bool onoff)
        {
            var door = BSDoorId.Door0;
            // Only Id 0 and 1 map to a door; any other Id returns before a task is queued, so no
            // result message is sent.
            switch (Id)
            {
                case 0: door = BSDoorId.Door0; break;
                case 1: door = BSDoorId.Door1; break;
                default:
                    return;
            }
            // If the owning device has a reader child, the first one found selects the DoorControl
            // overload that takes its DeviceId, which SupremaReader derives from its parent's id.
            var reader = GetParent<SupremaDevice>().FindFirstChild<SupremaReader>(x => true, false);

            GetParent<SupremaSlave>().Device.AddTask(deviceCommand =>
            {
                // door, reader and onoff are captured now, but the SDK call happens only when the
                // queued task runs; the error is both reported and returned to the task queue.
                var err = reader != null ? deviceCommand.DoorControl(door, reader.DeviceId, onoff) : deviceCommand.DoorControl(door, onoff);
                sendResult(onoff, err);
                return err;
            });
        }

        private void controlRelay(bool onoff)
        {            
            var relayId = BSRelayId.Relay0;
            var deviceId = BSDeviceId.Host;

            switch (Id)
            {
                case 0: relayId = BSRelayId.Relay0; break;
                case 1: relayId = BSRelayId.Relay1; break;
                default:
                    return;
            }
            // The relay's device id depends on the direct parent's type; SupremaHost is tested
            // first, so it wins if a node matches more than one check.
            var parent = GetParent<TreeBase>();
            if (parent is SupremaHost)
            {
                deviceId = BSDeviceId.Host;
            }
            else if (parent is SupremaSlave)
            {
                deviceId = BSDeviceId.Slave;
            }
            else if (parent is SupremaSecureIO)
            {
                var secureIO = (parent as SupremaSecureIO);
                // Secure I/O units 0 to 3 map to SecureIO0 through SecureIO3; any other Id, like
                // any other parent type, returns without queuing a task.
                switch (secureIO.Id)
                {
                    case 0: deviceId = BSDeviceId.SecureIO0; break;
                    case 1: deviceId = BSDeviceId.SecureIO1; break;
                    case 2: deviceId = BSDeviceId.SecureIO2; break;
                    case 3: deviceId = BSDeviceId.SecureIO3; break;
                    default:
                        return;
                }
            }
            else
            {
                return;
            }

            GetParent<SupremaSlave>().Device.AddTask(deviceCommand =>
            {
                var err = deviceCommand.RelayControl(deviceId, relayId, onoff);
                sendResult(onoff, err);
                return err;
            });   
        }

        private void sendResult(bool onoff, BSError error)
        {
            // onoff picks the ON_ or OFF_ prefix; a failure carries the SDK error text, and a
            // success carries an empty payload.
            if (onoff)
            {
                if (error == BSError.Success)
                {
                    SendMessage("ON_SUCCESS", "");
                }
                else
                {
                    SendMessage("ON_FAIL", BSSDKErrorHelper.GetString(error));
                }
            }
            else
            {
                if (error == BSError.Success)
                {
                    SendMessage("OFF_SUCCESS", "");
                }
                else
                {
                    SendMessage("OFF_FAIL", BSSDKErrorHelper.GetString(error));
                }
            }
        }              
    }
}
