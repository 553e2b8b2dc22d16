// The wrapper's enums, delegates and event-data structs that its files use and no file declares,
// written from their callers in this part and in 038: members as the code names them, values in
// that order (HolidayRecurrence None is 0: AMConverter adds 1 for the group id).
using System;
using System.Runtime.InteropServices;

namespace BS2Net
{
    public enum BS2NetError { Success, ErrorNullPointer }

    public enum DebugLevel : uint { }
    public enum DebugModule : uint { }

    public delegate void DeviceEventDelegate(uint deviceId);
    public delegate void LogReceivedDelegate(BS2NetEvent eventLog);
    public delegate void LogReceivedExDelegate(BS2NetEvent eventLog, uint temperature);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnDeviceEventDelegate(uint deviceId);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnLogReceivedDelegate(uint deviceId, IntPtr eventLog);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnLogReceivedExDelegate(uint deviceId, IntPtr eventLog, uint temperature);

    [Flags] public enum BS2NetDoorFlag { None }
    [Flags] public enum BS2NetDoorAlarmFlag { None }
    [Flags] public enum BS2NetEventMask { None }
    [Flags] public enum BS2NetStopFlag { None }
    [Flags] public enum BS2NetUserFlag { None, UserIsInactive }
    [Flags] public enum BS2Support { None, Qrcode, ExtendedFace }

    public enum BS2NetSwitchType { NormalOpen }
    public enum BS2NetDeviceType { Unknown }
    public enum BS2NetConnectionMode { ServerToDevice }
    public enum BS2NetRS485Mode { Standalone }
    public enum BS2NetPortValue { Unknown }
    public enum BS2NetEventMainCode { INVALID_EVENT_ID }
    public enum BS2NetEventSubCode { HIGH_TEMPERATURE }
    public enum BS2NetActionType { None }
    public enum BS2NetLiftActionType { ActivateFloors }
    public enum BS2NetApbZoneType { Hard }
    public enum BS2NetApbZoneReaderType { None }
    public enum BS2NetDualAuthType { NoDevice }
    public enum BS2NetDualAuthApprovalType { None }
    public enum BS2NetGlobalApbFailActionType { None }
    public enum BS2NetFaceDetectionLevel { None }
    public enum BS2NetOperatorLevel { None }
    public enum BS2NetHolidayRecurrence { None }
    public enum BS2NetFingerprintFlag { Normal, None, Duress }

    public enum BS2NetCardType
    {
        Unknown, CSN, ACCESS_ON_SECURE_CARD, ACCESS_ON_CSN_CARD, WIEGAND, ACCESS_ON_SECURE_CARD_DEFAULT,
        KR_XPASS_DESFIRE, KR_MOBILE, KR_GIRO_A_TYPE, KR_GIRO_RFID_A_TYPE, KR_GIRO_RFID_B_TYPE, KR_GIRO_RFID_DUAL,
        KR_GIRO_A_TYPE_2, KR_SUBWAY_DUALMODE_1, KR_SUBWAY_DUALMODE_2, KR_SUBWAY_RFID_A_TYPE, KR_SUBWAY_RFID_B_TYPE,
        KR_SUBWAY_TMONEY, KR_GIRO_A_SR, KR_SUBWAY_A_SR
    }

    public enum BS2NetUserSecurityLevel { Default, Lowest, Lower, Normal, Higher, Highest }
    public enum BS2NetUserCardAuthMode { Undefined, Default, CardOnly, CardAndFace, CardAndFingerprint, CardAndPin, CardAndFaceAndFingerprint, None }
    public enum BS2NetUserFingerAuthMode { Undefined, Default, FingerOnly, FingerAndPin, None }
    public enum BS2NetUserIdAuthMode { Undefined, Default, IdOnly, IdAndPin, IdAndFace, IdAndFingerprint, None }
    public enum BS2NetFaceAuthMode { Undefined, User, FaceOnly, FaceAndPin, FaceAndCard, FaceAndCardOrFace, CardAndFaceOrCardAndPin, None }
    public enum BS2NetFingerprintAuthMode { Undefined, User, FingerOnly, FingerAndPin, FingerAndCard, FingerAndCardOrFinger, CardAndFingerOrCardAndPin, None }

    public enum BS2NetCardAuthMode
    {
        Undefined, Default, CardOnly, CardAndFace, CardAndFingerprint, CardAndPin, CardAndFaceAndFingerprint,
        CardAndFaceAndPin, CardAndFingerprintAndPin, CardAndFaceOrFaceAndPin, CardAndFingerprintOrFingerprintAndPin,
        CardAndFaceOrFingerprint, CardAndFaceOrFingerprintAndPin, CardAndFaceOrPin, CardAndFaceOrFingerprintOrPin,
        CardAndFingerprintOrPin, CardAndFingerprintOrFace, None
    }

    public enum BS2NetIdAuthMode
    {
        Undefined, Default, IdOnly, IdAndPin, IdAndFace, IdAndFingerprint, IdAndFaceAndPin, IdAndFaceAndFingerprint,
        IdAndFingerprintAndPin, IdAndFaceOrFaceAndPin, IdAndFingerprintOrFingerprintAndPin, IdAndFaceOrFingerprint,
        IdAndFaceOrFingerprintAndPin, IdAndFaceOrPin, IdAndFaceOrFingerprintOrPin, IdAndFingerprintOrPin, None
    }

    // Overlays of an event's 32-byte payload (BS2NetEvent.Get*Data); no caller reads a field.
    [StructLayout(LayoutKind.Sequential)] public struct BS2NetIOEventData { }
    [StructLayout(LayoutKind.Sequential)] public struct BS2NetRelayActionData { }
    [StructLayout(LayoutKind.Sequential)] public struct BS2NetInterlockZoneAlarmData { }
    [StructLayout(LayoutKind.Sequential)] public struct BS2NetZoneIntrusionAlarmData { }
}
