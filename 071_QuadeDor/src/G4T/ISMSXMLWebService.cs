namespace QuadeDor.G4T
{
    /// <summary>
    /// The web service's contract as SMSXMLWebServiceClient calls it: each operation in its
    /// synchronous and Task form (one operation on the wire), SOAP 1.1 over the binding named in
    /// the endpoint configuration, the data types written by the DataContractSerializer.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://tempuri.org/", ConfigurationName = "G4T.ISMSXMLWebService")]
    public interface ISMSXMLWebService
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TLogin", ReplyAction = "http://tempuri.org/G4TLoginResponse")]
        bool G4TLogin();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TLogin", ReplyAction = "http://tempuri.org/G4TLoginResponse")]
        System.Threading.Tasks.Task<bool> G4TLoginAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetSystemParameters", ReplyAction = "http://tempuri.org/G4TGetSystemParametersResponse")]
        XML_SystemParameters G4TGetSystemParameters();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetSystemParameters", ReplyAction = "http://tempuri.org/G4TGetSystemParametersResponse")]
        System.Threading.Tasks.Task<XML_SystemParameters> G4TGetSystemParametersAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetImportRecordRequests", ReplyAction = "http://tempuri.org/G4TGetImportRecordRequestsResponse")]
        XML_ImportRecordRequest[] G4TGetImportRecordRequests();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetImportRecordRequests", ReplyAction = "http://tempuri.org/G4TGetImportRecordRequestsResponse")]
        System.Threading.Tasks.Task<XML_ImportRecordRequest[]> G4TGetImportRecordRequestsAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetImportCardHolderDataStatus", ReplyAction = "http://tempuri.org/G4TGetImportCardHolderDataStatusResponse")]
        XML_ImportDataCardHolderStatusDocument G4TGetImportCardHolderDataStatus(XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetImportCardHolderDataStatus", ReplyAction = "http://tempuri.org/G4TGetImportCardHolderDataStatusResponse")]
        System.Threading.Tasks.Task<XML_ImportDataCardHolderStatusDocument> G4TGetImportCardHolderDataStatusAsync(XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TImportCardHolderData", ReplyAction = "http://tempuri.org/G4TImportCardHolderDataResponse")]
        XML_ImportDataCardHolderStatusDocument G4TImportCardHolderData(XML_ImportDataCardHolderDocument importCardHolder);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TImportCardHolderData", ReplyAction = "http://tempuri.org/G4TImportCardHolderDataResponse")]
        System.Threading.Tasks.Task<XML_ImportDataCardHolderStatusDocument> G4TImportCardHolderDataAsync(XML_ImportDataCardHolderDocument importCardHolder);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetAccessGroups", ReplyAction = "http://tempuri.org/G4TGetAccessGroupsResponse")]
        XML_AccessGroup[] G4TGetAccessGroups();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetAccessGroups", ReplyAction = "http://tempuri.org/G4TGetAccessGroupsResponse")]
        System.Threading.Tasks.Task<XML_AccessGroup[]> G4TGetAccessGroupsAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetTimeCodes", ReplyAction = "http://tempuri.org/G4TGetTimeCodesResponse")]
        XML_TimeCode[] G4TGetTimeCodes();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetTimeCodes", ReplyAction = "http://tempuri.org/G4TGetTimeCodesResponse")]
        System.Threading.Tasks.Task<XML_TimeCode[]> G4TGetTimeCodesAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetBadgeFormats", ReplyAction = "http://tempuri.org/G4TGetBadgeFormatsResponse")]
        XML_BadgeFormat[] G4TGetBadgeFormats();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetBadgeFormats", ReplyAction = "http://tempuri.org/G4TGetBadgeFormatsResponse")]
        System.Threading.Tasks.Task<XML_BadgeFormat[]> G4TGetBadgeFormatsAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetPersonalDataTitles", ReplyAction = "http://tempuri.org/G4TGetPersonalDataTitlesResponse")]
        XML_DataTitle[] G4TGetPersonalDataTitles(XML_DataTitleRequest DataTitleRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetPersonalDataTitles", ReplyAction = "http://tempuri.org/G4TGetPersonalDataTitlesResponse")]
        System.Threading.Tasks.Task<XML_DataTitle[]> G4TGetPersonalDataTitlesAsync(XML_DataTitleRequest DataTitleRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDeviceTypes", ReplyAction = "http://tempuri.org/G4TGetDeviceTypesResponse")]
        XML_DeviceType[] G4TGetDeviceTypes();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDeviceTypes", ReplyAction = "http://tempuri.org/G4TGetDeviceTypesResponse")]
        System.Threading.Tasks.Task<XML_DeviceType[]> G4TGetDeviceTypesAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetAdminTypes", ReplyAction = "http://tempuri.org/G4TGetAdminTypesResponse")]
        XML_DeviceType[] G4TGetAdminTypes();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetAdminTypes", ReplyAction = "http://tempuri.org/G4TGetAdminTypesResponse")]
        System.Threading.Tasks.Task<XML_DeviceType[]> G4TGetAdminTypesAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCompanies", ReplyAction = "http://tempuri.org/G4TGetCompaniesResponse")]
        XML_Company[] G4TGetCompanies();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCompanies", ReplyAction = "http://tempuri.org/G4TGetCompaniesResponse")]
        System.Threading.Tasks.Task<XML_Company[]> G4TGetCompaniesAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCommandTypes", ReplyAction = "http://tempuri.org/G4TGetCommandTypesResponse")]
        XML_CommandType[] G4TGetCommandTypes();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCommandTypes", ReplyAction = "http://tempuri.org/G4TGetCommandTypesResponse")]
        System.Threading.Tasks.Task<XML_CommandType[]> G4TGetCommandTypesAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetOutstandingAlarms", ReplyAction = "http://tempuri.org/G4TGetOutstandingAlarmsResponse")]
        XML_Alarm[] G4TGetOutstandingAlarms(XML_AlarmRequest AlarmRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetOutstandingAlarms", ReplyAction = "http://tempuri.org/G4TGetOutstandingAlarmsResponse")]
        System.Threading.Tasks.Task<XML_Alarm[]> G4TGetOutstandingAlarmsAsync(XML_AlarmRequest AlarmRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetOutstandingAlarmsDocument", ReplyAction = "http://tempuri.org/G4TGetOutstandingAlarmsDocumentResponse")]
        XML_AlarmDocument G4TGetOutstandingAlarmsDocument(XML_AlarmRequest AlarmRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetOutstandingAlarmsDocument", ReplyAction = "http://tempuri.org/G4TGetOutstandingAlarmsDocumentResponse")]
        System.Threading.Tasks.Task<XML_AlarmDocument> G4TGetOutstandingAlarmsDocumentAsync(XML_AlarmRequest AlarmRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCardHolderInformation", ReplyAction = "http://tempuri.org/G4TGetCardHolderInformationResponse")]
        XML_CardHolder[] G4TGetCardHolderInformation(XML_CardHolderRequest cardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCardHolderInformation", ReplyAction = "http://tempuri.org/G4TGetCardHolderInformationResponse")]
        System.Threading.Tasks.Task<XML_CardHolder[]> G4TGetCardHolderInformationAsync(XML_CardHolderRequest cardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCardHolderInformationDocument", ReplyAction = "http://tempuri.org/G4TGetCardHolderInformationDocumentResponse")]
        XML_CardHolderDocument G4TGetCardHolderInformationDocument(XML_CardHolderRequest cardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCardHolderInformationDocument", ReplyAction = "http://tempuri.org/G4TGetCardHolderInformationDocumentResponse")]
        System.Threading.Tasks.Task<XML_CardHolderDocument> G4TGetCardHolderInformationDocumentAsync(XML_CardHolderRequest cardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TClearOutstandingAlarm", ReplyAction = "http://tempuri.org/G4TClearOutstandingAlarmResponse")]
        XML_AlarmStatus[] G4TClearOutstandingAlarm(XML_AlarmClearRequest[] AlarmClearRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TClearOutstandingAlarm", ReplyAction = "http://tempuri.org/G4TClearOutstandingAlarmResponse")]
        System.Threading.Tasks.Task<XML_AlarmStatus[]> G4TClearOutstandingAlarmAsync(XML_AlarmClearRequest[] AlarmClearRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDevices", ReplyAction = "http://tempuri.org/G4TGetDevicesResponse")]
        XML_Device[] G4TGetDevices(XML_DeviceRequest DeviceRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDevices", ReplyAction = "http://tempuri.org/G4TGetDevicesResponse")]
        System.Threading.Tasks.Task<XML_Device[]> G4TGetDevicesAsync(XML_DeviceRequest DeviceRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCommands", ReplyAction = "http://tempuri.org/G4TGetCommandsResponse")]
        XML_DeviceCommand[] G4TGetCommands(XML_GetDeviceCommandRequest DeviceCommandRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCommands", ReplyAction = "http://tempuri.org/G4TGetCommandsResponse")]
        System.Threading.Tasks.Task<XML_DeviceCommand[]> G4TGetCommandsAsync(XML_GetDeviceCommandRequest DeviceCommandRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetVersionInformation", ReplyAction = "http://tempuri.org/G4TGetVersionInformationResponse")]
        XML_Version[] G4TGetVersionInformation();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetVersionInformation", ReplyAction = "http://tempuri.org/G4TGetVersionInformationResponse")]
        System.Threading.Tasks.Task<XML_Version[]> G4TGetVersionInformationAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TAddAlarms", ReplyAction = "http://tempuri.org/G4TAddAlarmsResponse")]
        void G4TAddAlarms(XML_Alarm[] alarm);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TAddAlarms", ReplyAction = "http://tempuri.org/G4TAddAlarmsResponse")]
        System.Threading.Tasks.Task G4TAddAlarmsAsync(XML_Alarm[] alarm);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TAddAlarmsWithCommandLine", ReplyAction = "http://tempuri.org/G4TAddAlarmsWithCommandLineResponse")]
        void G4TAddAlarmsWithCommandLine(XML_AlarmCommandLine[] alarm);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TAddAlarmsWithCommandLine", ReplyAction = "http://tempuri.org/G4TAddAlarmsWithCommandLineResponse")]
        System.Threading.Tasks.Task G4TAddAlarmsWithCommandLineAsync(XML_AlarmCommandLine[] alarm);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDeviceAlarms", ReplyAction = "http://tempuri.org/G4TGetDeviceAlarmsResponse")]
        XML_DeviceAlarmDef[] G4TGetDeviceAlarms(XML_DeviceRequest[] DeviceAlarmRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDeviceAlarms", ReplyAction = "http://tempuri.org/G4TGetDeviceAlarmsResponse")]
        System.Threading.Tasks.Task<XML_DeviceAlarmDef[]> G4TGetDeviceAlarmsAsync(XML_DeviceRequest[] DeviceAlarmRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSendDeviceCommand", ReplyAction = "http://tempuri.org/G4TSendDeviceCommandResponse")]
        void G4TSendDeviceCommand(XML_SendDeviceCommandRequest[] SendCommandRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSendDeviceCommand", ReplyAction = "http://tempuri.org/G4TSendDeviceCommandResponse")]
        System.Threading.Tasks.Task G4TSendDeviceCommandAsync(XML_SendDeviceCommandRequest[] SendCommandRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDeviceStatus", ReplyAction = "http://tempuri.org/G4TGetDeviceStatusResponse")]
        XML_DeviceStatus[] G4TGetDeviceStatus(XML_DeviceRequest[] DeviceStatusRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDeviceStatus", ReplyAction = "http://tempuri.org/G4TGetDeviceStatusResponse")]
        System.Threading.Tasks.Task<XML_DeviceStatus[]> G4TGetDeviceStatusAsync(XML_DeviceRequest[] DeviceStatusRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDoorStatus", ReplyAction = "http://tempuri.org/G4TGetDoorStatusResponse")]
        XML_DeviceStatus[] G4TGetDoorStatus(XML_DeviceRequest[] DeviceStatusRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetDoorStatus", ReplyAction = "http://tempuri.org/G4TGetDoorStatusResponse")]
        System.Threading.Tasks.Task<XML_DeviceStatus[]> G4TGetDoorStatusAsync(XML_DeviceRequest[] DeviceStatusRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSetAlarmActivityCategory", ReplyAction = "http://tempuri.org/G4TSetAlarmActivityCategoryResponse")]
        void G4TSetAlarmActivityCategory(XML_AlarmActivityCategory[] AlarmActivityCategory);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSetAlarmActivityCategory", ReplyAction = "http://tempuri.org/G4TSetAlarmActivityCategoryResponse")]
        System.Threading.Tasks.Task G4TSetAlarmActivityCategoryAsync(XML_AlarmActivityCategory[] AlarmActivityCategory);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetAlarmActivityCategory", ReplyAction = "http://tempuri.org/G4TGetAlarmActivityCategoryResponse")]
        XML_AlarmActivityCategory[] G4TGetAlarmActivityCategory();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetAlarmActivityCategory", ReplyAction = "http://tempuri.org/G4TGetAlarmActivityCategoryResponse")]
        System.Threading.Tasks.Task<XML_AlarmActivityCategory[]> G4TGetAlarmActivityCategoryAsync();
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetActivity", ReplyAction = "http://tempuri.org/G4TGetActivityResponse")]
        XML_Activity[] G4TGetActivity(XML_ActivityRequest ActivityRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetActivity", ReplyAction = "http://tempuri.org/G4TGetActivityResponse")]
        System.Threading.Tasks.Task<XML_Activity[]> G4TGetActivityAsync(XML_ActivityRequest ActivityRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetActivityDocument", ReplyAction = "http://tempuri.org/G4TGetActivityDocumentResponse")]
        XML_ActivityDocument G4TGetActivityDocument(XML_ActivityRequest ActivityRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetActivityDocument", ReplyAction = "http://tempuri.org/G4TGetActivityDocumentResponse")]
        System.Threading.Tasks.Task<XML_ActivityDocument> G4TGetActivityDocumentAsync(XML_ActivityRequest ActivityRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastReaderUsedForCardHolder", ReplyAction = "http://tempuri.org/G4TGetLastReaderUsedForCardHolderResponse")]
        XML_LastReaderUsedForCardHolder G4TGetLastReaderUsedForCardHolder(XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastReaderUsedForCardHolder", ReplyAction = "http://tempuri.org/G4TGetLastReaderUsedForCardHolderResponse")]
        System.Threading.Tasks.Task<XML_LastReaderUsedForCardHolder> G4TGetLastReaderUsedForCardHolderAsync(XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastReadersUsedForCardHolder", ReplyAction = "http://tempuri.org/G4TGetLastReadersUsedForCardHolderResponse")]
        XML_LastReaderUsedForCardHolder[] G4TGetLastReadersUsedForCardHolder(XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastReadersUsedForCardHolder", ReplyAction = "http://tempuri.org/G4TGetLastReadersUsedForCardHolderResponse")]
        System.Threading.Tasks.Task<XML_LastReaderUsedForCardHolder[]> G4TGetLastReadersUsedForCardHolderAsync(XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastCardTransactionsForAReader", ReplyAction = "http://tempuri.org/G4TGetLastCardTransactionsForAReaderResponse")]
        XML_CardTransaction[] G4TGetLastCardTransactionsForAReader(XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastCardTransactionsForAReader", ReplyAction = "http://tempuri.org/G4TGetLastCardTransactionsForAReaderResponse")]
        System.Threading.Tasks.Task<XML_CardTransaction[]> G4TGetLastCardTransactionsForAReaderAsync(XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastCardTransactionsForAReaderGroup", ReplyAction = "http://tempuri.org/G4TGetLastCardTransactionsForAReaderGroupResponse")]
        XML_CardTransaction[] G4TGetLastCardTransactionsForAReaderGroup(XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetLastCardTransactionsForAReaderGroup", ReplyAction = "http://tempuri.org/G4TGetLastCardTransactionsForAReaderGroupResponse")]
        System.Threading.Tasks.Task<XML_CardTransaction[]> G4TGetLastCardTransactionsForAReaderGroupAsync(XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSendPCDoorControlAccessCommand", ReplyAction = "http://tempuri.org/G4TSendPCDoorControlAccessCommandResponse")]
        void G4TSendPCDoorControlAccessCommand(XML_PCDoorControlRequest PCDoorControlRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSendPCDoorControlAccessCommand", ReplyAction = "http://tempuri.org/G4TSendPCDoorControlAccessCommandResponse")]
        System.Threading.Tasks.Task G4TSendPCDoorControlAccessCommandAsync(XML_PCDoorControlRequest PCDoorControlRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TAddExtendedAlarms", ReplyAction = "http://tempuri.org/G4TAddExtendedAlarmsResponse")]
        void G4TAddExtendedAlarms(XML_ExtendedAlarm[] alarm);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TAddExtendedAlarms", ReplyAction = "http://tempuri.org/G4TAddExtendedAlarmsResponse")]
        System.Threading.Tasks.Task G4TAddExtendedAlarmsAsync(XML_ExtendedAlarm[] alarm);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TEditReaderGroup", ReplyAction = "http://tempuri.org/G4TEditReaderGroupResponse")]
        void G4TEditReaderGroup(XML_EditReaderGroupDocument EditReaderGroupDocument);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TEditReaderGroup", ReplyAction = "http://tempuri.org/G4TEditReaderGroupResponse")]
        System.Threading.Tasks.Task G4TEditReaderGroupAsync(XML_EditReaderGroupDocument EditReaderGroupDocument);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TEditFloorGroup", ReplyAction = "http://tempuri.org/G4TEditFloorGroupResponse")]
        void G4TEditFloorGroup(XML_EditFloorGroupDocument EditFloorGroupDocument);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TEditFloorGroup", ReplyAction = "http://tempuri.org/G4TEditFloorGroupResponse")]
        System.Threading.Tasks.Task G4TEditFloorGroupAsync(XML_EditFloorGroupDocument EditFloorGroupDocument);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TEditAccessCode", ReplyAction = "http://tempuri.org/G4TEditAccessCodeResponse")]
        void G4TEditAccessCode(XML_EditAccessCodeDocument EditAccessCodeDocument);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TEditAccessCode", ReplyAction = "http://tempuri.org/G4TEditAccessCodeResponse")]
        System.Threading.Tasks.Task G4TEditAccessCodeAsync(XML_EditAccessCodeDocument EditAccessCodeDocument);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TRename", ReplyAction = "http://tempuri.org/G4TRenameResponse")]
        void G4TRename(XML_RenameRequest RenameRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TRename", ReplyAction = "http://tempuri.org/G4TRenameResponse")]
        System.Threading.Tasks.Task G4TRenameAsync(XML_RenameRequest RenameRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSetCardHoldersAntipassbackZone", ReplyAction = "http://tempuri.org/G4TSetCardHoldersAntipassbackZoneResponse")]
        void G4TSetCardHoldersAntipassbackZone(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSetCardHoldersAntipassbackZone", ReplyAction = "http://tempuri.org/G4TSetCardHoldersAntipassbackZoneResponse")]
        System.Threading.Tasks.Task G4TSetCardHoldersAntipassbackZoneAsync(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCurrentAntiPassbackZone", ReplyAction = "http://tempuri.org/G4TGetCurrentAntiPassbackZoneResponse")]
        XML_CurrentAntiPassbackForCardHolder G4TGetCurrentAntiPassbackZone(XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TGetCurrentAntiPassbackZone", ReplyAction = "http://tempuri.org/G4TGetCurrentAntiPassbackZoneResponse")]
        System.Threading.Tasks.Task<XML_CurrentAntiPassbackForCardHolder> G4TGetCurrentAntiPassbackZoneAsync(XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSetCardHoldersAntipassbackToNeutral", ReplyAction = "http://tempuri.org/G4TSetCardHoldersAntipassbackToNeutralResponse")]
        void G4TSetCardHoldersAntipassbackToNeutral(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TSetCardHoldersAntipassbackToNeutral", ReplyAction = "http://tempuri.org/G4TSetCardHoldersAntipassbackToNeutralResponse")]
        System.Threading.Tasks.Task G4TSetCardHoldersAntipassbackToNeutralAsync(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TVerifyLicense", ReplyAction = "http://tempuri.org/G4TVerifyLicenseResponse")]
        void G4TVerifyLicense(XML_VerifyLicense verifyLicense);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/G4TVerifyLicense", ReplyAction = "http://tempuri.org/G4TVerifyLicenseResponse")]
        System.Threading.Tasks.Task G4TVerifyLicenseAsync(XML_VerifyLicense verifyLicense);
    }
}
