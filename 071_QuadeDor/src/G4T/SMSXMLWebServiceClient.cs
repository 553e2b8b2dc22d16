/*
 * Wraps the ISMSXMLWebService service contract in a typed WCF client built on ClientBase. Each
 * operation has a blocking form and a Task-returning form, and both pass their argument unchanged
 * to base.Channel and hand back whatever it returns. The constructors forward an endpoint
 * configuration name, an address or a binding to ClientBase, which decides where the calls go. All
 * calls on one instance share the channel that ClientBase creates. Nothing here catches
 * exceptions, retries, or caches results, so communication errors and service faults reach the
 * caller directly. In WCF, a faulted channel also fails every later call made on the same client.
 */
namespace QuadeDor.G4T
{
    /// <summary>
    /// Provides a typed client for calling the SMSXMLWebServiceClient endpoint.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SMSXMLWebServiceClient : System.ServiceModel.ClientBase<ISMSXMLWebService>, ISMSXMLWebService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SMSXMLWebServiceClient"/> class.
        /// </summary>
        public SMSXMLWebServiceClient()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SMSXMLWebServiceClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration.</param>
        public SMSXMLWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SMSXMLWebServiceClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration.</param>
        /// <param name="remoteAddress">The remote address.</param>
        public SMSXMLWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SMSXMLWebServiceClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration.</param>
        /// <param name="remoteAddress">The remote address.</param>
        public SMSXMLWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SMSXMLWebServiceClient"/> class.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="remoteAddress">The remote address.</param>
        public SMSXMLWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Takes no arguments, so anything that identifies the caller must already be set on this
        /// client, for example through its ClientCredentials or binding, before the call. The
        /// returned bool is passed straight back and not stored. No other method in this class
        /// checks it or depends on it.
        /// </summary>
        public bool G4TLogin()
        {
            return base.Channel.G4TLogin();
        }

        /// <summary>
        /// Returns the channel's task without awaiting it. The bool result, or any fault, is
        /// observed only by whoever awaits the task.
        /// </summary>
        public System.Threading.Tasks.Task<bool> G4TLoginAsync()
        {
            return base.Channel.G4TLoginAsync();
        }

        /// <summary>
        /// Returns the service's parameter object as is. Nothing here copies it or checks it for
        /// null.
        /// </summary>
        public XML_SystemParameters G4TGetSystemParameters()
        {
            return base.Channel.G4TGetSystemParameters();
        }

        public System.Threading.Tasks.Task<XML_SystemParameters> G4TGetSystemParametersAsync()
        {
            return base.Channel.G4TGetSystemParametersAsync();
        }

        /// <summary>
        /// Nothing here substitutes a default for a missing result. Callers should be ready for a
        /// null array as well as an empty one.
        /// </summary>
        public XML_ImportRecordRequest[] G4TGetImportRecordRequests()
        {
            return base.Channel.G4TGetImportRecordRequests();
        }

        public System.Threading.Tasks.Task<XML_ImportRecordRequest[]> G4TGetImportRecordRequestsAsync()
        {
            return base.Channel.G4TGetImportRecordRequestsAsync();
        }

        /// <summary>
        /// Accepts and returns the same status document type, so a status object can be sent back
        /// to ask for its current state. The shape of the reply is decided by the service.
        /// </summary>
        public XML_ImportDataCardHolderStatusDocument G4TGetImportCardHolderDataStatus(XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc)
        {
            return base.Channel.G4TGetImportCardHolderDataStatus(importCardHolderStatusDoc);
        }

        public System.Threading.Tasks.Task<XML_ImportDataCardHolderStatusDocument> G4TGetImportCardHolderDataStatusAsync(XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc)
        {
            return base.Channel.G4TGetImportCardHolderDataStatusAsync(importCardHolderStatusDoc);
        }

