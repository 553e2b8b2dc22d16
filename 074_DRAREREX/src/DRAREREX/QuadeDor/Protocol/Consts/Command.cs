/*
 * Command codes sent as one byte; only LogOn has an explicit value, and each later member is one
 * higher, so the order of members fixes every code.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{

    internal enum Command : byte
    {
        /// <summary>
        /// Worked values: GetProtocolVersion 0x07, GetLogPointer 0x0F, GetRawLogEvent 0x10,
        /// GetPanelIdentification 0x16, GetRicochetZoneData 0x27.
        /// </summary>
        LogOn = 0x01,
        GetZoneState,
        GetZoneDetails,
        OmitZone,
        UnOmitZone,
        ArmAreas,
        GetProtocolVersion,
        DisarmAreas,
        ResetAreas,
        GetSystemFlags,
        GetAreaFlags,
        SendKeyPress,
        GetLCDDisplay,
        SetLCDDisplay,
        GetLogPointer,
        GetRawLogEvent,
        GetTextLogEvent,
        GetPCX10Outputs,
        SetPCX10Outputs,
        GetOutputState,
        SetOutputState,
        GetPanelIdentification,
        GetDateTime,
        SetDateTime,
        GetSystemPower,
        AddUser,
        GetUser,
        DeleteUser,
        ArmAsUser,
        DisarmAsUser,
        SetZoneText,
        GetZoneText,
        SetAreaText,
        GetAreaText,
        GetAreaDetails,
        GetZoneChanges,
        SetEventMessages,           //, Elite 88/168/640 only
        GetRicochetZoneDeviceTypeList,  //, Elite 168/640 only
        GetRicochetZoneData         //, Elite 168/640 only
    }

}
