using System;

namespace QuadeDor.G4T
{
    // The data types of ISMSXMLWebService, written from their callers: the members the driver
    // reads or sets, as public properties (the DataContractSerializer writes them by name).
    // Types the contract names that no job uses have no members.

    public enum enDeviceTypes
    {
        SYSTEM_DEVICE,
        NODE_DEVICE,
        READER_DEVICE,
        AUXILIARY_OUTPUT,
        MONITORPOINT_DEVICE,
        DOOR_DEVICE,
    }

    public enum enCommandType
    {
        MANUAL_COMMAND,
    }

    public enum enAlarmAction
    {
        Acknowledge,
        Clear,
        Ack,
    }

    public enum enAlarmSearchMethod
    {
        IncludeAll,
    }

    public enum enActivitySearchMethod
    {
        SearchfromDate,
        SearchfromAlarmID,
    }

    /// <summary>The card holder named by an alarm or activity.</summary>
    public class XML_Who
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class XML_Alarm
    {
        public int AlarmID { get; set; }
        public string What { get; set; }
        public string Where { get; set; }
        public DateTime When { get; set; }
        public XML_Who Who { get; set; }
        public string CardNumberString { get; set; }
    }

    public class XML_AlarmRequest
    {
        public enAlarmSearchMethod AlarmSearchMethod { get; set; }
    }

    public class XML_AlarmClearRequest
    {
        public int AlarmID { get; set; }
        public string Message { get; set; }
        public enAlarmAction AlarmAction { get; set; }
    }

    public class XML_AlarmStatus
    {
        public int AlarmID { get; set; }
    }

    public class XML_Activity
    {
        public int AlarmID { get; set; }
        public int ResponseMnemonic { get; set; }
        public int DeviceType { get; set; }
        public enDeviceTypes DeviceTypeEnumerated { get; set; }
        public int DeviceID { get; set; }
        public DateTime When { get; set; }
        public string Where { get; set; }
        public XML_Who Who { get; set; }
        public int CustomerCode { get; set; }
        public string CardNumberString { get; set; }
    }

    public class XML_ActivityRequest
    {
        public enActivitySearchMethod ActivitySearchMethod { get; set; }
        public DateTime SearchActivityFromDateTime { get; set; }
        public int SearchActivityFromTxnID { get; set; }
        public bool UsePagination { get; set; }
        public int PageSize { get; set; }
        public string Bookmark { get; set; }
    }

    public class XML_ActivityDocument
    {
        public XML_Activity[] Activities { get; set; }
    }

    public class XML_Device
    {
        public int DeviceID { get; set; }
        public string DeviceDescription { get; set; }
    }

    public class XML_DeviceRequest
    {
        public enDeviceTypes DeviceType { get; set; }
        public int DeviceID { get; set; }
    }

    public class XML_Status
    {
        public string StatusCode { get; set; }
    }

    public class XML_DeviceStatus
    {
        public enDeviceTypes DeviceType { get; set; }
        public int DeviceID { get; set; }
        public XML_Status[] Status { get; set; }
    }

    public class XML_Command
    {
        public int CommandCode { get; set; }
        public string CommandDescription { get; set; }
        public int TailInfoOption { get; set; }
        public int TailStructureNumber { get; set; }
    }

    public class XML_GetDeviceCommandRequest
    {
        public enDeviceTypes DeviceType { get; set; }
        public int DeviceID { get; set; }
        public enCommandType CommandType { get; set; }
    }

    public class XML_DeviceCommand
    {
        public XML_Command[] Commands { get; set; }
    }

    public class XML_SendDeviceCommandRequest
    {
        public enDeviceTypes DeviceType { get; set; }
        public int DeviceID { get; set; }
        public enCommandType CommandType { get; set; }
        public int CommandCode { get; set; }
        public int TailInfoOption { get; set; }
        public int TailStructureNumber { get; set; }
    }

    public class XML_SystemParameters { }
    public class XML_ImportRecordRequest { }
    public class XML_ImportDataCardHolderStatusDocument { }
    public class XML_ImportDataCardHolderDocument { }
    public class XML_AccessGroup { }
    public class XML_TimeCode { }
    public class XML_BadgeFormat { }
    public class XML_DataTitle { }
    public class XML_DataTitleRequest { }
    public class XML_DeviceType { }
    public class XML_Company { }
    public class XML_CommandType { }
    public class XML_AlarmDocument { }
    public class XML_CardHolder { }
    public class XML_CardHolderRequest { }
    public class XML_CardHolderDocument { }
    public class XML_Version { }
    public class XML_AlarmCommandLine { }
    public class XML_DeviceAlarmDef { }
    public class XML_AlarmActivityCategory { }
    public class XML_LastReaderUsedForCardHolder { }
    public class XML_LastReaderUsedForCardHolderRequest { }
    public class XML_LastReadersUsedForCardHolderRequest { }
    public class XML_CardTransaction { }
    public class XML_LastCardTransactionsForAReaderRequest { }
    public class XML_LastCardTransactionsForAReaderGroupRequest { }
    public class XML_PCDoorControlRequest { }
    public class XML_ExtendedAlarm { }
    public class XML_EditReaderGroupDocument { }
    public class XML_EditFloorGroupDocument { }
    public class XML_EditAccessCodeDocument { }
    public class XML_RenameRequest { }
    public class XML_CardholderAntipassbackRequest { }
    public class XML_GetCurrentAntiPassbackZoneRequest { }
    public class XML_CurrentAntiPassbackForCardHolder { }
    public class XML_VerifyLicense { }
}