        /// <summary>
        /// Sends a cardholder data document and gets back the status document type that
        /// G4TGetImportCardHolderDataStatus takes and returns. Nothing here checks the status for
        /// success or raises an error from it.
        /// </summary>
        public XML_ImportDataCardHolderStatusDocument G4TImportCardHolderData(XML_ImportDataCardHolderDocument importCardHolder)
        {
            return base.Channel.G4TImportCardHolderData(importCardHolder);
        }

        public System.Threading.Tasks.Task<XML_ImportDataCardHolderStatusDocument> G4TImportCardHolderDataAsync(XML_ImportDataCardHolderDocument importCardHolder)
        {
            return base.Channel.G4TImportCardHolderDataAsync(importCardHolder);
        }

        /// <summary>
        /// This is the first of several parameterless lookups that return arrays. Each one is a
        /// single round trip, with no caching, so repeated calls query the service again.
        /// </summary>
        public XML_AccessGroup[] G4TGetAccessGroups()
        {
            return base.Channel.G4TGetAccessGroups();
        }

        public System.Threading.Tasks.Task<XML_AccessGroup[]> G4TGetAccessGroupsAsync()
        {
            return base.Channel.G4TGetAccessGroupsAsync();
        }

        public XML_TimeCode[] G4TGetTimeCodes()
        {
            return base.Channel.G4TGetTimeCodes();
        }

        public System.Threading.Tasks.Task<XML_TimeCode[]> G4TGetTimeCodesAsync()
        {
            return base.Channel.G4TGetTimeCodesAsync();
        }

        /// <summary>
        /// Each call makes its own round trip. Nothing here checks or changes the returned array.
        /// </summary>
        public XML_BadgeFormat[] G4TGetBadgeFormats()
        {
            return base.Channel.G4TGetBadgeFormats();
        }

        public System.Threading.Tasks.Task<XML_BadgeFormat[]> G4TGetBadgeFormatsAsync()
        {
            return base.Channel.G4TGetBadgeFormatsAsync();
        }

        /// <summary>
        /// Unlike the lookups around it, this one takes a request object, which is passed through
        /// without any check. A null request goes to the channel as is.
        /// </summary>
        public XML_DataTitle[] G4TGetPersonalDataTitles(XML_DataTitleRequest DataTitleRequest)
        {
            return base.Channel.G4TGetPersonalDataTitles(DataTitleRequest);
        }

        public System.Threading.Tasks.Task<XML_DataTitle[]> G4TGetPersonalDataTitlesAsync(XML_DataTitleRequest DataTitleRequest)
        {
            return base.Channel.G4TGetPersonalDataTitlesAsync(DataTitleRequest);
        }

        public XML_DeviceType[] G4TGetDeviceTypes()
        {
            return base.Channel.G4TGetDeviceTypes();
        }

        public System.Threading.Tasks.Task<XML_DeviceType[]> G4TGetDeviceTypesAsync()
        {
            return base.Channel.G4TGetDeviceTypesAsync();
        }

        /// <summary>
        /// Returns the same element type, XML_DeviceType, as G4TGetDeviceTypes. Code handling the
        /// two results cannot tell them apart by type and must track which method produced each
        /// one.
        /// </summary>
        public XML_DeviceType[] G4TGetAdminTypes()
        {
            return base.Channel.G4TGetAdminTypes();
        }

        public System.Threading.Tasks.Task<XML_DeviceType[]> G4TGetAdminTypesAsync()
        {
            return base.Channel.G4TGetAdminTypesAsync();
        }

        public XML_Company[] G4TGetCompanies()
        {
            return base.Channel.G4TGetCompanies();
        }

        public System.Threading.Tasks.Task<XML_Company[]> G4TGetCompaniesAsync()
        {
            return base.Channel.G4TGetCompaniesAsync();
        }

        /// <summary>
        /// This is another parameterless lookup that returns an array. Each call is a fresh request
        /// to the service.
        /// </summary>
        public XML_CommandType[] G4TGetCommandTypes()
        {
            return base.Channel.G4TGetCommandTypes();
        }

