namespace Proto
{
    /// <summary>Names of the controller's device parameters (GetDeviceParam / SetDeviceParam).</summary>
    internal static class CfgParameters
    {
        internal static class Controller
        {
            internal const string DateTime = "DateTime";
            internal const string LockCount = "LockCount";
            internal const string ReaderCount = "ReaderCount";
            internal const string AuxInCount = "AuxInCount";
            internal const string AuxOutCount = "AuxOutCount";
            internal const string FirmVer = "FirmVer";
            internal const string SerialNumber = "SerialNumber";
            internal const string MAC = "MAC";
            internal const string AntiPassback = "AntiPassback";
            internal const string InterLock = "InterLock";
            internal const string WatchDog = "WatchDog";
            internal const string BackupTime = "BackupTime";
            internal const string Door4ToDoor2 = "Door4ToDoor2";
        }

        /// <summary>Door parameters: formats taking the door number.</summary>
        internal static class Door
        {
            internal const string CloseAndLockfmt = "Door{0}CloseAndLock";
            internal const string DetectorTimeFmt = "Door{0}Detectortime";
            internal const string DriverTimeFmt = "Door{0}Drivertime";
            internal const string FirstCardOpenDoorFmt = "Door{0}FirstCardOpenDoor";
            internal const string ForcePasswordFmt = "Door{0}ForcePassWord";
            internal const string InterTimeFmt = "Door{0}Intertime";
            internal const string KeepOpenTimezoneFmt = "Door{0}KeepOpenTimeZone";
            internal const string MultiCardOpenDoorFmt = "Door{0}MultiCardOpenDoor";
            internal const string SupperPasswordFmt = "Door{0}SupperPassWord";
            internal const string ValidTZFmt = "Door{0}ValidTZ";
            internal const string VerifyTypeFmt = "Door{0}VerifyType";
            internal const string SensorTypeFmt = "Door{0}SensorType";
        }
    }
}
