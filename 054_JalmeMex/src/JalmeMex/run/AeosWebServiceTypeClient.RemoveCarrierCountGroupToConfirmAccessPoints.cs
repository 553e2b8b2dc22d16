/*
 * Wraps a set of remote service operations for callers, passing each one through the WCF channel
 * that ClientBase holds for this client. Each operation gets up to four members: an explicit
 * interface member that takes the request message and hands it straight to base.Channel, and a
 * public member of the same name that builds that request from one argument. The public member
 * then calls the explicit one by casting this to AeosWebServiceType, and the synchronous form
 * returns a single field of the response. The async public members build the request the same way
 * but return the channel's task for the whole response message, so callers read the result field
 * themselves. Every public member creates a fresh request object, and the only state shared across
 * calls is the channel held by the base class.
 */
namespace JalmeMex.run {
    public partial class AeosWebServiceTypeClient : System.ServiceModel.ClientBase<AeosWebServiceType>, AeosWebServiceType {
        /// <summary>
        /// Explicit implementation of the contract member, so it can be called only through an
        /// AeosWebServiceType reference; that is why the public wrapper below casts this first. The
        /// attribute marks the member Advanced, which lets editors hide it from completion lists.
        /// The body passes the finished request message to the channel and returns the response
        /// message unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeCarrierCountGroupResponse AeosWebServiceType.removeCarrierCountGroup(removeCarrierCountGroup request) {
            // base.Channel is the channel object ClientBase holds for this client. Once that
            // channel has faulted, further calls through it throw, so retry logic has to create a
            // new client rather than call again on this one.
            return base.Channel.removeCarrierCountGroup(request);
        }
        
        /// <summary>
        /// Simpler entry point for the same operation. The caller supplies only the payload and
        /// receives the long[] held in CarrierCountGroupResult, so the request and response message
        /// classes never appear in calling code.
        /// </summary>
        public long[] removeCarrierCountGroup(CarrierIdRemoveCountGroup CarrierIdRemoveCountGroup) {
            // A new request message is created on every call, so two calls never share a request
            // object. The argument is stored in it as given; nothing here checks it for null.
            removeCarrierCountGroup inValue = new removeCarrierCountGroup();
            inValue.CarrierIdRemoveCountGroup = CarrierIdRemoveCountGroup;
            // The cast matters. Without it the name resolves only to the public overloads, none of
            // which takes a removeCarrierCountGroup message, so the explicit member and the
            // channel behind it would not be reached. Any exception the channel raises, such as a
            // WCF fault or communication error, leaves this method uncaught.
            removeCarrierCountGroupResponse retVal = ((AeosWebServiceType)(this)).removeCarrierCountGroup(inValue);
            // Only this one field of the response is returned; anything else the response message
            // carries is dropped here.
            return retVal.CarrierCountGroupResult;
        }
        