        public System.Threading.Tasks.Task<XML_CommandType[]> G4TGetCommandTypesAsync()
        {
            return base.Channel.G4TGetCommandTypesAsync();
        }

        /// <summary>
        /// Returns the outstanding alarms as an array. G4TGetOutstandingAlarmsDocument takes the
        /// same request type but returns a single document object.
        /// </summary>
        public XML_Alarm[] G4TGetOutstandingAlarms(XML_AlarmRequest AlarmRequest)
        {
            return base.Channel.G4TGetOutstandingAlarms(AlarmRequest);
        }

        public System.Threading.Tasks.Task<XML_Alarm[]> G4TGetOutstandingAlarmsAsync(XML_AlarmRequest AlarmRequest)
        {
            return base.Channel.G4TGetOutstandingAlarmsAsync(AlarmRequest);
        }

        /// <summary>
        /// Takes the same XML_AlarmRequest as G4TGetOutstandingAlarms but returns a single
        /// XML_AlarmDocument instead of an array. The two cannot be swapped without changing how
        /// the caller reads the result.
        /// </summary>
        public XML_AlarmDocument G4TGetOutstandingAlarmsDocument(XML_AlarmRequest AlarmRequest)
        {
            return base.Channel.G4TGetOutstandingAlarmsDocument(AlarmRequest);
        }

        public System.Threading.Tasks.Task<XML_AlarmDocument> G4TGetOutstandingAlarmsDocumentAsync(XML_AlarmRequest AlarmRequest)
        {
            return base.Channel.G4TGetOutstandingAlarmsDocumentAsync(AlarmRequest);
        }

        /// <summary>
        /// Like the alarm pair above, this has an array form and a document form,
        /// G4TGetCardHolderInformationDocument, that take the same request type.
        /// </summary>
        public XML_CardHolder[] G4TGetCardHolderInformation(XML_CardHolderRequest cardHolderRequest)
        {
            return base.Channel.G4TGetCardHolderInformation(cardHolderRequest);
        }

        public System.Threading.Tasks.Task<XML_CardHolder[]> G4TGetCardHolderInformationAsync(XML_CardHolderRequest cardHolderRequest)
        {
            return base.Channel.G4TGetCardHolderInformationAsync(cardHolderRequest);
        }

        public XML_CardHolderDocument G4TGetCardHolderInformationDocument(XML_CardHolderRequest cardHolderRequest)
        {
            return base.Channel.G4TGetCardHolderInformationDocument(cardHolderRequest);
        }

        public System.Threading.Tasks.Task<XML_CardHolderDocument> G4TGetCardHolderInformationDocumentAsync(XML_CardHolderRequest cardHolderRequest)
        {
            return base.Channel.G4TGetCardHolderInformationDocumentAsync(cardHolderRequest);
        }

        /// <summary>
        /// Sends an array of clear requests and receives an array of statuses. Nothing here checks
        /// that the two arrays are the same length or in the same order, so callers relying on
        /// either must check it themselves.
        /// </summary>
        public XML_AlarmStatus[] G4TClearOutstandingAlarm(XML_AlarmClearRequest[] AlarmClearRequest)
        {
            return base.Channel.G4TClearOutstandingAlarm(AlarmClearRequest);
        }

        public System.Threading.Tasks.Task<XML_AlarmStatus[]> G4TClearOutstandingAlarmAsync(XML_AlarmClearRequest[] AlarmClearRequest)
        {
            return base.Channel.G4TClearOutstandingAlarmAsync(AlarmClearRequest);
        }

        /// <summary>
        /// Takes a single XML_DeviceRequest. G4TGetDeviceAlarms, G4TGetDeviceStatus and
        /// G4TGetDoorStatus take arrays of the same type.
        /// </summary>
        public XML_Device[] G4TGetDevices(XML_DeviceRequest DeviceRequest)
        {
            return base.Channel.G4TGetDevices(DeviceRequest);
        }

