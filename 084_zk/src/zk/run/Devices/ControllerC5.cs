/*
 * Sets up a controller model that uses the Default user date layout and gives its doors the core
 * type "ZK_DOOR_C5". Card-reading requests are ignored. Its door settings table is like the C3 one
 * but has no force_password or supper_password entries.
 */
#define TRACE

using System.Collections.Generic;
using Proto;

namespace zk.run.Devices
{
    class ControllerC5 : Controller
    {
        internal ControllerC5(DRAREREX.Misc.Msg prms)
            : base(prms)
        {
        }

        internal override UserDatesType UserDatesType
        {
            get
            {
                return UserDatesType.Default;
            }
        }

        /// <summary>
        /// Empty, so card-reading requests on this model have no effect.
        /// </summary>
        internal override void CardReading(string facility, string code)
        {
        }

        internal override string DoorCoreType
        {
            get
            {
                return "ZK_DOOR_C5";
            }
        }

        protected override IReadOnlyDictionary<string, string> doorParamsSync
        {
            get { return _doorParamsSync; }
        }

        /// <summary>
        /// This static table is shared by all ControllerC5 instances. It has ten entries, because
        /// the two password settings are absent.
        /// </summary>
        private static IReadOnlyDictionary<string, string> _doorParamsSync = new Dictionary<string, string>()
        {
            { "close_and_lock", CfgParameters.Door.CloseAndLockfmt },
            { "detector_time", CfgParameters.Door.DetectorTimeFmt },
            { "driver_time", CfgParameters.Door.DriverTimeFmt },
            { "first_card_open_door", CfgParameters.Door.FirstCardOpenDoorFmt },
            { "inter_time", CfgParameters.Door.InterTimeFmt },
            { "keep_open_time_zone", CfgParameters.Door.KeepOpenTimezoneFmt },
            { "multi_card_open_door", CfgParameters.Door.MultiCardOpenDoorFmt },
            { "valid_time_zone", CfgParameters.Door.ValidTZFmt },
            { "verify_type", CfgParameters.Door.VerifyTypeFmt },
            { "sensor_type", CfgParameters.Door.SensorTypeFmt },
        };
    }
}
