using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using Newtonsoft.Json;
using QuadeDor.Protocol;

namespace QuadeDor
{
    /// <summary>
    /// MELNONEX_DOOR: one channel of a controller (param "number"); its reacts go to the controller's runtime,
    /// its events and states come from the runtime's callbacks.
    /// </summary>
    internal class Door : CommonTreeBase
    {
        internal Door(Msg prms)
            : base(prms)
        {
        }

        internal int DoorNumber => DrarerexParams.GetParamAsInt32(MelnonexParams.NUMBER);

        private Controller Controller => GetParent<Controller>();

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            Controller?.Runtime?.RegisterDoor(this);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            Controller?.Runtime?.RegisterDoor(this);
        }

        protected override void onDelete()
        {
            Controller?.Runtime?.UnregisterDoor(this);
            base.onDelete();
        }

        protected override async Task onMessageAsync(Msg message)
        {
            var runtime = Controller.Runtime;
            switch (message.Action)
            {
                case MelnonexReacts.OPEN:
                    await runtime.OpenDoorAsync(DoorNumber);
                    break;
                case MelnonexReacts.CLOSE:
                    await runtime.CloseDoorAsync(DoorNumber);
                    break;
                case MelnonexReacts.OPEN_ALWAYS:
                    await runtime.OpenDoorPermanentlyAsync(DoorNumber);
                    break;
                case MelnonexReacts.CLOSE_ALWAYS:
                    await runtime.CloseDoorPermanentlyAsync(DoorNumber);
                    break;
                case MelnonexReacts.GRANT_ACCESS:
                    await runtime.DoorGrantAccessAsync(DoorNumber, message.GetParam(MelnonexReacts.PRM_USER_ID));
                    break;
                case MelnonexReacts.DENY_ACCESS:
                    await runtime.DoorDenyAccessAsync(DoorNumber, message.GetParam(MelnonexReacts.PRM_USER_ID));
                    break;
                case MelnonexReacts.CLEAR_ALARM:
                    ClearAlarmState();
                    break;
                case MelnonexReacts.GET_SETTINGS:
                    UpdateObject((await runtime.GetDoorSettings(DoorNumber)).ToDictionary());
                    break;
                case MelnonexReacts.SET_SETTINGS:
                    await runtime.SetDoorSettings(DoorNumber, DoorSettings.FromMsg(DrarerexParams));
                    break;
                case MelnonexReacts.SCAN_FINGERPRINT:
                    try
                    {
                        var fp = await runtime.ScanFingerprint(DoorNumber, message.GetParam("reader_id"));
                        SendMessage(MelnonexEvents.SCAN_FINGERPRINT_SUCCESS, new Dictionary<string, object>
                        {
                            { MelnonexReacts.PRM_USER_ID, message.GetParam(MelnonexReacts.PRM_USER_ID) },
                            { MelnonexParams.FINGER_NUMBER, message.GetParam(MelnonexParams.FINGER_NUMBER) },
                            { MelnonexParams.FINGER_DATA, JsonConvert.SerializeObject(fp) }
                        });
                    }
                    catch (Exception e)
                    {
                        SendMessage(MelnonexEvents.SCAN_FINGERPRINT_ERROR, e.Message);
                        throw;
                    }
                    break;
            }
        }
    }
}