        public System.Threading.Tasks.Task<XML_Device[]> G4TGetDevicesAsync(XML_DeviceRequest DeviceRequest)
        {
            return base.Channel.G4TGetDevicesAsync(DeviceRequest);
        }

        /// <summary>
        /// Takes its own request type, XML_GetDeviceCommandRequest, rather than XML_DeviceRequest.
        /// It returns XML_DeviceCommand items, which differ from the XML_SendDeviceCommandRequest
        /// items that G4TSendDeviceCommand sends.
        /// </summary>
        public XML_DeviceCommand[] G4TGetCommands(XML_GetDeviceCommandRequest DeviceCommandRequest)
        {
            return base.Channel.G4TGetCommands(DeviceCommandRequest);
        }

        public System.Threading.Tasks.Task<XML_DeviceCommand[]> G4TGetCommandsAsync(XML_GetDeviceCommandRequest DeviceCommandRequest)
        {
            return base.Channel.G4TGetCommandsAsync(DeviceCommandRequest);
        }

        /// <summary>
        /// Takes no arguments and returns the service's array unchanged.
        /// </summary>
        public XML_Version[] G4TGetVersionInformation()
        {
            return base.Channel.G4TGetVersionInformation();
        }

        public System.Threading.Tasks.Task<XML_Version[]> G4TGetVersionInformationAsync()
        {
            return base.Channel.G4TGetVersionInformationAsync();
        }

        /// <summary>
        /// Returns nothing, so finishing without an exception is the only sign of the outcome this
        /// method can give. No per-alarm result comes back.
        /// </summary>
        public void G4TAddAlarms(XML_Alarm[] alarm)
        {
            base.Channel.G4TAddAlarms(alarm);
        }

        public System.Threading.Tasks.Task G4TAddAlarmsAsync(XML_Alarm[] alarm)
        {
            return base.Channel.G4TAddAlarmsAsync(alarm);
        }

        /// <summary>
        /// Works like G4TAddAlarms but sends XML_AlarmCommandLine items, and it also returns
        /// nothing.
        /// </summary>
        public void G4TAddAlarmsWithCommandLine(XML_AlarmCommandLine[] alarm)
        {
            base.Channel.G4TAddAlarmsWithCommandLine(alarm);
        }

        public System.Threading.Tasks.Task G4TAddAlarmsWithCommandLineAsync(XML_AlarmCommandLine[] alarm)
        {
            return base.Channel.G4TAddAlarmsWithCommandLineAsync(alarm);
        }

        /// <summary>
        /// Unlike G4TGetDevices, this takes an array of XML_DeviceRequest, so one call can cover
        /// several devices.
        /// </summary>
        public XML_DeviceAlarmDef[] G4TGetDeviceAlarms(XML_DeviceRequest[] DeviceAlarmRequest)
        {
            return base.Channel.G4TGetDeviceAlarms(DeviceAlarmRequest);
        }

        public System.Threading.Tasks.Task<XML_DeviceAlarmDef[]> G4TGetDeviceAlarmsAsync(XML_DeviceRequest[] DeviceAlarmRequest)
        {
            return base.Channel.G4TGetDeviceAlarmsAsync(DeviceAlarmRequest);
        }

        /// <summary>
        /// Returns nothing and sends the whole array in one call. If the call fails, nothing here
        /// reports which entries, if any, the service acted on.
        /// </summary>
        public void G4TSendDeviceCommand(XML_SendDeviceCommandRequest[] SendCommandRequest)
        {
            base.Channel.G4TSendDeviceCommand(SendCommandRequest);
        }

        public System.Threading.Tasks.Task G4TSendDeviceCommandAsync(XML_SendDeviceCommandRequest[] SendCommandRequest)
        {
            return base.Channel.G4TSendDeviceCommandAsync(SendCommandRequest);
        }

