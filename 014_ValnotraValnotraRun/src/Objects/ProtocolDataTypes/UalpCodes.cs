namespace Valnotra.ValnotraRun.Objects.ProtocolDataTypes
{
    // The numbers of the controller protocol carried in 077's UALP APDUs. GET_PKD_STATE (31),
    // QUERY_REGISTRATION (50) and READ_SYSTEM_PROPERTIES (173) are named by U700; the idle call
    // (3) is 077's; the other numbers, like the field ids below, are this project's own.

    /// <summary>Transaction type of an APDU (its trt): 077's call, ret, throw and notify.</summary>
    internal enum UalpApduType : uint
    {
        UA_REQUEST = UalpApdu.TRT_CALL,
        UA_ANSWER = UalpApdu.TRT_RET,
        UA_NEGATIVE_ANSWER = UalpApdu.TRT_THROW,
        UA_EVENT = UalpApdu.TRT_NOTIFY
    }

    /// <summary>Procedure number of an APDU (its pno).</summary>
    internal enum UalpApduCode : uint
    {
        RQ_IDLE = 3,
        RQ_SET_DATE_TIME = 10,
        RQ_WRITE_CONFIG_ELEMENTS = 20,
        RQ_WRITE_AC_ZONE = 21,
        RQ_SET_PKD_STATE = 30,
        RQ_GET_PKD_STATE = 31,
        RQ_QUERY_REGISTRATION = 50,
        RQ_WRITE_EMPLOYEE_INFORMATIONS = 60,
        RQ_WRITE_IDENTIFIER_RULES = 61,
        RQ_DELETE_IDENTIFIER_RULES = 62,
        RQ_WRITE_SHARED_RULES = 63,
        RQ_DELETE_SHARED_RULES = 64,
        RQ_WRITE_HOLIDAY = 65,
        RQ_DELETE_ALL = 66,
        // controller -> server: may this person pass (global anti-passback, operator mode)
        RQ_APB_ASK_PERMISSION_FROM_SRV = 80,
        // controller -> server, notify: what became of a pass the server allowed
        RQ_APB_ASK_PERMISSION = 81,
        // controller -> server, notify: availability of its modules
        EVT_IOMSTATE = 90,
        RQ_READ_SYSTEM_PROPERTIES = 173
    }

    /// <summary>Field ids of the records in events, requests and answers.</summary>
    internal static class fids
    {
        internal const uint REG_CODE = 1;
        internal const uint TIMESTAMP = 2;
        internal const uint MDEV_LOCATION = 3;
        internal const uint RDR_LOCATION = 4;
        internal const uint READER_SIDE = 5;
        internal const uint PKD_LOCATION = 6;
        internal const uint ACP_STATE = 7;
        internal const uint ACCESS_REASON = 8;
        internal const uint EMPLOYEE_NUMBER = 9;
        internal const uint RCP_MODE = 10;
        internal const uint IDENTIFIER = 11;
        internal const uint ENTERED_ZONE_ID = 12;
        internal const uint EXITED_ZONE_ID = 13;
        internal const uint PREV_ZONE_ID = 14;
        internal const uint ENTRANCE_ZONE_ID = 15;
        internal const uint EXIT_ZONE_ID = 16;
        internal const uint RECORD_INDEX = 17;
        internal const uint ID_EXISTS = 18;
    }

    /// <summary>Resource classes read by READ_SYSTEM_PROPERTIES; class 0 lists the modules.</summary>
    internal enum Files : uint
    {
        ModuleName = 1,
        ModuleParameters = 2,
        AcpName = 3,
        AcpParameters = 4,
        PkdParameters = 5,
        IdRdrNumber = 6
    }

    /// <summary>Availability of a module in an EVT_IOMSTATE notification.</summary>
    internal enum IomState_t : uint
    {
        IOMS_UNKNOWN = 0,
        IOMS_AVAIL = 1,
        IOMS_UNAVAIL = 2
    }

    /// <summary>
    /// What a reader asks for in a shared-rule interval (the RCP mode of events); 16 (0x10) is the
    /// value of the "never" rule.
    /// </summary>
    internal enum Recognition : uint
    {
        IDENTIFIER = 0x01,
        IDENTIFIER_PIN = 0x02
    }
}
