/*
 * Sets up a controller model that reports user dates as YYYYMMDD and gives its doors the core type
 * "ZK_DOOR". It ignores card-reading requests. It supplies a fixed table that links door setting
 * names to configuration format strings from CfgParameters.Door.
 */
#define TRACE

using System.Collections.Generic;
using Proto;

namespace zk.run.Devices
{
    class ControllerC3 : Controller
    {
        internal ControllerC3(DRAREREX.Misc.Msg prms) : base(prms)
        {
            
        }

        internal override UserDatesType UserDatesType { get { return UserDatesType.YYYYMMDD; } }

        /// <summary>
        /// Empty, so card-reading requests on this model have no effect.
        /// </summary>
        internal override void CardReading(string facility, string code)
        {
        }

        internal override string DoorCoreType { get { return "ZK_DOOR"; } }

        protected override IReadOnlyDictionary<string, string> doorParamsSync
        {
            get { return _doorParamsSync; }
        }

        /// <summary>
        /// One static table shared by every ControllerC3. It has twelve entries, including
        /// force_password and supper_password, which the C5 table leaves out.
        /// </summary>
        private static IReadOnlyDictionary<string, string> _doorParamsSync = new Dictionary<string, string>()
        {
            { "close_and_lock", CfgParameters.Door.CloseAndLockfmt },
            { "detector_time", CfgParameters.Door.DetectorTimeFmt },
            { "driver_time", CfgParameters.Door.DriverTimeFmt },
            { "first_card_open_door", CfgParameters.Door.FirstCardOpenDoorFmt },
            { "force_password", CfgParameters.Door.ForcePasswordFmt },
            { "inter_time", CfgParameters.Door.InterTimeFmt },
            { "keep_open_time_zone", CfgParameters.Door.KeepOpenTimezoneFmt },
            { "multi_card_open_door", CfgParameters.Door.MultiCardOpenDoorFmt },
            { "supper_password", CfgParameters.Door.SupperPasswordFmt },
            { "valid_time_zone", CfgParameters.Door.ValidTZFmt },
            { "verify_type", CfgParameters.Door.VerifyTypeFmt },
            { "sensor_type", CfgParameters.Door.SensorTypeFmt },
        };
    }
}