        /// <summary>
        /// G4TGetDoorStatus has the same parameter and return types, so the compiler will not catch
        /// a call to the wrong one of the two.
        /// </summary>
        public XML_DeviceStatus[] G4TGetDeviceStatus(XML_DeviceRequest[] DeviceStatusRequest)
        {
            return base.Channel.G4TGetDeviceStatus(DeviceStatusRequest);
        }

        public System.Threading.Tasks.Task<XML_DeviceStatus[]> G4TGetDeviceStatusAsync(XML_DeviceRequest[] DeviceStatusRequest)
        {
            return base.Channel.G4TGetDeviceStatusAsync(DeviceStatusRequest);
        }

        /// <summary>
        /// This is the door form of G4TGetDeviceStatus and returns the same XML_DeviceStatus type.
        /// </summary>
        public XML_DeviceStatus[] G4TGetDoorStatus(XML_DeviceRequest[] DeviceStatusRequest)
        {
            return base.Channel.G4TGetDoorStatus(DeviceStatusRequest);
        }

        public System.Threading.Tasks.Task<XML_DeviceStatus[]> G4TGetDoorStatusAsync(XML_DeviceRequest[] DeviceStatusRequest)
        {
            return base.Channel.G4TGetDoorStatusAsync(DeviceStatusRequest);
        }

        /// <summary>
        /// This is the write half of a pair, and G4TGetAlarmActivityCategory is the read half,
        /// using the same XML_AlarmActivityCategory type. Whether a set replaces or merges earlier
        /// values is up to the service.
        /// </summary>
        public void G4TSetAlarmActivityCategory(XML_AlarmActivityCategory[] AlarmActivityCategory)
        {
            base.Channel.G4TSetAlarmActivityCategory(AlarmActivityCategory);
        }

        public System.Threading.Tasks.Task G4TSetAlarmActivityCategoryAsync(XML_AlarmActivityCategory[] AlarmActivityCategory)
        {
            return base.Channel.G4TSetAlarmActivityCategoryAsync(AlarmActivityCategory);
        }

        /// <summary>
        /// Reads back the XML_AlarmActivityCategory type that G4TSetAlarmActivityCategory writes.
        /// </summary>
        public XML_AlarmActivityCategory[] G4TGetAlarmActivityCategory()
        {
            return base.Channel.G4TGetAlarmActivityCategory();
        }

        public System.Threading.Tasks.Task<XML_AlarmActivityCategory[]> G4TGetAlarmActivityCategoryAsync()
        {
            return base.Channel.G4TGetAlarmActivityCategoryAsync();
        }

        /// <summary>
        /// Takes the same request as G4TGetActivityDocument but returns an array instead of a
        /// single document object.
        /// </summary>
        public XML_Activity[] G4TGetActivity(XML_ActivityRequest ActivityRequest)
        {
            return base.Channel.G4TGetActivity(ActivityRequest);
        }

        public System.Threading.Tasks.Task<XML_Activity[]> G4TGetActivityAsync(XML_ActivityRequest ActivityRequest)
        {
            return base.Channel.G4TGetActivityAsync(ActivityRequest);
        }

        public XML_ActivityDocument G4TGetActivityDocument(XML_ActivityRequest ActivityRequest)
        {
            return base.Channel.G4TGetActivityDocument(ActivityRequest);
        }

        public System.Threading.Tasks.Task<XML_ActivityDocument> G4TGetActivityDocumentAsync(XML_ActivityRequest ActivityRequest)
        {
            return base.Channel.G4TGetActivityDocumentAsync(ActivityRequest);
        }

        /// <summary>
        /// This is the single-result form. G4TGetLastReadersUsedForCardHolder uses a different
        /// request type and returns an array.
        /// </summary>
        public XML_LastReaderUsedForCardHolder G4TGetLastReaderUsedForCardHolder(XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest)
        {
            return base.Channel.G4TGetLastReaderUsedForCardHolder(lastReaderUsedForCardHolderRequest);
        }