        /// <summary>
        /// Asynchronous counterpart of the explicit member. It returns the channel's task directly
        /// without await, so it adds no continuation of its own.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeCarrierCountGroupResponse> AeosWebServiceType.removeCarrierCountGroupAsync(removeCarrierCountGroup request) {
            return base.Channel.removeCarrierCountGroupAsync(request);
        }
        
        /// <summary>
        /// Unlike the synchronous wrapper, this returns a task for the whole response message and
        /// does not unwrap CarrierCountGroupResult. The caller must await it and read that field,
        /// for example (await client.removeCarrierCountGroupAsync(x)).CarrierCountGroupResult.
        /// </summary>
        public System.Threading.Tasks.Task<removeCarrierCountGroupResponse> removeCarrierCountGroupAsync(CarrierIdRemoveCountGroup CarrierIdRemoveCountGroup) {
            removeCarrierCountGroup inValue = new removeCarrierCountGroup();
            inValue.CarrierIdRemoveCountGroup = CarrierIdRemoveCountGroup;
            // Routing through the interface cast keeps the async path the same as the synchronous
            // one: both end at base.Channel, so whatever the channel does to a call applies to
            // both forms.
            return ((AeosWebServiceType)(this)).removeCarrierCountGroupAsync(inValue);
        }
        
        /// <summary>
        /// addCar uses the same two layers: this explicit member is the only place in the operation
        /// that touches base.Channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addCarResponse AeosWebServiceType.addCar(addCar request) {
            return base.Channel.addCar(request);
        }
        
        /// <summary>
        /// Returns the CarInfo taken from the response's CarResult field, not the CarInfo passed
        /// in. Callers should use the returned value to see what the service reported for the added
        /// car.
        /// </summary>
        public CarInfo addCar(CarInfo CarAdd) {
            addCar inValue = new addCar();
            inValue.CarAdd = CarAdd;
            addCarResponse retVal = ((AeosWebServiceType)(this)).addCar(inValue);
            // The result is read with no null check on the response, so the returned CarInfo is
            // exactly what the response message holds.
            return retVal.CarResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addCarResponse> AeosWebServiceType.addCarAsync(addCar request) {
            return base.Channel.addCarAsync(request);
        }
        
        /// <summary>
        /// Awaiting this gives an addCarResponse; the added car is in its CarResult property, which
        /// is the same value the synchronous addCar returns.
        /// </summary>
        public System.Threading.Tasks.Task<addCarResponse> addCarAsync(CarInfo CarAdd) {
            addCar inValue = new addCar();
            inValue.CarAdd = CarAdd;
            return ((AeosWebServiceType)(this)).addCarAsync(inValue);
        }
        
        /// <summary>
        /// Remove operations in this class take a bare long identifier and are typed to return
        /// object.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeCountZoneResponse AeosWebServiceType.removeCountZone(removeCountZone request) {
            return base.Channel.removeCountZone(request);
        }
        
        /// <summary>
        /// The identifier is a long, so it cannot be null. Zero or a negative value is sent
        /// unchanged because this method makes no range check. The result is RemoveResult typed as
        /// object, so callers get no compile-time shape for it and must inspect or cast it at run
        /// time.
        /// </summary>
        public object removeCountZone(long CountZoneId) {
            removeCountZone inValue = new removeCountZone();
            inValue.CountZoneId = CountZoneId;
            removeCountZoneResponse retVal = ((AeosWebServiceType)(this)).removeCountZone(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeCountZoneResponse> AeosWebServiceType.removeCountZoneAsync(removeCountZone request) {
            return base.Channel.removeCountZoneAsync(request);
        }
        
        /// <summary>
        /// The async form yields removeCountZoneResponse, whose RemoveResult is the same
        /// object-typed value the synchronous form returns.
        /// </summary>
        public System.Threading.Tasks.Task<removeCountZoneResponse> removeCountZoneAsync(long CountZoneId) {
            removeCountZone inValue = new removeCountZone();
            inValue.CountZoneId = CountZoneId;
            return ((AeosWebServiceType)(this)).removeCountZoneAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCountZoneResponse AeosWebServiceType.changeCountZone(changeCountZone request) {
            return base.Channel.changeCountZone(request);
        }
        
        /// <summary>
        /// Sends the caller's whole CountZoneInfo inside changeCountZone.CountZoneChange and
        /// returns CountZoneResult from the response. Whatever the service changed or filled in is
        /// visible only in that returned object.
        /// </summary>
        public CountZoneInfo changeCountZone(CountZoneInfo CountZoneChange) {
            changeCountZone inValue = new changeCountZone();
            inValue.CountZoneChange = CountZoneChange;
            changeCountZoneResponse retVal = ((AeosWebServiceType)(this)).changeCountZone(inValue);
            return retVal.CountZoneResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeCountZoneResponse> AeosWebServiceType.changeCountZoneAsync(changeCountZone request) {
            return base.Channel.changeCountZoneAsync(request);
        }
        
        /// <summary>
        /// The request carries the same CountZoneChange field as the synchronous path, so both
        /// forms send an identical message for the same argument.
        /// </summary>
        public System.Threading.Tasks.Task<changeCountZoneResponse> changeCountZoneAsync(CountZoneInfo CountZoneChange) {
            changeCountZone inValue = new changeCountZone();
            inValue.CountZoneChange = CountZoneChange;
            return ((AeosWebServiceType)(this)).changeCountZoneAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findPermitResponse AeosWebServiceType.findPermit(findPermit request) {
            return base.Channel.findPermit(request);
        }
        
        /// <summary>
        /// Search operations take a search-info object and return an array; here that array is
        /// PermitList. The wrapper does no paging, filtering or copying, so the array reference
        /// comes straight from the response message.
        /// </summary>
        public PermitInfo[] findPermit(PermitSearchInfo PermitSearchInfo) {
            findPermit inValue = new findPermit();
            inValue.PermitSearchInfo = PermitSearchInfo;
            findPermitResponse retVal = ((AeosWebServiceType)(this)).findPermit(inValue);
            // Nothing here replaces a missing list with an empty array, so callers that iterate
            // the result should handle whatever the response carries.
            return retVal.PermitList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findPermitResponse> AeosWebServiceType.findPermitAsync(findPermit request) {
            return base.Channel.findPermitAsync(request);
        }
        
        /// <summary>
        /// Returns Task&lt;findPermitResponse&gt;; read PermitList from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<findPermitResponse> findPermitAsync(PermitSearchInfo PermitSearchInfo) {
            findPermit inValue = new findPermit();
            inValue.PermitSearchInfo = PermitSearchInfo;
            return ((AeosWebServiceType)(this)).findPermitAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addCarrierAuthorizationsResponse AeosWebServiceType.addCarrierAuthorizations(addCarrierAuthorizations request) {
            return base.Channel.addCarrierAuthorizations(request);
        }
        
        /// <summary>
        /// Parameter and result types differ: a ProfileInfoBase goes out in ProfileAdd and a
        /// ProfileInfo comes back from ProfileResult. Callers therefore cannot treat the result as
        /// the object they passed.
        /// </summary>
        public ProfileInfo addCarrierAuthorizations(ProfileInfoBase ProfileAdd) {
            addCarrierAuthorizations inValue = new addCarrierAuthorizations();
            inValue.ProfileAdd = ProfileAdd;
            addCarrierAuthorizationsResponse retVal = ((AeosWebServiceType)(this)).addCarrierAuthorizations(inValue);
            return retVal.ProfileResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addCarrierAuthorizationsResponse> AeosWebServiceType.addCarrierAuthorizationsAsync(addCarrierAuthorizations request) {
            return base.Channel.addCarrierAuthorizationsAsync(request);
        }
        
        /// <summary>
        /// The async path sends the same ProfileAdd payload; the ProfileInfo sits in ProfileResult
        /// of the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<addCarrierAuthorizationsResponse> addCarrierAuthorizationsAsync(ProfileInfoBase ProfileAdd) {
            addCarrierAuthorizations inValue = new addCarrierAuthorizations();
            inValue.ProfileAdd = ProfileAdd;
            return ((AeosWebServiceType)(this)).addCarrierAuthorizationsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCountryResponse AeosWebServiceType.changeCountry(changeCountry request) {
            return base.Channel.changeCountry(request);
        }
        
        /// <summary>
        /// The same CountryInfo type goes in and out: CountryChange carries the caller's object and
        /// CountryResult carries the one from the response.
        /// </summary>
        public CountryInfo changeCountry(CountryInfo CountryChange) {
            changeCountry inValue = new changeCountry();
            inValue.CountryChange = CountryChange;
            changeCountryResponse retVal = ((AeosWebServiceType)(this)).changeCountry(inValue);
            return retVal.CountryResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeCountryResponse> AeosWebServiceType.changeCountryAsync(changeCountry request) {
            return base.Channel.changeCountryAsync(request);
        }
        
        /// <summary>
        /// Await, then read CountryResult to get the value the synchronous changeCountry would have
        /// returned.
        /// </summary>
        public System.Threading.Tasks.Task<changeCountryResponse> changeCountryAsync(CountryInfo CountryChange) {
            changeCountry inValue = new changeCountry();
            inValue.CountryChange = CountryChange;
            return ((AeosWebServiceType)(this)).changeCountryAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeEntranceResponse AeosWebServiceType.removeEntrance(removeEntrance request) {
            return base.Channel.removeEntrance(request);
        }
        
        /// <summary>
        /// Entrances are removed by a long EntranceId. As with the other remove wrappers, the
        /// object-typed RemoveResult is returned unchanged.
        /// </summary>
        public object removeEntrance(long EntranceId) {
            removeEntrance inValue = new removeEntrance();
            inValue.EntranceId = EntranceId;
            removeEntranceResponse retVal = ((AeosWebServiceType)(this)).removeEntrance(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeEntranceResponse> AeosWebServiceType.removeEntranceAsync(removeEntrance request) {
            return base.Channel.removeEntranceAsync(request);
        }
        
        /// <summary>
        /// The identifier is copied into a new removeEntrance request, so changing the caller's
        /// variable after the call has no effect on the request already sent.
        /// </summary>
        public System.Threading.Tasks.Task<removeEntranceResponse> removeEntranceAsync(long EntranceId) {
            removeEntrance inValue = new removeEntrance();
            inValue.EntranceId = EntranceId;
            return ((AeosWebServiceType)(this)).removeEntranceAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        replaceTokenResponse AeosWebServiceType.replaceToken(replaceToken request) {
            return base.Channel.replaceToken(request);
        }
        
        /// <summary>
        /// Takes an IdentifierReplaceData and returns an IdentifierInfo read from IdentifierResult.
        /// blockToken below reads a field with the same name and type from its own response class.
        /// </summary>
        public IdentifierInfo replaceToken(IdentifierReplaceData IdentifierReplace) {
            replaceToken inValue = new replaceToken();
            inValue.IdentifierReplace = IdentifierReplace;
            replaceTokenResponse retVal = ((AeosWebServiceType)(this)).replaceToken(inValue);
            return retVal.IdentifierResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<replaceTokenResponse> AeosWebServiceType.replaceTokenAsync(replaceToken request) {
            return base.Channel.replaceTokenAsync(request);
        }
        
        /// <summary>
        /// The task resolves to replaceTokenResponse, and its IdentifierResult holds the
        /// IdentifierInfo.
        /// </summary>
        public System.Threading.Tasks.Task<replaceTokenResponse> replaceTokenAsync(IdentifierReplaceData IdentifierReplace) {
            replaceToken inValue = new replaceToken();
            inValue.IdentifierReplace = IdentifierReplace;
            return ((AeosWebServiceType)(this)).replaceTokenAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        blockTokenResponse AeosWebServiceType.blockToken(blockToken request) {
            return base.Channel.blockToken(request);
        }
        
        /// <summary>
        /// Shares its result type with replaceToken, so code that handles an IdentifierInfo from
        /// either call can be reused. The request field here is IdentifierBlock.
        /// </summary>
        public IdentifierInfo blockToken(IdentifierBlockData IdentifierBlock) {
            blockToken inValue = new blockToken();
            inValue.IdentifierBlock = IdentifierBlock;
            blockTokenResponse retVal = ((AeosWebServiceType)(this)).blockToken(inValue);
            return retVal.IdentifierResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<blockTokenResponse> AeosWebServiceType.blockTokenAsync(blockToken request) {
            return base.Channel.blockTokenAsync(request);
        }
        
        /// <summary>
        /// Same wrapping as the synchronous blockToken; the caller unwraps IdentifierResult after
        /// awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<blockTokenResponse> blockTokenAsync(IdentifierBlockData IdentifierBlock) {
            blockToken inValue = new blockToken();
            inValue.IdentifierBlock = IdentifierBlock;
            return ((AeosWebServiceType)(this)).blockTokenAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addSecurityLevelScenarioResponse AeosWebServiceType.addSecurityLevelScenario(addSecurityLevelScenario request) {
            return base.Channel.addSecurityLevelScenario(request);
        }
        
        /// <summary>
        /// Takes and returns SecurityLevelScenarioInfo: the caller's object goes out in
        /// SecurityLevelScenarioAdd and the service's version comes back in
        /// SecurityLevelScenarioResult.
        /// </summary>
        public SecurityLevelScenarioInfo addSecurityLevelScenario(SecurityLevelScenarioInfo SecurityLevelScenarioAdd) {
            addSecurityLevelScenario inValue = new addSecurityLevelScenario();
            inValue.SecurityLevelScenarioAdd = SecurityLevelScenarioAdd;
            addSecurityLevelScenarioResponse retVal = ((AeosWebServiceType)(this)).addSecurityLevelScenario(inValue);
            return retVal.SecurityLevelScenarioResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addSecurityLevelScenarioResponse> AeosWebServiceType.addSecurityLevelScenarioAsync(addSecurityLevelScenario request) {
            return base.Channel.addSecurityLevelScenarioAsync(request);
        }
        
        /// <summary>
        /// Awaiting gives addSecurityLevelScenarioResponse; the scenario is in its
        /// SecurityLevelScenarioResult field.
        /// </summary>
        public System.Threading.Tasks.Task<addSecurityLevelScenarioResponse> addSecurityLevelScenarioAsync(SecurityLevelScenarioInfo SecurityLevelScenarioAdd) {
            addSecurityLevelScenario inValue = new addSecurityLevelScenario();
            inValue.SecurityLevelScenarioAdd = SecurityLevelScenarioAdd;
            return ((AeosWebServiceType)(this)).addSecurityLevelScenarioAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarResponse AeosWebServiceType.findCar(findCar request) {
            return base.Channel.findCar(request);
        }
        
        /// <summary>
        /// The argument is a CarSearchInfo, but the array elements are CarInfoComplete, which is a
        /// different type from the CarInfo used by addCar. Search results therefore cannot be
        /// passed to code expecting CarInfo without converting them.
        /// </summary>
        public CarInfoComplete[] findCar(CarSearchInfo CarSearchInfo) {
            findCar inValue = new findCar();
            inValue.CarSearchInfo = CarSearchInfo;
            findCarResponse retVal = ((AeosWebServiceType)(this)).findCar(inValue);
            return retVal.CarList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarResponse> AeosWebServiceType.findCarAsync(findCar request) {
            return base.Channel.findCarAsync(request);
        }
        
        /// <summary>
        /// Read CarList from the awaited findCarResponse to get the CarInfoComplete array.
        /// </summary>
        public System.Threading.Tasks.Task<findCarResponse> findCarAsync(CarSearchInfo CarSearchInfo) {
            findCar inValue = new findCar();
            inValue.CarSearchInfo = CarSearchInfo;
            return ((AeosWebServiceType)(this)).findCarAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addEmployeeResponse AeosWebServiceType.addEmployee(addEmployee request) {
            return base.Channel.addEmployee(request);
        }
        
        /// <summary>
        /// The EmployeeInfo goes out in EmployeeAdd and the one in EmployeeResult comes back; the
        /// method returns the latter.
        /// </summary>
        public EmployeeInfo addEmployee(EmployeeInfo EmployeeAdd) {
            addEmployee inValue = new addEmployee();
            inValue.EmployeeAdd = EmployeeAdd;
            addEmployeeResponse retVal = ((AeosWebServiceType)(this)).addEmployee(inValue);
            return retVal.EmployeeResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addEmployeeResponse> AeosWebServiceType.addEmployeeAsync(addEmployee request) {
            return base.Channel.addEmployeeAsync(request);
        }
        
        /// <summary>
        /// The async path wraps the same EmployeeAdd field; EmployeeResult is read after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<addEmployeeResponse> addEmployeeAsync(EmployeeInfo EmployeeAdd) {
            addEmployee inValue = new addEmployee();
            inValue.EmployeeAdd = EmployeeAdd;
            return ((AeosWebServiceType)(this)).addEmployeeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeTemplateResponse AeosWebServiceType.changeTemplate(changeTemplate request) {
            return base.Channel.changeTemplate(request);
        }
        
        /// <summary>
        /// Returns TemplateResult from the response. The argument in TemplateChange is a separate
        /// reference, so any later changes the caller makes to it do not alter the returned object.
        /// </summary>
        public TemplateInfo changeTemplate(TemplateInfo TemplateChange) {
            changeTemplate inValue = new changeTemplate();
            inValue.TemplateChange = TemplateChange;
            changeTemplateResponse retVal = ((AeosWebServiceType)(this)).changeTemplate(inValue);
            return retVal.TemplateResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeTemplateResponse> AeosWebServiceType.changeTemplateAsync(changeTemplate request) {
            return base.Channel.changeTemplateAsync(request);
        }
        
        /// <summary>
        /// The task resolves to changeTemplateResponse, and TemplateResult holds the updated
        /// TemplateInfo.
        /// </summary>
        public System.Threading.Tasks.Task<changeTemplateResponse> changeTemplateAsync(TemplateInfo TemplateChange) {
            changeTemplate inValue = new changeTemplate();
            inValue.TemplateChange = TemplateChange;
            return ((AeosWebServiceType)(this)).changeTemplateAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addOrganizationResponse AeosWebServiceType.addOrganization(addOrganization request) {
            return base.Channel.addOrganization(request);
        }
        
        /// <summary>
        /// Sends OrganizationAdd and returns OrganizationResult, both typed OrganizationInfo.
        /// </summary>
        public OrganizationInfo addOrganization(OrganizationInfo OrganizationAdd) {
            addOrganization inValue = new addOrganization();
            inValue.OrganizationAdd = OrganizationAdd;
            addOrganizationResponse retVal = ((AeosWebServiceType)(this)).addOrganization(inValue);
            return retVal.OrganizationResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addOrganizationResponse> AeosWebServiceType.addOrganizationAsync(addOrganization request) {
            return base.Channel.addOrganizationAsync(request);
        }
        
        /// <summary>
        /// Await, then read OrganizationResult.
        /// </summary>
        public System.Threading.Tasks.Task<addOrganizationResponse> addOrganizationAsync(OrganizationInfo OrganizationAdd) {
            addOrganization inValue = new addOrganization();
            inValue.OrganizationAdd = OrganizationAdd;
            return ((AeosWebServiceType)(this)).addOrganizationAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarriersPresenceResponse AeosWebServiceType.findCarriersPresence(findCarriersPresence request) {
            return base.Channel.findCarriersPresence(request);
        }
        
        /// <summary>
        /// Returns CarrierPresenceList from the response, an array of CarrierPresenceInfo built
        /// from whatever the search argument selected.
        /// </summary>
        public CarrierPresenceInfo[] findCarriersPresence(CarrierPresenceSearchinfo CarrierPresenceSearchInfo) {
            findCarriersPresence inValue = new findCarriersPresence();
            inValue.CarrierPresenceSearchInfo = CarrierPresenceSearchInfo;
            findCarriersPresenceResponse retVal = ((AeosWebServiceType)(this)).findCarriersPresence(inValue);
            return retVal.CarrierPresenceList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarriersPresenceResponse> AeosWebServiceType.findCarriersPresenceAsync(findCarriersPresence request) {
            return base.Channel.findCarriersPresenceAsync(request);
        }
        
        /// <summary>
        /// The search argument goes into CarrierPresenceSearchInfo exactly as in the synchronous
        /// form; the caller reads CarrierPresenceList from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<findCarriersPresenceResponse> findCarriersPresenceAsync(CarrierPresenceSearchinfo CarrierPresenceSearchInfo) {
            findCarriersPresence inValue = new findCarriersPresence();
            inValue.CarrierPresenceSearchInfo = CarrierPresenceSearchInfo;
            return ((AeosWebServiceType)(this)).findCarriersPresenceAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        setCarrierSpecialResponse AeosWebServiceType.setCarrierSpecial(setCarrierSpecial request) {
            return base.Channel.setCarrierSpecial(request);
        }
        
        /// <summary>
        /// setCarrierSpecial and setCarrierInvisible both take a long carrier identifier and both
        /// return CarrierStateInfo from CarrierStateResult. They differ only in the request class
        /// and its field name.
        /// </summary>
        public CarrierStateInfo setCarrierSpecial(long CarrierIdSetSpecial) {
            setCarrierSpecial inValue = new setCarrierSpecial();
            inValue.CarrierIdSetSpecial = CarrierIdSetSpecial;
            setCarrierSpecialResponse retVal = ((AeosWebServiceType)(this)).setCarrierSpecial(inValue);
            return retVal.CarrierStateResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<setCarrierSpecialResponse> AeosWebServiceType.setCarrierSpecialAsync(setCarrierSpecial request) {
            return base.Channel.setCarrierSpecialAsync(request);
        }
        
        /// <summary>
        /// The async form returns setCarrierSpecialResponse; CarrierStateResult inside it is the
        /// carrier state.
        /// </summary>
        public System.Threading.Tasks.Task<setCarrierSpecialResponse> setCarrierSpecialAsync(long CarrierIdSetSpecial) {
            setCarrierSpecial inValue = new setCarrierSpecial();
            inValue.CarrierIdSetSpecial = CarrierIdSetSpecial;
            return ((AeosWebServiceType)(this)).setCarrierSpecialAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCountryResponse AeosWebServiceType.findCountry(findCountry request) {
            return base.Channel.findCountry(request);
        }
        
        /// <summary>
        /// Returns CountryList, an array of CountryInfo, the same element type addCountry and
        /// changeCountry use, so found items can be passed straight to changeCountry.
        /// </summary>
        public CountryInfo[] findCountry(CountrySearchInfo CountrySearchInfo) {
            findCountry inValue = new findCountry();
            inValue.CountrySearchInfo = CountrySearchInfo;
            findCountryResponse retVal = ((AeosWebServiceType)(this)).findCountry(inValue);
            return retVal.CountryList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCountryResponse> AeosWebServiceType.findCountryAsync(findCountry request) {
            return base.Channel.findCountryAsync(request);
        }
        
        /// <summary>
        /// Read CountryList from the awaited findCountryResponse.
        /// </summary>
        public System.Threading.Tasks.Task<findCountryResponse> findCountryAsync(CountrySearchInfo CountrySearchInfo) {
            findCountry inValue = new findCountry();
            inValue.CountrySearchInfo = CountrySearchInfo;
            return ((AeosWebServiceType)(this)).findCountryAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        setCarrierInvisibleResponse AeosWebServiceType.setCarrierInvisible(setCarrierInvisible request) {
            return base.Channel.setCarrierInvisible(request);
        }
        
        /// <summary>
        /// Mirrors setCarrierSpecial, but the id travels in CarrierIdSetInvisible under a
        /// setCarrierInvisible request, so the two calls cannot be swapped by changing only the
        /// argument.
        /// </summary>
        public CarrierStateInfo setCarrierInvisible(long CarrierIdSetInvisible) {
            setCarrierInvisible inValue = new setCarrierInvisible();
            inValue.CarrierIdSetInvisible = CarrierIdSetInvisible;
            setCarrierInvisibleResponse retVal = ((AeosWebServiceType)(this)).setCarrierInvisible(inValue);
            return retVal.CarrierStateResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<setCarrierInvisibleResponse> AeosWebServiceType.setCarrierInvisibleAsync(setCarrierInvisible request) {
            return base.Channel.setCarrierInvisibleAsync(request);
        }
        
        /// <summary>
        /// Await, then read CarrierStateResult for the resulting carrier state.
        /// </summary>
        public System.Threading.Tasks.Task<setCarrierInvisibleResponse> setCarrierInvisibleAsync(long CarrierIdSetInvisible) {
            setCarrierInvisible inValue = new setCarrierInvisible();
            inValue.CarrierIdSetInvisible = CarrierIdSetInvisible;
            return ((AeosWebServiceType)(this)).setCarrierInvisibleAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findEntranceResponse AeosWebServiceType.findEntrance(findEntrance request) {
            return base.Channel.findEntrance(request);
        }
        
        /// <summary>
        /// Returns EntranceList, an array of EntranceInfo, the same type addEntrance takes and
        /// returns.
        /// </summary>
        public EntranceInfo[] findEntrance(EntranceSearchInfo EntranceSearchInfo) {
            findEntrance inValue = new findEntrance();
            inValue.EntranceSearchInfo = EntranceSearchInfo;
            findEntranceResponse retVal = ((AeosWebServiceType)(this)).findEntrance(inValue);
            return retVal.EntranceList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findEntranceResponse> AeosWebServiceType.findEntranceAsync(findEntrance request) {
            return base.Channel.findEntranceAsync(request);
        }
        
        /// <summary>
        /// The EntranceInfo array sits in EntranceList of the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<findEntranceResponse> findEntranceAsync(EntranceSearchInfo EntranceSearchInfo) {
            findEntrance inValue = new findEntrance();
            inValue.EntranceSearchInfo = EntranceSearchInfo;
            return ((AeosWebServiceType)(this)).findEntranceAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        withdrawContactPersonsResponse AeosWebServiceType.withdrawContactPersons(withdrawContactPersons request) {
            return base.Channel.withdrawContactPersons(request);
        }
        
        /// <summary>
        /// The argument travels in ContactPersonsWithdrawn; ContactPersonList is read from the
        /// response and returned as ContactPersonInfo.
        /// </summary>
        public ContactPersonInfo withdrawContactPersons(ContactPersonInfo ContactPersonsWithdrawn) {
            withdrawContactPersons inValue = new withdrawContactPersons();
            inValue.ContactPersonsWithdrawn = ContactPersonsWithdrawn;
            withdrawContactPersonsResponse retVal = ((AeosWebServiceType)(this)).withdrawContactPersons(inValue);
            return retVal.ContactPersonList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<withdrawContactPersonsResponse> AeosWebServiceType.withdrawContactPersonsAsync(withdrawContactPersons request) {
            return base.Channel.withdrawContactPersonsAsync(request);
        }
        
        /// <summary>
        /// The async form returns the whole withdrawContactPersonsResponse; ContactPersonList must
        /// be read from it after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<withdrawContactPersonsResponse> withdrawContactPersonsAsync(ContactPersonInfo ContactPersonsWithdrawn) {
            withdrawContactPersons inValue = new withdrawContactPersons();
            inValue.ContactPersonsWithdrawn = ContactPersonsWithdrawn;
            return ((AeosWebServiceType)(this)).withdrawContactPersonsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addEntranceResponse AeosWebServiceType.addEntrance(addEntrance request) {
            return base.Channel.addEntrance(request);
        }
        
        /// <summary>
        /// Returns EntranceResult from the response. The EntranceInfo passed in is only placed in
        /// the request and is not itself returned.
        /// </summary>
        public EntranceInfo addEntrance(EntranceInfo EntranceAdd) {
            addEntrance inValue = new addEntrance();
            inValue.EntranceAdd = EntranceAdd;
            addEntranceResponse retVal = ((AeosWebServiceType)(this)).addEntrance(inValue);
            return retVal.EntranceResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addEntranceResponse> AeosWebServiceType.addEntranceAsync(addEntrance request) {
            return base.Channel.addEntranceAsync(request);
        }
        
        /// <summary>
        /// Await, then read EntranceResult.
        /// </summary>
        public System.Threading.Tasks.Task<addEntranceResponse> addEntranceAsync(EntranceInfo EntranceAdd) {
            addEntrance inValue = new addEntrance();
            inValue.EntranceAdd = EntranceAdd;
            return ((AeosWebServiceType)(this)).addEntranceAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getVersionResponse AeosWebServiceType.getVersion(getVersion request) {
            return base.Channel.getVersion(request);
        }
        
        /// <summary>
        /// The search argument is typed object, so any value compiles here; whether the channel can
        /// serialize it is decided outside this method. The result is the VersionInfo property of
        /// the response.
        /// </summary>
        public VersionInfo getVersion(object VersionSearchInfo) {
            getVersion inValue = new getVersion();
            inValue.VersionSearchInfo = VersionSearchInfo;
            getVersionResponse retVal = ((AeosWebServiceType)(this)).getVersion(inValue);
            return retVal.VersionInfo;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getVersionResponse> AeosWebServiceType.getVersionAsync(getVersion request) {
            return base.Channel.getVersionAsync(request);
        }
        
        /// <summary>
        /// Any object, including null, is stored in VersionSearchInfo unchecked; the awaited
        /// response carries VersionInfo.
        /// </summary>
        public System.Threading.Tasks.Task<getVersionResponse> getVersionAsync(object VersionSearchInfo) {
            getVersion inValue = new getVersion();
            inValue.VersionSearchInfo = VersionSearchInfo;
            return ((AeosWebServiceType)(this)).getVersionAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addCountryResponse AeosWebServiceType.addCountry(addCountry request) {
            return base.Channel.addCountry(request);
        }
        
        /// <summary>
        /// addCountry and changeCountry both take and return CountryInfo. The operation performed
        /// depends only on which wrapper is called, because the payload type is the same.
        /// </summary>
        public CountryInfo addCountry(CountryInfo CountryAdd) {
            addCountry inValue = new addCountry();
            inValue.CountryAdd = CountryAdd;
            addCountryResponse retVal = ((AeosWebServiceType)(this)).addCountry(inValue);
            return retVal.CountryResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addCountryResponse> AeosWebServiceType.addCountryAsync(addCountry request) {
            return base.Channel.addCountryAsync(request);
        }
        
        /// <summary>
        /// Await, then read CountryResult, the same field name used by changeCountryResponse.
        /// </summary>
        public System.Threading.Tasks.Task<addCountryResponse> addCountryAsync(CountryInfo CountryAdd) {
            addCountry inValue = new addCountry();
            inValue.CountryAdd = CountryAdd;
            return ((AeosWebServiceType)(this)).addCountryAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addTokenResponse AeosWebServiceType.addToken(addToken request) {
            return base.Channel.addToken(request);
        }
        
        /// <summary>
        /// Takes an IdentifierWithAuthenticationKeyAdd and returns an
        /// IdentifierWithAuthenticationKey from IdentifierWithAuthenticationKeyResult. Unlike
        /// replaceToken and blockToken, it does not return an IdentifierInfo.
        /// </summary>
        public IdentifierWithAuthenticationKey addToken(IdentifierWithAuthenticationKeyAdd IdentifierWithAuthenticationKeyAdd) {
            addToken inValue = new addToken();
            inValue.IdentifierWithAuthenticationKeyAdd = IdentifierWithAuthenticationKeyAdd;
            addTokenResponse retVal = ((AeosWebServiceType)(this)).addToken(inValue);
            return retVal.IdentifierWithAuthenticationKeyResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addTokenResponse> AeosWebServiceType.addTokenAsync(addToken request) {
            return base.Channel.addTokenAsync(request);
        }
        
        /// <summary>
        /// The awaited addTokenResponse holds the result in IdentifierWithAuthenticationKeyResult.
        /// </summary>
        public System.Threading.Tasks.Task<addTokenResponse> addTokenAsync(IdentifierWithAuthenticationKeyAdd IdentifierWithAuthenticationKeyAdd) {
            addToken inValue = new addToken();
            inValue.IdentifierWithAuthenticationKeyAdd = IdentifierWithAuthenticationKeyAdd;
            return ((AeosWebServiceType)(this)).addTokenAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeHolidayResponse AeosWebServiceType.removeHoliday(removeHoliday request) {
            return base.Channel.removeHoliday(request);
        }
        
        /// <summary>
        /// Holidays are removed by a long HolidayId; the object-typed RemoveResult is returned as
        /// is, like the other remove wrappers.
        /// </summary>
        public object removeHoliday(long HolidayId) {
            removeHoliday inValue = new removeHoliday();
            inValue.HolidayId = HolidayId;
            removeHolidayResponse retVal = ((AeosWebServiceType)(this)).removeHoliday(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeHolidayResponse> AeosWebServiceType.removeHolidayAsync(removeHoliday request) {
            return base.Channel.removeHolidayAsync(request);
        }
        
        /// <summary>
        /// Await, then read RemoveResult from removeHolidayResponse.
        /// </summary>
        public System.Threading.Tasks.Task<removeHolidayResponse> removeHolidayAsync(long HolidayId) {
            removeHoliday inValue = new removeHoliday();
            inValue.HolidayId = HolidayId;
            return ((AeosWebServiceType)(this)).removeHolidayAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeEmployeeResponse AeosWebServiceType.changeEmployee(changeEmployee request) {
            return base.Channel.changeEmployee(request);
        }
        
        /// <summary>
        /// Uses the same EmployeeInfo type as addEmployee. The two differ only in request class and
        /// field name (EmployeeAdd versus EmployeeChange), so handing the object to the wrong
        /// wrapper sends it under the other operation.
        /// </summary>
        public EmployeeInfo changeEmployee(EmployeeInfo EmployeeChange) {
            changeEmployee inValue = new changeEmployee();
            inValue.EmployeeChange = EmployeeChange;
            changeEmployeeResponse retVal = ((AeosWebServiceType)(this)).changeEmployee(inValue);
            return retVal.EmployeeResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeEmployeeResponse> AeosWebServiceType.changeEmployeeAsync(changeEmployee request) {
            return base.Channel.changeEmployeeAsync(request);
        }
        
        /// <summary>
        /// The awaited changeEmployeeResponse holds the result in EmployeeResult.
        /// </summary>
        public System.Threading.Tasks.Task<changeEmployeeResponse> changeEmployeeAsync(EmployeeInfo EmployeeChange) {
            changeEmployee inValue = new changeEmployee();
            inValue.EmployeeChange = EmployeeChange;
            return ((AeosWebServiceType)(this)).changeEmployeeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        confirmAccessPointsResponse AeosWebServiceType.confirmAccessPoints(confirmAccessPoints request) {
            return base.Channel.confirmAccessPoints(request);
        }
        
        /// <summary>
        /// The search object is stored in the request field UnconfirmedAccessPointSearchInfo2, and
        /// the response's AccessPointList, an array of AccessPointInfo, is returned directly.
        /// </summary>
        public AccessPointInfo[] confirmAccessPoints(UnconfirmedAccessPointSearchInfo UnconfirmedAccessPointSearchInfo2) {
            confirmAccessPoints inValue = new confirmAccessPoints();
            inValue.UnconfirmedAccessPointSearchInfo2 = UnconfirmedAccessPointSearchInfo2;
            confirmAccessPointsResponse retVal = ((AeosWebServiceType)(this)).confirmAccessPoints(inValue);
            return retVal.AccessPointList;
        }
    }
}
