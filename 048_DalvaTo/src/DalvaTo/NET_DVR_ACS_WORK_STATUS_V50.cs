/*
 * Mirrors the device's access-control work status structure byte for byte, so it can be marshalled
 * from SDK memory, and compares two snapshots of it. The field order and every SizeConst set the
 * native layout. Compare checks each field against another snapshot and sorts any differences into
 * the six groups of CompareStatus. The reserved tail byRes2 and dwSize take no part in the
 * comparison.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_ACS_WORK_STATUS_V50
    {
        /// <summary>
        /// This is the dwSize field that GetSizedStruct looks for when it fills in the marshalled
        /// size.
        /// </summary>
        public UInt32 dwSize;
        /// <summary>
        /// Each door array has a fixed 256 slots, so marshalling always reads the full block
        /// whatever the device reports.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_DOOR_NUM_256)] //256
        internal DoorLockStatus[] byDoorLockStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_DOOR_NUM_256)] //256
        internal DoorStatus[] byDoorStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_DOOR_NUM_256)] //256
        internal DoorLockStatus[] byMagneticStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_CASE_SENSOR_NUM)] //8
        internal ByteToBoolEnum[] byCaseStatus;
        
        internal Int16 wBatteryVoltage;

        internal ByteToBoolEnum byBatteryLowVoltage;
        internal PowerSupplyStatus byPowerSupplyStatus;
        
        internal ByteToOpenCloseEnum byMultiDoorInterlockStatus;
        internal ByteToOpenCloseEnum byAntiSneakStatus;
        internal ByteToOpenCloseEnum byHostAntiDismantleStatus;
        
        internal ByteToOnlineEnum byIndicatorLightStatus;
        
        /// <summary>
        /// Each reader array has 512 slots, matching MAX_CARD_READER_NUM_512.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_CARD_READER_NUM_512)] //512
        internal ByteToOnlineEnum[] byCardReaderOnlineStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_CARD_READER_NUM_512)] //512
        internal ByteToOpenCloseEnum[] byCardReaderAntiDismantleStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_CARD_READER_NUM_512)] //512
        internal VerifyMethods[] byCardReaderVerifyMode;
        
        /// <summary>
        /// The alarm input and output arrays use the alarm host limits of 512 each.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_ALARMHOST_ALARMIN_NUM)] //512
        internal ByteToArmDisarm[] bySetupAlarmStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_ALARMHOST_ALARMIN_NUM)] //512
        internal ByteToAlarmEnum[] byAlarmInStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SDKConsts.MAX_ALARMHOST_ALARMOUT_NUM)] //512
        internal ByteToAlarmEnum[] byAlarmOutStatus;

        internal UInt32 dwCardNum;
        internal FireAlarmStatus byFireAlarmStatus;
        internal BatteryChargeStatus byBatteryChargeStatus;

        /// <summary>
        /// Reserved bytes at the end of the structure; their count does not move any earlier field,
        /// but it does change the total size given to the SDK.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 122)] //122
        internal byte[] byRes2;


        /// <summary>
        /// The other snapshot is passed by reference and its fields are read in place. A group flag
        /// is set when any of its scalars differ, or when ArrayExtension.Compare reports one of its
        /// array pairs as not matching. For example, a change in dwCardNum alone sets only the
        /// first flag.
        /// </summary>
        internal CompareStatus Compare(ref NET_DVR_ACS_WORK_STATUS_V50 status)
        {
            // The arguments come in this order: the misc scalars, the case sensors, the three door
            // arrays, the three reader arrays, arming and alarm inputs, and alarm outputs.
            return new CompareStatus(
                wBatteryVoltage != status.wBatteryVoltage ||
                byBatteryLowVoltage != status.byBatteryLowVoltage ||
                byPowerSupplyStatus != status.byPowerSupplyStatus ||
                byMultiDoorInterlockStatus != status.byMultiDoorInterlockStatus ||
                byAntiSneakStatus != status.byAntiSneakStatus ||
                byHostAntiDismantleStatus != status.byHostAntiDismantleStatus ||
                byIndicatorLightStatus != status.byIndicatorLightStatus ||
                dwCardNum != status.dwCardNum ||
                byFireAlarmStatus != status.byFireAlarmStatus ||
                byBatteryChargeStatus != status.byBatteryChargeStatus,

                !ArrayExtension.Compare<ByteToBoolEnum>(byCaseStatus, status.byCaseStatus),

                !ArrayExtension.Compare<DoorLockStatus>(byDoorLockStatus, status.byDoorLockStatus) ||
                !ArrayExtension.Compare<DoorStatus>(byDoorStatus, status.byDoorStatus) ||
                !ArrayExtension.Compare<DoorLockStatus>(byMagneticStatus, status.byMagneticStatus),
                
                !ArrayExtension.Compare<ByteToOnlineEnum>(byCardReaderOnlineStatus, status.byCardReaderOnlineStatus) ||
                !ArrayExtension.Compare<ByteToOpenCloseEnum>(byCardReaderAntiDismantleStatus, status.byCardReaderAntiDismantleStatus) ||
                !ArrayExtension.Compare<VerifyMethods>(byCardReaderVerifyMode, status.byCardReaderVerifyMode),
                
                !ArrayExtension.Compare<ByteToArmDisarm>(bySetupAlarmStatus, status.bySetupAlarmStatus) ||
                !ArrayExtension.Compare<ByteToAlarmEnum>(byAlarmInStatus, status.byAlarmInStatus),
                !ArrayExtension.Compare<ByteToAlarmEnum>(byAlarmOutStatus, status.byAlarmOutStatus));
        }
    }

}