        public System.Threading.Tasks.Task<XML_LastReaderUsedForCardHolder> G4TGetLastReaderUsedForCardHolderAsync(XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest)
        {
            return base.Channel.G4TGetLastReaderUsedForCardHolderAsync(lastReaderUsedForCardHolderRequest);
        }

        public XML_LastReaderUsedForCardHolder[] G4TGetLastReadersUsedForCardHolder(XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest)
        {
            return base.Channel.G4TGetLastReadersUsedForCardHolder(lastReadersUsedForCardHolderRequest);
        }

        public System.Threading.Tasks.Task<XML_LastReaderUsedForCardHolder[]> G4TGetLastReadersUsedForCardHolderAsync(XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest)
        {
            return base.Channel.G4TGetLastReadersUsedForCardHolderAsync(lastReadersUsedForCardHolderRequest);
        }

        /// <summary>
        /// This covers a single reader. G4TGetLastCardTransactionsForAReaderGroup has a separate
        /// request type for a reader group, and both return XML_CardTransaction arrays.
        /// </summary>
        public XML_CardTransaction[] G4TGetLastCardTransactionsForAReader(XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest)
        {
            return base.Channel.G4TGetLastCardTransactionsForAReader(lastCardTransactionsForAReaderRequest);
        }

        public System.Threading.Tasks.Task<XML_CardTransaction[]> G4TGetLastCardTransactionsForAReaderAsync(XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest)
        {
            return base.Channel.G4TGetLastCardTransactionsForAReaderAsync(lastCardTransactionsForAReaderRequest);
        }

        public XML_CardTransaction[] G4TGetLastCardTransactionsForAReaderGroup(XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest)
        {
            return base.Channel.G4TGetLastCardTransactionsForAReaderGroup(lastCardTransactionsForAReaderGroupRequest);
        }

        public System.Threading.Tasks.Task<XML_CardTransaction[]> G4TGetLastCardTransactionsForAReaderGroupAsync(XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest)
        {
            return base.Channel.G4TGetLastCardTransactionsForAReaderGroupAsync(lastCardTransactionsForAReaderGroupRequest);
        }

        /// <summary>
        /// Takes a single request rather than an array and returns nothing, so any failure shows up
        /// only as an exception.
        /// </summary>
        public void G4TSendPCDoorControlAccessCommand(XML_PCDoorControlRequest PCDoorControlRequest)
        {
            base.Channel.G4TSendPCDoorControlAccessCommand(PCDoorControlRequest);
        }

        public System.Threading.Tasks.Task G4TSendPCDoorControlAccessCommandAsync(XML_PCDoorControlRequest PCDoorControlRequest)
        {
            return base.Channel.G4TSendPCDoorControlAccessCommandAsync(PCDoorControlRequest);
        }

        /// <summary>
        /// This is the third way to add alarms, alongside G4TAddAlarms and
        /// G4TAddAlarmsWithCommandLine, and it takes XML_ExtendedAlarm items.
        /// </summary>
        public void G4TAddExtendedAlarms(XML_ExtendedAlarm[] alarm)
        {
            base.Channel.G4TAddExtendedAlarms(alarm);
        }

        public System.Threading.Tasks.Task G4TAddExtendedAlarmsAsync(XML_ExtendedAlarm[] alarm)
        {
            return base.Channel.G4TAddExtendedAlarmsAsync(alarm);
        }

        /// <summary>
        /// Like G4TEditFloorGroup and G4TEditAccessCode, this sends one document and returns
        /// nothing.
        /// </summary>
        public void G4TEditReaderGroup(XML_EditReaderGroupDocument EditReaderGroupDocument)
        {
            base.Channel.G4TEditReaderGroup(EditReaderGroupDocument);
        }

        public System.Threading.Tasks.Task G4TEditReaderGroupAsync(XML_EditReaderGroupDocument EditReaderGroupDocument)
        {
            return base.Channel.G4TEditReaderGroupAsync(EditReaderGroupDocument);
        }

