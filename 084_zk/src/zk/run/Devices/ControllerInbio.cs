/*
 * Sets up a controller model that reports user dates as YYYYMMDD and gives its doors the core type
 * "ZK_DOOR_INBIO". It ignores card-reading requests and returns true for ReadArchiveOnLinkOk. Its
 * door settings table has the same twelve entries as the C3 table.
 */
#define TRACE

using System.Collections.Generic;
using Proto;

namespace zk.run.Devices
{
    class ControllerInbio : Controller
    {
        internal ControllerInbio(DRAREREX.Misc.Msg prms) : base(prms)
        {
        }

        internal override UserDatesType UserDatesType { get { return UserDatesType.YYYYMMDD; } }

        /// <summary>
        /// Returns true for every instance; no condition is checked.
        /// </summary>
        internal override bool ReadArchiveOnLinkOk
        {
            get { return true; }
        }

        /// <summary>
        /// Empty, so card-reading requests on this model have no effect.
        /// </summary>
        internal override void CardReading(string facility, string code)
        {
        }

        internal override string DoorCoreType
        {
            get { return "ZK_DOOR_INBIO"; }
        }

        protected override IReadOnlyDictionary<string, string> doorParamsSync
        {
            get { return _doorParamsSync; }
        }

        /// <summary>
        /// This static table is shared by all ControllerInbio instances and includes both password
        /// settings.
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
