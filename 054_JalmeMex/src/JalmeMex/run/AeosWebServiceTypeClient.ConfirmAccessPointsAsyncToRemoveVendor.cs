/*
 * Exposes the operations of the AeosWebServiceType service contract as ordinary C# methods on a
 * WCF client built on ClientBase. Each operation comes as up to four members that call one another
 * in a fixed chain. A public overload takes the operation's single input as a parameter and wraps
 * it in a new request message. It then calls the explicit interface implementation through a cast,
 * and that implementation passes the message unchanged to the channel that ClientBase owns.
 * Synchronous overloads return one field of the response message, while asynchronous overloads
 * return the Task for the whole response.
 */
namespace JalmeMex.run {
    using System.ComponentModel;
    
    
    public partial class AeosWebServiceTypeClient : System.ServiceModel.ClientBase<AeosWebServiceType>, AeosWebServiceType {
        /// <summary>
        /// Explicit interface implementation of the async confirm operation, hidden from
        /// IntelliSense by the Advanced attribute so that callers see the friendlier overload
        /// below. It is reachable only through an AeosWebServiceType reference, which is why every
        /// public wrapper in this class casts this to the interface before calling. Without the
        /// cast, the call would not bind to this member.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<confirmAccessPointsResponse> AeosWebServiceType.confirmAccessPointsAsync(confirmAccessPoints request) {
            // The request object goes to the channel as is, with no copying, validation or null
            // check here. Whatever Task the channel returns, including a faulted or cancelled one,
            // reaches the caller unchanged.
            return base.Channel.confirmAccessPointsAsync(request);
        }
        
