using System;

namespace DRAREREX.QuadeDor.Protocol.Consts
{

    /// <summary>
    /// Members from Custom3StageA on reuse the values of the first set, so they only make sense for
    /// a second flag word; Enum.ToString and HasFlag cannot tell the two sets apart.
    /// </summary>
    [Flags]
    internal enum SystemFlags : int
    {
        ATSPathFault = 0x00000001,
        MainsPowerOff = 0x00000002,
        AuxiliaryFuseBlown = 0x00000004,
        BellTamper = 0x00000008,
        AuxiliaryTamper = 0x00000010,
        PanelLidTamper = 0x00000020,
        EngineerWorking = 0x00000040,
        ConfirmDevices = 0x00000080,
        ServiceRequired = 0x00000100,
        BellFuseBlown = 0x00000200,
        BatteryFault = 0x00000400,
        BatteryTestOn = 0x00000800,
        CourtesyLight = 0x00001000,
        SystemOpen = 0x00002000,
        FullyArmed = 0x00004000,
        ComsFailed = 0x00008000,
        ComsOK = 0x00010000,
        ComsActive = 0x00020000,
        UDLLockout = 0x00040000,
        UDLCallActive = 0x00080000,
        UDLEnabled = 0x00100000,
        ConfirmedAlarm = 0x00200000,
        Custom1StageA = 0x00400000,
        Custom1StageB = 0x00800000,
        Custom1StageAB = 0x01000000,
        Custom2StageA = 0x02000000,
        Custom2StageB = 0x04000000,
        Custom2StageAB = 0x08000000,
        RadioPadFailed = 0x10000000,
        RadioPadSuccessful = 0x20000000,
        NoRadioPadSignal = 0x40000000,
        RadioPadLost = unchecked((int)0x80000000),
        Custom3StageA = 0x00000001, //, Elite 88/168/640 only
        Custom3StageB = 0x00000002, //, Elite 88/168/640 only
        Custom3StageAB = 0x00000004, //, Elite 88/168/640 only
        Custom4StageA = 0x00000008, //, Elite 88/168/640 only
        Custom4StageB = 0x00000010, //, Elite 88/168/640 only
        Custom4StageAB = 0x00000020, //, Elite 88/168/640 only
        Com1Fault = 0x00000040, //, Elite 88/168/640 only
        Com2Fault = 0x00000080, //, Elite 88/168/640 only
        Com3Fault = 0x00000100, //, Elite 88/168/640 only
        Com1NoSignal = 0x00000200, //, Elite 88/168/640 only
        Com2NoSignal = 0x00000400, //, Elite 88/168/640 only
        Com3NoSignal = 0x00000800, //, Elite 88/168/640 only
        ComsFault = 0x00001000, //, Elite 88/168/640 only
        RadioJamming = 0x00002000, //, Elite 88/168/640 only
        RadioRXTamper = 0x00004000, //, Elite 88/168/640 only
        DetectorTest = 0x00008000, //, Elite 88/168/640 only
        ATSRemoteTest = 0x00010000, //, Elite 88/168/640 only
        NoATSAvailable = 0x00020000, //, Elite 88/168/640 only
        CIEFault = 0x00040000, //, Elite 88/168/640 only
        PSUFuseBlown = 0x00080000, //, Elite 88/168/640 only
        PSUBatteryFault = 0x00100000, //, Elite 88/168/640 only
        WDTestActive = 0x00200000, //, Elite 88/168/640 only
        PSUMainsFault = 0x00400000, //, Elite 88/168/640 only
        Com1PowerOn = 0x00800000, //, Elite 88/168/640 only
        Com2PowerOn = 0x01000000, //, Elite 88/168/640 only
        Com3PowerOn = 0x02000000, //, Elite 88/168/640 only
        IPPathFault = 0x04000000, //, Elite 88/168/640 only
        LowFobBattery = 0x08000000, //, Elite 88/168/640 only
        PSFailure = 0x10000000, //, Elite 88/168/640 only
        ChargerFault = 0x20000000, //, Elite 88/168/640 only
        GSMTamper = 0x40000000, //, Elite 88/168/640 only
        AUXFault = unchecked((int)0x80000000), //, Elite 88/168/640 only
    }

}