        public void G4TEditFloorGroup(XML_EditFloorGroupDocument EditFloorGroupDocument)
        {
            base.Channel.G4TEditFloorGroup(EditFloorGroupDocument);
        }

        public System.Threading.Tasks.Task G4TEditFloorGroupAsync(XML_EditFloorGroupDocument EditFloorGroupDocument)
        {
            return base.Channel.G4TEditFloorGroupAsync(EditFloorGroupDocument);
        }

        public void G4TEditAccessCode(XML_EditAccessCodeDocument EditAccessCodeDocument)
        {
            base.Channel.G4TEditAccessCode(EditAccessCodeDocument);
        }

        public System.Threading.Tasks.Task G4TEditAccessCodeAsync(XML_EditAccessCodeDocument EditAccessCodeDocument)
        {
            return base.Channel.G4TEditAccessCodeAsync(EditAccessCodeDocument);
        }

        /// <summary>
        /// Returns nothing. The result of the rename has to be read back with another call.
        /// </summary>
        public void G4TRename(XML_RenameRequest RenameRequest)
        {
            base.Channel.G4TRename(RenameRequest);
        }

        public System.Threading.Tasks.Task G4TRenameAsync(XML_RenameRequest RenameRequest)
        {
            return base.Channel.G4TRenameAsync(RenameRequest);
        }

        /// <summary>
        /// G4TSetCardHoldersAntipassbackToNeutral takes the same request type, so passing the same
        /// object to the wrong method still compiles.
        /// </summary>
        public void G4TSetCardHoldersAntipassbackZone(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest)
        {
            base.Channel.G4TSetCardHoldersAntipassbackZone(CardholderAntipassbackRequest);
        }

        public System.Threading.Tasks.Task G4TSetCardHoldersAntipassbackZoneAsync(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest)
        {
            return base.Channel.G4TSetCardHoldersAntipassbackZoneAsync(CardholderAntipassbackRequest);
        }

        /// <summary>
        /// Returns the zone information for one cardholder, as supplied by the service. Nothing
        /// here changes that zone.
        /// </summary>
        public XML_CurrentAntiPassbackForCardHolder G4TGetCurrentAntiPassbackZone(XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest)
        {
            return base.Channel.G4TGetCurrentAntiPassbackZone(GetCurrentAntiPassbackZoneRequest);
        }

        public System.Threading.Tasks.Task<XML_CurrentAntiPassbackForCardHolder> G4TGetCurrentAntiPassbackZoneAsync(XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest)
        {
            return base.Channel.G4TGetCurrentAntiPassbackZoneAsync(GetCurrentAntiPassbackZoneRequest);
        }

        /// <summary>
        /// Shares its request type with G4TSetCardHoldersAntipassbackZone, and only the operation
        /// called differs.
        /// </summary>
        public void G4TSetCardHoldersAntipassbackToNeutral(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest)
        {
            base.Channel.G4TSetCardHoldersAntipassbackToNeutral(CardholderAntipassbackRequest);
        }

        public System.Threading.Tasks.Task G4TSetCardHoldersAntipassbackToNeutralAsync(XML_CardholderAntipassbackRequest CardholderAntipassbackRequest)
        {
            return base.Channel.G4TSetCardHoldersAntipassbackToNeutralAsync(CardholderAntipassbackRequest);
        }

        /// <summary>
        /// Returns nothing, so callers learn the outcome only from whether an exception is thrown.
        /// </summary>
        public void G4TVerifyLicense(XML_VerifyLicense verifyLicense)
        {
            base.Channel.G4TVerifyLicense(verifyLicense);
        }

        /// <summary>
        /// This is the async form of G4TVerifyLicense, returning the channel's task unawaited, like
        /// every other async method in this class.
        /// </summary>
        public System.Threading.Tasks.Task G4TVerifyLicenseAsync(XML_VerifyLicense verifyLicense)
        {
            return base.Channel.G4TVerifyLicenseAsync(verifyLicense);
        }
    }
}