        /// <summary>
        /// Convenience overload that takes only the search info and builds the confirmAccessPoints
        /// message around it. The caller's object is stored by reference, so changes made to it
        /// before the message is serialized would be sent. A null argument is not rejected here and
        /// travels inside the message.
        /// </summary>
        public System.Threading.Tasks.Task<confirmAccessPointsResponse> confirmAccessPointsAsync(UnconfirmedAccessPointSearchInfo UnconfirmedAccessPointSearchInfo2) {
            confirmAccessPoints inValue = new confirmAccessPoints();
            inValue.UnconfirmedAccessPointSearchInfo2 = UnconfirmedAccessPointSearchInfo2;
            // The method is not async and does not await, so it returns the channel's Task
            // directly. An exception thrown synchronously while the channel call starts surfaces
            // here at the call site instead of inside the Task.
            return ((AeosWebServiceType)(this)).confirmAccessPointsAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findEventTypeResponse AeosWebServiceType.findEventType(findEventType request) {
            return base.Channel.findEventType(request);
        }
        
        /// <summary>
        /// Synchronous search: wraps the search criteria, sends them through the explicit
        /// implementation above, and returns just the EventTypeList array from the response. The
        /// array is returned as the response carries it. An empty result can therefore arrive as
        /// null or as an empty array, depending on what the response holds, and the caller should
        /// handle both.
        /// </summary>
        public EventTypeInfo[] findEventType(EventTypeSearchInfo EventTypeSearchInfo) {
            findEventType inValue = new findEventType();
            inValue.EventTypeSearchInfo = EventTypeSearchInfo;
            // The cast reaches the explicit findEventType(findEventType) implementation. Without
            // it, overload resolution on this would look for a public findEventType taking a
            // findEventType message and find none.
            findEventTypeResponse retVal = ((AeosWebServiceType)(this)).findEventType(inValue);
            // retVal is read without a null check. The channel is expected to return a response
            // object, and a null response would throw NullReferenceException on this line.
            return retVal.EventTypeList;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findEventTypeResponse> AeosWebServiceType.findEventTypeAsync(findEventType request) {
            return base.Channel.findEventTypeAsync(request);
        }
        
        /// <summary>
        /// Unlike the synchronous overload, this returns the Task of the full
        /// findEventTypeResponse, not the array. After awaiting it, the caller reads EventTypeList
        /// from the result.
        /// </summary>
        public System.Threading.Tasks.Task<findEventTypeResponse> findEventTypeAsync(EventTypeSearchInfo EventTypeSearchInfo) {
            findEventType inValue = new findEventType();
            inValue.EventTypeSearchInfo = EventTypeSearchInfo;
            return ((AeosWebServiceType)(this)).findEventTypeAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findCountZoneCountGroupAmountResponse AeosWebServiceType.findCountZoneCountGroupAmount(findCountZoneCountGroupAmount request) {
            return base.Channel.findCountZoneCountGroupAmount(request);
        }
        
        /// <summary>
        /// Takes a count zone id as a plain long, with no range check, so 0 or negative ids are
        /// sent as given. For example, findCountZoneCountGroupAmount(42) builds a message whose
        /// CountZoneIdAmount is 42, sends it synchronously, and returns the response's
        /// CountZoneCountGroupAmountResult object.
        /// </summary>
        public CountZoneCountGroupAmountInfo findCountZoneCountGroupAmount(long CountZoneIdAmount) {
            findCountZoneCountGroupAmount inValue = new findCountZoneCountGroupAmount();
            inValue.CountZoneIdAmount = CountZoneIdAmount;
            findCountZoneCountGroupAmountResponse retVal = ((AeosWebServiceType)(this)).findCountZoneCountGroupAmount(inValue);
            // Only this one field of the response is handed back. Any other data the response
            // message carries stays inside retVal and is dropped.
            return retVal.CountZoneCountGroupAmountResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCountZoneCountGroupAmountResponse> AeosWebServiceType.findCountZoneCountGroupAmountAsync(findCountZoneCountGroupAmount request) {
            return base.Channel.findCountZoneCountGroupAmountAsync(request);
        }
        
        /// <summary>
        /// Async twin of the amount lookup. The id is copied into the message before the call
        /// starts, so later changes to the caller's variable cannot affect the request.
        /// </summary>
        public System.Threading.Tasks.Task<findCountZoneCountGroupAmountResponse> findCountZoneCountGroupAmountAsync(long CountZoneIdAmount) {
            findCountZoneCountGroupAmount inValue = new findCountZoneCountGroupAmount();
            inValue.CountZoneIdAmount = CountZoneIdAmount;
            return ((AeosWebServiceType)(this)).findCountZoneCountGroupAmountAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        removeDayTimeScheduleResponse AeosWebServiceType.removeDayTimeSchedule(removeDayTimeSchedule request) {
            return base.Channel.removeDayTimeSchedule(request);
        }
        
        /// <summary>
        /// The return type is object because the response's RemoveResult field is exposed as
        /// object. Callers must inspect or cast it themselves; this wrapper does not interpret it
        /// or turn it into a success flag.
        /// </summary>
        public object removeDayTimeSchedule(long DayTimeScheduleId) {
            removeDayTimeSchedule inValue = new removeDayTimeSchedule();
            inValue.DayTimeScheduleId = DayTimeScheduleId;
            removeDayTimeScheduleResponse retVal = ((AeosWebServiceType)(this)).removeDayTimeSchedule(inValue);
            // Returns the raw RemoveResult. A removal the server refuses shows up either as an
            // exception from the channel call above or in whatever this field contains, and this
            // method does not tell the two apart.
            return retVal.RemoveResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeDayTimeScheduleResponse> AeosWebServiceType.removeDayTimeScheduleAsync(removeDayTimeSchedule request) {
            return base.Channel.removeDayTimeScheduleAsync(request);
        }
        
        /// <summary>
        /// Returns the Task of the whole removeDayTimeScheduleResponse. The caller reads
        /// RemoveResult after awaiting, so the result is not unwrapped as in the synchronous
        /// overload.
        /// </summary>
        public System.Threading.Tasks.Task<removeDayTimeScheduleResponse> removeDayTimeScheduleAsync(long DayTimeScheduleId) {
            removeDayTimeSchedule inValue = new removeDayTimeSchedule();
            inValue.DayTimeScheduleId = DayTimeScheduleId;
            return ((AeosWebServiceType)(this)).removeDayTimeScheduleAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        changePermitResponse AeosWebServiceType.changePermit(changePermit request) {
            return base.Channel.changePermit(request);
        }
        
        /// <summary>
        /// Sends the caller's PermitInfo as the change and returns the PermitResult from the
        /// response. That result is a separate object from the argument, so the caller should use
        /// the returned instance to see the state the service reports after the change.
        /// </summary>
        public PermitInfo changePermit(PermitInfo PermitChange) {
            changePermit inValue = new changePermit();
            inValue.PermitChange = PermitChange;
            changePermitResponse retVal = ((AeosWebServiceType)(this)).changePermit(inValue);
            return retVal.PermitResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changePermitResponse> AeosWebServiceType.changePermitAsync(changePermit request) {
            return base.Channel.changePermitAsync(request);
        }
        
        /// <summary>
        /// Async form of the permit change. The same PermitInfo instance is placed in the message,
        /// and nothing is copied or checked before the channel call starts.
        /// </summary>
        public System.Threading.Tasks.Task<changePermitResponse> changePermitAsync(PermitInfo PermitChange) {
            changePermit inValue = new changePermit();
            inValue.PermitChange = PermitChange;
            return ((AeosWebServiceType)(this)).changePermitAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findSecurityLevelTypeResponse AeosWebServiceType.findSecurityLevelType(findSecurityLevelType request) {
            return base.Channel.findSecurityLevelType(request);
        }
        
        /// <summary>
        /// Returns the SecurityLevelTypeList array from the response. The search criteria object is
        /// passed through untouched, so a null criteria object is sent as null and its meaning is
        /// left to the service.
        /// </summary>
        public SecurityLevelTypeInfo[] findSecurityLevelType(SecurityLevelTypeSearchInfo SecurityLevelTypeSearchInfo) {
            findSecurityLevelType inValue = new findSecurityLevelType();
            inValue.SecurityLevelTypeSearchInfo = SecurityLevelTypeSearchInfo;
            findSecurityLevelTypeResponse retVal = ((AeosWebServiceType)(this)).findSecurityLevelType(inValue);
            return retVal.SecurityLevelTypeList;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findSecurityLevelTypeResponse> AeosWebServiceType.findSecurityLevelTypeAsync(findSecurityLevelType request) {
            return base.Channel.findSecurityLevelTypeAsync(request);
        }
        
        /// <summary>
        /// Builds a fresh request message on every call, so concurrent calls never share a message
        /// object. The arguments they carry may still be shared instances, though.
        /// </summary>
        public System.Threading.Tasks.Task<findSecurityLevelTypeResponse> findSecurityLevelTypeAsync(SecurityLevelTypeSearchInfo SecurityLevelTypeSearchInfo) {
            findSecurityLevelType inValue = new findSecurityLevelType();
            inValue.SecurityLevelTypeSearchInfo = SecurityLevelTypeSearchInfo;
            return ((AeosWebServiceType)(this)).findSecurityLevelTypeAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findAreaResponse AeosWebServiceType.findArea(findArea request) {
            return base.Channel.findArea(request);
        }
        
        /// <summary>
        /// The search criteria here are typed as AreaInfo, the same type as the results, not as a
        /// separate search-info type. The wrapper only stores the object in AreaSearchInfo and
        /// returns the AreaList array.
        /// </summary>
        public AreaInfo[] findArea(AreaInfo AreaSearchInfo) {
            findArea inValue = new findArea();
            inValue.AreaSearchInfo = AreaSearchInfo;
            findAreaResponse retVal = ((AeosWebServiceType)(this)).findArea(inValue);
            return retVal.AreaList;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findAreaResponse> AeosWebServiceType.findAreaAsync(findArea request) {
            return base.Channel.findAreaAsync(request);
        }
        
        /// <summary>
        /// Async area search. Awaiting the returned Task yields a findAreaResponse, and the
        /// matching areas sit in its AreaList field.
        /// </summary>
        public System.Threading.Tasks.Task<findAreaResponse> findAreaAsync(AreaInfo AreaSearchInfo) {
            findArea inValue = new findArea();
            inValue.AreaSearchInfo = AreaSearchInfo;
            return ((AeosWebServiceType)(this)).findAreaAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findCountZoneCountGroupConfigurationResponse AeosWebServiceType.findCountZoneCountGroupConfiguration(findCountZoneCountGroupConfiguration request) {
            return base.Channel.findCountZoneCountGroupConfiguration(request);
        }
        
        /// <summary>
        /// Same shape as the amount lookup but for configuration. For example,
        /// findCountZoneCountGroupConfiguration(7) sends CountZoneIdConfiguration 7 and returns
        /// CountZoneCountGroupConfigurationResult from the response.
        /// </summary>
        public CountZoneCountGroupConfigurationInfo findCountZoneCountGroupConfiguration(long CountZoneIdConfiguration) {
            findCountZoneCountGroupConfiguration inValue = new findCountZoneCountGroupConfiguration();
            inValue.CountZoneIdConfiguration = CountZoneIdConfiguration;
            findCountZoneCountGroupConfigurationResponse retVal = ((AeosWebServiceType)(this)).findCountZoneCountGroupConfiguration(inValue);
            return retVal.CountZoneCountGroupConfigurationResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCountZoneCountGroupConfigurationResponse> AeosWebServiceType.findCountZoneCountGroupConfigurationAsync(findCountZoneCountGroupConfiguration request) {
            return base.Channel.findCountZoneCountGroupConfigurationAsync(request);
        }
        
        /// <summary>
        /// The id is boxed into a new message per call. The Task completes when the channel
        /// finishes the exchange, and faults appear when it is awaited.
        /// </summary>
        public System.Threading.Tasks.Task<findCountZoneCountGroupConfigurationResponse> findCountZoneCountGroupConfigurationAsync(long CountZoneIdConfiguration) {
            findCountZoneCountGroupConfiguration inValue = new findCountZoneCountGroupConfiguration();
            inValue.CountZoneIdConfiguration = CountZoneIdConfiguration;
            return ((AeosWebServiceType)(this)).findCountZoneCountGroupConfigurationAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findFreeFieldDefinitionResponse AeosWebServiceType.findFreeFieldDefinition(findFreeFieldDefinition request) {
            return base.Channel.findFreeFieldDefinition(request);
        }
        
        /// <summary>
        /// Returns the FreeFieldDefinitionList array from the response, with the criteria passed
        /// through unchanged. The order of elements is whatever order the response message carries.
        /// </summary>
        public FreeFieldDefinitionInfo[] findFreeFieldDefinition(FreeFieldDefinitionSearchInfo FreeFieldDefinitionSearchInfo) {
            findFreeFieldDefinition inValue = new findFreeFieldDefinition();
            inValue.FreeFieldDefinitionSearchInfo = FreeFieldDefinitionSearchInfo;
            findFreeFieldDefinitionResponse retVal = ((AeosWebServiceType)(this)).findFreeFieldDefinition(inValue);
            return retVal.FreeFieldDefinitionList;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findFreeFieldDefinitionResponse> AeosWebServiceType.findFreeFieldDefinitionAsync(findFreeFieldDefinition request) {
            return base.Channel.findFreeFieldDefinitionAsync(request);
        }
        
        /// <summary>
        /// Async free-field definition search that returns the complete response message. The list
        /// is read from FreeFieldDefinitionList after the await.
        /// </summary>
        public System.Threading.Tasks.Task<findFreeFieldDefinitionResponse> findFreeFieldDefinitionAsync(FreeFieldDefinitionSearchInfo FreeFieldDefinitionSearchInfo) {
            findFreeFieldDefinition inValue = new findFreeFieldDefinition();
            inValue.FreeFieldDefinitionSearchInfo = FreeFieldDefinitionSearchInfo;
            return ((AeosWebServiceType)(this)).findFreeFieldDefinitionAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        addContractorResponse AeosWebServiceType.addContractor(addContractor request) {
            return base.Channel.addContractor(request);
        }
        
        /// <summary>
        /// Add operation: sends the caller's ContractorInfo and returns ContractorResult. The
        /// returned object comes from the response, so any values filled in on the service side
        /// appear there and not in the argument.
        /// </summary>
        public ContractorInfo addContractor(ContractorInfo ContractorAdd) {
            addContractor inValue = new addContractor();
            inValue.ContractorAdd = ContractorAdd;
            addContractorResponse retVal = ((AeosWebServiceType)(this)).addContractor(inValue);
            return retVal.ContractorResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addContractorResponse> AeosWebServiceType.addContractorAsync(addContractor request) {
            return base.Channel.addContractorAsync(request);
        }
        
        /// <summary>
        /// Async add. Calling this twice with the same ContractorInfo sends two separate requests,
        /// because this code does no de-duplication.
        /// </summary>
        public System.Threading.Tasks.Task<addContractorResponse> addContractorAsync(ContractorInfo ContractorAdd) {
            addContractor inValue = new addContractor();
            inValue.ContractorAdd = ContractorAdd;
            return ((AeosWebServiceType)(this)).addContractorAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        removePermitResponse AeosWebServiceType.removePermit(removePermit request) {
            return base.Channel.removePermit(request);
        }
        
        /// <summary>
        /// Removes by id and returns the untyped RemoveResult, following the same pattern as the
        /// other remove methods in this class.
        /// </summary>
        public object removePermit(long PermitId) {
            removePermit inValue = new removePermit();
            inValue.PermitId = PermitId;
            removePermitResponse retVal = ((AeosWebServiceType)(this)).removePermit(inValue);
            return retVal.RemoveResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removePermitResponse> AeosWebServiceType.removePermitAsync(removePermit request) {
            return base.Channel.removePermitAsync(request);
        }
        
        /// <summary>
        /// Async permit removal that returns the Task of the whole response. An id of 0 or below is
        /// forwarded unchanged, because no check is made here.
        /// </summary>
        public System.Threading.Tasks.Task<removePermitResponse> removePermitAsync(long PermitId) {
            removePermit inValue = new removePermit();
            inValue.PermitId = PermitId;
            return ((AeosWebServiceType)(this)).removePermitAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        resetCarrierSpecialResponse AeosWebServiceType.resetCarrierSpecial(resetCarrierSpecial request) {
            return base.Channel.resetCarrierSpecial(request);
        }
        
        /// <summary>
        /// Takes a carrier id and returns the CarrierStateResult from the response. blockCarrier
        /// later in this class uses the same return type, so the two operations can be compared
        /// through one state object.
        /// </summary>
        public CarrierStateInfo resetCarrierSpecial(long CarrierIdResetSpecial) {
            resetCarrierSpecial inValue = new resetCarrierSpecial();
            inValue.CarrierIdResetSpecial = CarrierIdResetSpecial;
            resetCarrierSpecialResponse retVal = ((AeosWebServiceType)(this)).resetCarrierSpecial(inValue);
            return retVal.CarrierStateResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<resetCarrierSpecialResponse> AeosWebServiceType.resetCarrierSpecialAsync(resetCarrierSpecial request) {
            return base.Channel.resetCarrierSpecialAsync(request);
        }
        
        /// <summary>
        /// Async reset. The long id is written into a new resetCarrierSpecial message before the
        /// call, and the Task yields the full resetCarrierSpecialResponse.
        /// </summary>
        public System.Threading.Tasks.Task<resetCarrierSpecialResponse> resetCarrierSpecialAsync(long CarrierIdResetSpecial) {
            resetCarrierSpecial inValue = new resetCarrierSpecial();
            inValue.CarrierIdResetSpecial = CarrierIdResetSpecial;
            return ((AeosWebServiceType)(this)).resetCarrierSpecialAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findSecurityLevelScenarioResponse AeosWebServiceType.findSecurityLevelScenario(findSecurityLevelScenario request) {
            return base.Channel.findSecurityLevelScenario(request);
        }
        
        /// <summary>
        /// Scenario search: wraps the criteria, calls through the interface cast, and returns
        /// SecurityLevelScenarioList as received.
        /// </summary>
        public SecurityLevelScenarioInfo[] findSecurityLevelScenario(SecurityLevelScenarioSearchInfo SecurityLevelScenarioSearchInfo) {
            findSecurityLevelScenario inValue = new findSecurityLevelScenario();
            inValue.SecurityLevelScenarioSearchInfo = SecurityLevelScenarioSearchInfo;
            findSecurityLevelScenarioResponse retVal = ((AeosWebServiceType)(this)).findSecurityLevelScenario(inValue);
            return retVal.SecurityLevelScenarioList;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findSecurityLevelScenarioResponse> AeosWebServiceType.findSecurityLevelScenarioAsync(findSecurityLevelScenario request) {
            return base.Channel.findSecurityLevelScenarioAsync(request);
        }
        
        /// <summary>
        /// Async scenario search, with the same criteria-in, whole-response-out pattern as the
        /// other async overloads.
        /// </summary>
        public System.Threading.Tasks.Task<findSecurityLevelScenarioResponse> findSecurityLevelScenarioAsync(SecurityLevelScenarioSearchInfo SecurityLevelScenarioSearchInfo) {
            findSecurityLevelScenario inValue = new findSecurityLevelScenario();
            inValue.SecurityLevelScenarioSearchInfo = SecurityLevelScenarioSearchInfo;
            return ((AeosWebServiceType)(this)).findSecurityLevelScenarioAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findCarrierVerificationResponse AeosWebServiceType.findCarrierVerification(findCarrierVerification request) {
            return base.Channel.findCarrierVerification(request);
        }
        
        /// <summary>
        /// Looks up verifications for one carrier id and returns the VerificationList array. For
        /// example, findCarrierVerification(1001) sends CarrierIdVerification 1001 and returns
        /// whatever array the response holds, which may be null.
        /// </summary>
        public VerificationInfo[] findCarrierVerification(long CarrierIdVerification) {
            findCarrierVerification inValue = new findCarrierVerification();
            inValue.CarrierIdVerification = CarrierIdVerification;
            findCarrierVerificationResponse retVal = ((AeosWebServiceType)(this)).findCarrierVerification(inValue);
            return retVal.VerificationList;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierVerificationResponse> AeosWebServiceType.findCarrierVerificationAsync(findCarrierVerification request) {
            return base.Channel.findCarrierVerificationAsync(request);
        }
        
        /// <summary>
        /// Async verification lookup. The caller reads VerificationList from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierVerificationResponse> findCarrierVerificationAsync(long CarrierIdVerification) {
            findCarrierVerification inValue = new findCarrierVerification();
            inValue.CarrierIdVerification = CarrierIdVerification;
            return ((AeosWebServiceType)(this)).findCarrierVerificationAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        changeSecurityLevelTypeResponse AeosWebServiceType.changeSecurityLevelType(changeSecurityLevelType request) {
            return base.Channel.changeSecurityLevelType(request);
        }
        
        /// <summary>
        /// Sends the changed security level type and returns SecurityLevelTypeResult from the
        /// response. The argument and the result have the same type but are separate objects.
        /// </summary>
        public SecurityLevelTypeInfo changeSecurityLevelType(SecurityLevelTypeInfo SecurityLevelTypeChange) {
            changeSecurityLevelType inValue = new changeSecurityLevelType();
            inValue.SecurityLevelTypeChange = SecurityLevelTypeChange;
            changeSecurityLevelTypeResponse retVal = ((AeosWebServiceType)(this)).changeSecurityLevelType(inValue);
            return retVal.SecurityLevelTypeResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeSecurityLevelTypeResponse> AeosWebServiceType.changeSecurityLevelTypeAsync(changeSecurityLevelType request) {
            return base.Channel.changeSecurityLevelTypeAsync(request);
        }
        
        /// <summary>
        /// Async change. The message holds a reference to the caller's object until it is
        /// serialized by the channel.
        /// </summary>
        public System.Threading.Tasks.Task<changeSecurityLevelTypeResponse> changeSecurityLevelTypeAsync(SecurityLevelTypeInfo SecurityLevelTypeChange) {
            changeSecurityLevelType inValue = new changeSecurityLevelType();
            inValue.SecurityLevelTypeChange = SecurityLevelTypeChange;
            return ((AeosWebServiceType)(this)).changeSecurityLevelTypeAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        changeDayTimeScheduleResponse AeosWebServiceType.changeDayTimeSchedule(changeDayTimeSchedule request) {
            return base.Channel.changeDayTimeSchedule(request);
        }
        
        /// <summary>
        /// Change operation for a day/time schedule that returns DayTimeScheduleResult. It pairs
        /// with removeDayTimeSchedule above, which takes only the id.
        /// </summary>
        public DayTimeScheduleInfo changeDayTimeSchedule(DayTimeScheduleInfo DayTimeScheduleChange) {
            changeDayTimeSchedule inValue = new changeDayTimeSchedule();
            inValue.DayTimeScheduleChange = DayTimeScheduleChange;
            changeDayTimeScheduleResponse retVal = ((AeosWebServiceType)(this)).changeDayTimeSchedule(inValue);
            return retVal.DayTimeScheduleResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeDayTimeScheduleResponse> AeosWebServiceType.changeDayTimeScheduleAsync(changeDayTimeSchedule request) {
            return base.Channel.changeDayTimeScheduleAsync(request);
        }
        
        /// <summary>
        /// Async schedule change that returns the Task of changeDayTimeScheduleResponse without
        /// unwrapping it.
        /// </summary>
        public System.Threading.Tasks.Task<changeDayTimeScheduleResponse> changeDayTimeScheduleAsync(DayTimeScheduleInfo DayTimeScheduleChange) {
            changeDayTimeSchedule inValue = new changeDayTimeSchedule();
            inValue.DayTimeScheduleChange = DayTimeScheduleChange;
            return ((AeosWebServiceType)(this)).changeDayTimeScheduleAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findLogTypeResponse AeosWebServiceType.findLogType(findLogType request) {
            return base.Channel.findLogType(request);
        }
        
        /// <summary>
        /// Log type search that returns the LogTypeList array from the response.
        /// </summary>
        public LogTypeInfo[] findLogType(LogTypeSearchInfo LogTypeSearchInfo) {
            findLogType inValue = new findLogType();
            inValue.LogTypeSearchInfo = LogTypeSearchInfo;
            findLogTypeResponse retVal = ((AeosWebServiceType)(this)).findLogType(inValue);
            return retVal.LogTypeList;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findLogTypeResponse> AeosWebServiceType.findLogTypeAsync(findLogType request) {
            return base.Channel.findLogTypeAsync(request);
        }
        
        /// <summary>
        /// Async log type search with the same forwarding chain: new message, cast to the
        /// interface, then base.Channel.
        /// </summary>
        public System.Threading.Tasks.Task<findLogTypeResponse> findLogTypeAsync(LogTypeSearchInfo LogTypeSearchInfo) {
            findLogType inValue = new findLogType();
            inValue.LogTypeSearchInfo = LogTypeSearchInfo;
            return ((AeosWebServiceType)(this)).findLogTypeAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        addRegionResponse AeosWebServiceType.addRegion(addRegion request) {
            return base.Channel.addRegion(request);
        }
        
        /// <summary>
        /// Add operation for a region that returns RegionResult from the response, not the
        /// RegionInfo that was passed in.
        /// </summary>
        public RegionInfo addRegion(RegionInfo RegionAdd) {
            addRegion inValue = new addRegion();
            inValue.RegionAdd = RegionAdd;
            addRegionResponse retVal = ((AeosWebServiceType)(this)).addRegion(inValue);
            return retVal.RegionResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addRegionResponse> AeosWebServiceType.addRegionAsync(addRegion request) {
            return base.Channel.addRegionAsync(request);
        }
        
        /// <summary>
        /// Async region add. A synchronous exception from starting the channel call is thrown here
        /// and is not captured in the Task.
        /// </summary>
        public System.Threading.Tasks.Task<addRegionResponse> addRegionAsync(RegionInfo RegionAdd) {
            addRegion inValue = new addRegion();
            inValue.RegionAdd = RegionAdd;
            return ((AeosWebServiceType)(this)).addRegionAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        removeEntranceGroupResponse AeosWebServiceType.removeEntranceGroup(removeEntranceGroup request) {
            return base.Channel.removeEntranceGroup(request);
        }
        
        /// <summary>
        /// Removes an entrance group by id and returns the raw RemoveResult object.
        /// </summary>
        public object removeEntranceGroup(long EntranceGroupId) {
            removeEntranceGroup inValue = new removeEntranceGroup();
            inValue.EntranceGroupId = EntranceGroupId;
            removeEntranceGroupResponse retVal = ((AeosWebServiceType)(this)).removeEntranceGroup(inValue);
            return retVal.RemoveResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeEntranceGroupResponse> AeosWebServiceType.removeEntranceGroupAsync(removeEntranceGroup request) {
            return base.Channel.removeEntranceGroupAsync(request);
        }
        
        /// <summary>
        /// Async removal of an entrance group. The caller reads RemoveResult from the awaited
        /// response.
        /// </summary>
        public System.Threading.Tasks.Task<removeEntranceGroupResponse> removeEntranceGroupAsync(long EntranceGroupId) {
            removeEntranceGroup inValue = new removeEntranceGroup();
            inValue.EntranceGroupId = EntranceGroupId;
            return ((AeosWebServiceType)(this)).removeEntranceGroupAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        removeCarrierImageResponse AeosWebServiceType.removeCarrierImage(removeCarrierImage request) {
            return base.Channel.removeCarrierImage(request);
        }
        
        /// <summary>
        /// Despite the removal, this returns a CarrierImageInfo taken from the response's
        /// CarrierImagesResult field, not an untyped RemoveResult as the id-based remove methods
        /// do. The argument is a CarrierImageRemove object, not a bare id.
        /// </summary>
        public CarrierImageInfo removeCarrierImage(CarrierImageRemove CarrierImageRemove) {
            removeCarrierImage inValue = new removeCarrierImage();
            inValue.CarrierImageRemove = CarrierImageRemove;
            removeCarrierImageResponse retVal = ((AeosWebServiceType)(this)).removeCarrierImage(inValue);
            return retVal.CarrierImagesResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeCarrierImageResponse> AeosWebServiceType.removeCarrierImageAsync(removeCarrierImage request) {
            return base.Channel.removeCarrierImageAsync(request);
        }
        
        /// <summary>
        /// Async image removal that yields the full removeCarrierImageResponse, with
        /// CarrierImagesResult inside it.
        /// </summary>
        public System.Threading.Tasks.Task<removeCarrierImageResponse> removeCarrierImageAsync(CarrierImageRemove CarrierImageRemove) {
            removeCarrierImage inValue = new removeCarrierImage();
            inValue.CarrierImageRemove = CarrierImageRemove;
            return ((AeosWebServiceType)(this)).removeCarrierImageAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        changeSecurityLevelTemplateResponse AeosWebServiceType.changeSecurityLevelTemplate(changeSecurityLevelTemplate request) {
            return base.Channel.changeSecurityLevelTemplate(request);
        }
        
        /// <summary>
        /// Template change that returns SecurityLevelTemplateResult, following the same pattern as
        /// changeSecurityLevelType.
        /// </summary>
        public SecurityLevelTemplateInfo changeSecurityLevelTemplate(SecurityLevelTemplateInfo SecurityLevelTemplateChange) {
            changeSecurityLevelTemplate inValue = new changeSecurityLevelTemplate();
            inValue.SecurityLevelTemplateChange = SecurityLevelTemplateChange;
            changeSecurityLevelTemplateResponse retVal = ((AeosWebServiceType)(this)).changeSecurityLevelTemplate(inValue);
            return retVal.SecurityLevelTemplateResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeSecurityLevelTemplateResponse> AeosWebServiceType.changeSecurityLevelTemplateAsync(changeSecurityLevelTemplate request) {
            return base.Channel.changeSecurityLevelTemplateAsync(request);
        }
        
        /// <summary>
        /// Async template change. The message is built on each call, and the caller's template
        /// object is referenced, not cloned.
        /// </summary>
        public System.Threading.Tasks.Task<changeSecurityLevelTemplateResponse> changeSecurityLevelTemplateAsync(SecurityLevelTemplateInfo SecurityLevelTemplateChange) {
            changeSecurityLevelTemplate inValue = new changeSecurityLevelTemplate();
            inValue.SecurityLevelTemplateChange = SecurityLevelTemplateChange;
            return ((AeosWebServiceType)(this)).changeSecurityLevelTemplateAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        addEntranceGroupResponse AeosWebServiceType.addEntranceGroup(addEntranceGroup request) {
            return base.Channel.addEntranceGroup(request);
        }
        
        /// <summary>
        /// Add operation for an entrance group that returns EntranceGroupResult. It is the
        /// counterpart of removeEntranceGroup, which takes only an id.
        /// </summary>
        public EntranceGroupInfo addEntranceGroup(EntranceGroupInfo EntranceGroupAdd) {
            addEntranceGroup inValue = new addEntranceGroup();
            inValue.EntranceGroupAdd = EntranceGroupAdd;
            addEntranceGroupResponse retVal = ((AeosWebServiceType)(this)).addEntranceGroup(inValue);
            return retVal.EntranceGroupResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addEntranceGroupResponse> AeosWebServiceType.addEntranceGroupAsync(addEntranceGroup request) {
            return base.Channel.addEntranceGroupAsync(request);
        }
        
        /// <summary>
        /// Async add of an entrance group that returns the Task of the whole response message.
        /// </summary>
        public System.Threading.Tasks.Task<addEntranceGroupResponse> addEntranceGroupAsync(EntranceGroupInfo EntranceGroupAdd) {
            addEntranceGroup inValue = new addEntranceGroup();
            inValue.EntranceGroupAdd = EntranceGroupAdd;
            return ((AeosWebServiceType)(this)).addEntranceGroupAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        changeAccessPointResponse AeosWebServiceType.changeAccessPoint(changeAccessPoint request) {
            return base.Channel.changeAccessPoint(request);
        }
        
        /// <summary>
        /// Takes an AccessPointChange object, not an AccessPointInfo, yet returns AccessPointInfo
        /// from AccessPointResult. The input and output types differ for this operation.
        /// </summary>
        public AccessPointInfo changeAccessPoint(AccessPointChange AccessPointChange) {
            changeAccessPoint inValue = new changeAccessPoint();
            inValue.AccessPointChange = AccessPointChange;
            changeAccessPointResponse retVal = ((AeosWebServiceType)(this)).changeAccessPoint(inValue);
            return retVal.AccessPointResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeAccessPointResponse> AeosWebServiceType.changeAccessPointAsync(changeAccessPoint request) {
            return base.Channel.changeAccessPointAsync(request);
        }
        
        /// <summary>
        /// Async access point change. The caller gets changeAccessPointResponse and reads
        /// AccessPointResult from it.
        /// </summary>
        public System.Threading.Tasks.Task<changeAccessPointResponse> changeAccessPointAsync(AccessPointChange AccessPointChange) {
            changeAccessPoint inValue = new changeAccessPoint();
            inValue.AccessPointChange = AccessPointChange;
            return ((AeosWebServiceType)(this)).changeAccessPointAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        blockCarrierResponse AeosWebServiceType.blockCarrier(blockCarrier request) {
            return base.Channel.blockCarrier(request);
        }
        
        /// <summary>
        /// The parameter is named CarrierIdBlock but holds a CarrierBlockData object, and it is
        /// stored in the message field of the same name. The result is CarrierStateResult, the same
        /// state type that resetCarrierSpecial returns.
        /// </summary>
        public CarrierStateInfo blockCarrier(CarrierBlockData CarrierIdBlock) {
            blockCarrier inValue = new blockCarrier();
            inValue.CarrierIdBlock = CarrierIdBlock;
            blockCarrierResponse retVal = ((AeosWebServiceType)(this)).blockCarrier(inValue);
            return retVal.CarrierStateResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<blockCarrierResponse> AeosWebServiceType.blockCarrierAsync(blockCarrier request) {
            return base.Channel.blockCarrierAsync(request);
        }
        
        /// <summary>
        /// Async block. The CarrierBlockData reference is placed in a fresh blockCarrier message,
        /// and the Task yields blockCarrierResponse.
        /// </summary>
        public System.Threading.Tasks.Task<blockCarrierResponse> blockCarrierAsync(CarrierBlockData CarrierIdBlock) {
            blockCarrier inValue = new blockCarrier();
            inValue.CarrierIdBlock = CarrierIdBlock;
            return ((AeosWebServiceType)(this)).blockCarrierAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        findCarrierPresenceResponse AeosWebServiceType.findCarrierPresence(findCarrierPresence request) {
            return base.Channel.findCarrierPresence(request);
        }
        
        /// <summary>
        /// The only wrapper here that returns a value type. It hands back the response's
        /// CarrierPresence bool directly, so no null result can reach the caller, though a null
        /// response would still throw when the field is read.
        /// </summary>
        public bool findCarrierPresence(long CarrierId) {
            findCarrierPresence inValue = new findCarrierPresence();
            inValue.CarrierId = CarrierId;
            findCarrierPresenceResponse retVal = ((AeosWebServiceType)(this)).findCarrierPresence(inValue);
            // The bool is returned exactly as the response holds it. This wrapper adds no default
            // and no caching, so each call makes a fresh round trip.
            return retVal.CarrierPresence;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierPresenceResponse> AeosWebServiceType.findCarrierPresenceAsync(findCarrierPresence request) {
            return base.Channel.findCarrierPresenceAsync(request);
        }
        
        /// <summary>
        /// Async presence check. After awaiting, the caller reads CarrierPresence from
        /// findCarrierPresenceResponse.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierPresenceResponse> findCarrierPresenceAsync(long CarrierId) {
            findCarrierPresence inValue = new findCarrierPresence();
            inValue.CarrierId = CarrierId;
            return ((AeosWebServiceType)(this)).findCarrierPresenceAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        removeVendorResponse AeosWebServiceType.removeVendor(removeVendor request) {
            return base.Channel.removeVendor(request);
        }
        
        /// <summary>
        /// Removes a vendor by id and returns the untyped RemoveResult. For example,
        /// removeVendor(5) sends VendorId 5 and returns whatever object the response's RemoveResult
        /// field holds.
        /// </summary>
        public object removeVendor(long VendorId) {
            removeVendor inValue = new removeVendor();
            inValue.VendorId = VendorId;
            removeVendorResponse retVal = ((AeosWebServiceType)(this)).removeVendor(inValue);
            return retVal.RemoveResult;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeVendorResponse> AeosWebServiceType.removeVendorAsync(removeVendor request) {
            // Hands the removeVendor message straight to the channel and returns its Task.
            // Exceptions from starting the call are thrown here, and later failures surface when
            // the Task is awaited.
            return base.Channel.removeVendorAsync(request);
        }
    }
}
