/*
 * Wraps a remote service contract in a typed client where each operation can be reached two ways:
 * by a plain-parameter overload, or by the request/response message form of AeosWebServiceType. A
 * plain overload packs its argument into a fresh request object and calls the interface member on
 * this same instance. That member hands the request to the channel owned by ClientBase. The
 * synchronous overload then returns one field of the response, while the asynchronous one returns
 * the task of the whole response. Warning 1591 (missing XML comments) stays off until the restore
 * after the class.
 */
#pragma warning disable 1591

namespace JalmeMex.run {
    public partial class AeosWebServiceTypeClient : System.ServiceModel.ClientBase<AeosWebServiceType>, AeosWebServiceType {
        /// <summary>
        /// This is an explicit implementation of the contract member, so it can only be called
        /// through an AeosWebServiceType reference. The Advanced browsable state keeps it out of
        /// IntelliSense when advanced members are hidden, which leaves the plain-parameter overload
        /// below as the visible entry point. Every operation in this class repeats this four-member
        /// shape: explicit sync, plain sync, explicit async, plain async.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findFreeFieldCategoryResponse AeosWebServiceType.findFreeFieldCategory(findFreeFieldCategory request) {
            // Channel is the proxy that ClientBase provides for the contract, and the request goes
            // to it as is. Nothing here catches exceptions, so anything the channel throws reaches
            // the caller unchanged.
            return base.Channel.findFreeFieldCategory(request);
        }
        
        /// <summary>
        /// Callers pass only the search criteria. The argument is not checked, so a null reaches
        /// the request object as null, and the service's handling decides the outcome.
        /// </summary>
        public FreeFieldCategoryInfo[] findFreeFieldCategory(FreeFieldCategorySearchInfo FreeFieldCategorySearchInfo) {
            // findFreeFieldCategory here names the request message type, which shares its spelling
            // with the operation. A new instance is built on each call, so no request object is
            // shared between calls.
            findFreeFieldCategory inValue = new findFreeFieldCategory();
            inValue.FreeFieldCategorySearchInfo = FreeFieldCategorySearchInfo;
            // The cast is what routes this call to the explicit member above. Without it, the name
            // resolves only to the public overloads of the class, none of which takes a request
            // message, and the line would not compile.
            findFreeFieldCategoryResponse retVal = ((AeosWebServiceType)(this)).findFreeFieldCategory(inValue);
            // Only the FreeFieldCategoryList field is handed back, and anything else the response
            // carries is dropped at this point. An empty or null list is returned exactly as the
            // response holds it.
            return retVal.FreeFieldCategoryList;
        }
        
        /// <summary>
        /// This is the task-returning counterpart of the explicit member above. It forwards to the
        /// channel's asynchronous operation without awaiting, so the task handed back is the one
        /// the channel produced.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findFreeFieldCategoryResponse> AeosWebServiceType.findFreeFieldCategoryAsync(findFreeFieldCategory request) {
            return base.Channel.findFreeFieldCategoryAsync(request);
        }
        
        /// <summary>
        /// Unlike the synchronous overload, this returns the whole response, not the list. A caller
        /// writes (await client.findFreeFieldCategoryAsync(criteria)).FreeFieldCategoryList to get
        /// the same array the synchronous form returns.
        /// </summary>
        public System.Threading.Tasks.Task<findFreeFieldCategoryResponse> findFreeFieldCategoryAsync(FreeFieldCategorySearchInfo FreeFieldCategorySearchInfo) {
            findFreeFieldCategory inValue = new findFreeFieldCategory();
            inValue.FreeFieldCategorySearchInfo = FreeFieldCategorySearchInfo;
            // The cast is needed for the same reason as in the synchronous form. The task passes
            // back untouched, so the caller learns the outcome, including any fault, only by
            // awaiting or inspecting it.
            return ((AeosWebServiceType)(this)).findFreeFieldCategoryAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeTemplateResponse AeosWebServiceType.removeTemplate(removeTemplate request) {
            return base.Channel.removeTemplate(request);
        }
        
        /// <summary>
        /// Takes just the template id. Any long, including zero or a negative value, is sent
        /// without a range check here.
        /// </summary>
        public object removeTemplate(long TemplateId) {
            removeTemplate inValue = new removeTemplate();
            inValue.TemplateId = TemplateId;
            removeTemplateResponse retVal = ((AeosWebServiceType)(this)).removeTemplate(inValue);
            // RemoveResult is typed object, so the caller gets an untyped value that this wrapper
            // never reads. The same holds for each other overload in this class that returns
            // RemoveResult.
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeTemplateResponse> AeosWebServiceType.removeTemplateAsync(removeTemplate request) {
            return base.Channel.removeTemplateAsync(request);
        }
        
        /// <summary>
        /// Returns the Task of removeTemplateResponse. Read RemoveResult from the awaited response
        /// to match what the synchronous form returns.
        /// </summary>
        public System.Threading.Tasks.Task<removeTemplateResponse> removeTemplateAsync(long TemplateId) {
            removeTemplate inValue = new removeTemplate();
            inValue.TemplateId = TemplateId;
            return ((AeosWebServiceType)(this)).removeTemplateAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarrierCountGroupResponse AeosWebServiceType.findCarrierCountGroup(findCarrierCountGroup request) {
            // Forwards the count-group request to the channel unchanged. As with every explicit
            // member here, there is no extra logic between the interface and the channel.
            return base.Channel.findCarrierCountGroup(request);
        }
        
        /// <summary>
        /// Maps one carrier id to an array of longs taken from CarrierCountGroupResult. For
        /// example, passing 42 sends a request whose CarrierIdFindCountGroup is 42, and the long[]
        /// in the response comes back as the same array reference.
        /// </summary>
        public long[] findCarrierCountGroup(long CarrierIdFindCountGroup) {
            findCarrierCountGroup inValue = new findCarrierCountGroup();
            inValue.CarrierIdFindCountGroup = CarrierIdFindCountGroup;
            findCarrierCountGroupResponse retVal = ((AeosWebServiceType)(this)).findCarrierCountGroup(inValue);
            return retVal.CarrierCountGroupResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierCountGroupResponse> AeosWebServiceType.findCarrierCountGroupAsync(findCarrierCountGroup request) {
            return base.Channel.findCarrierCountGroupAsync(request);
        }
        
        /// <summary>
        /// In the asynchronous form, the long[] sits in CarrierCountGroupResult of the awaited
        /// response, not in the task's direct result.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierCountGroupResponse> findCarrierCountGroupAsync(long CarrierIdFindCountGroup) {
            findCarrierCountGroup inValue = new findCarrierCountGroup();
            inValue.CarrierIdFindCountGroup = CarrierIdFindCountGroup;
            return ((AeosWebServiceType)(this)).findCarrierCountGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findPersonResponse AeosWebServiceType.findPerson(findPerson request) {
            return base.Channel.findPerson(request);
        }
        
        /// <summary>
        /// Returns PersonList from the response. The search object is stored in the request by
        /// reference, so the request carries the very PersonSearchInfo instance the caller passed,
        /// not a copy made here.
        /// </summary>
        public PersonInfo[] findPerson(PersonSearchInfo PersonSearchInfo) {
            findPerson inValue = new findPerson();
            inValue.PersonSearchInfo = PersonSearchInfo;
            findPersonResponse retVal = ((AeosWebServiceType)(this)).findPerson(inValue);
            return retVal.PersonList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findPersonResponse> AeosWebServiceType.findPersonAsync(findPerson request) {
            return base.Channel.findPersonAsync(request);
        }
        
        /// <summary>
        /// The awaited findPersonResponse holds the same PersonList that the synchronous overload
        /// unwraps.
        /// </summary>
        public System.Threading.Tasks.Task<findPersonResponse> findPersonAsync(PersonSearchInfo PersonSearchInfo) {
            findPerson inValue = new findPerson();
            inValue.PersonSearchInfo = PersonSearchInfo;
            return ((AeosWebServiceType)(this)).findPersonAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findOrganizationResponse AeosWebServiceType.findOrganization(findOrganization request) {
            return base.Channel.findOrganization(request);
        }
        
        /// <summary>
        /// The criteria use OrganizationInfo, the same type as the results, so one OrganizationInfo
        /// object can serve as search input. The matches come back in OrganizationList.
        /// </summary>
        public OrganizationInfo[] findOrganization(OrganizationInfo OrganizationSearchInfo) {
            findOrganization inValue = new findOrganization();
            inValue.OrganizationSearchInfo = OrganizationSearchInfo;
            findOrganizationResponse retVal = ((AeosWebServiceType)(this)).findOrganization(inValue);
            return retVal.OrganizationList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findOrganizationResponse> AeosWebServiceType.findOrganizationAsync(findOrganization request) {
            return base.Channel.findOrganizationAsync(request);
        }
        
        /// <summary>
        /// The asynchronous organization search returns the full response, and the caller reads
        /// OrganizationList after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<findOrganizationResponse> findOrganizationAsync(OrganizationInfo OrganizationSearchInfo) {
            findOrganization inValue = new findOrganization();
            inValue.OrganizationSearchInfo = OrganizationSearchInfo;
            return ((AeosWebServiceType)(this)).findOrganizationAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCarrierGroupResponse AeosWebServiceType.changeCarrierGroup(changeCarrierGroup request) {
            return base.Channel.changeCarrierGroup(request);
        }
        
        /// <summary>
        /// Returns CarrierGroupResult from the response, not the CarrierGroupChange argument that
        /// was sent. Callers should take the group's resulting state from the return value.
        /// </summary>
        public CarrierGroupInfo changeCarrierGroup(CarrierGroupInfo CarrierGroupChange) {
            changeCarrierGroup inValue = new changeCarrierGroup();
            inValue.CarrierGroupChange = CarrierGroupChange;
            changeCarrierGroupResponse retVal = ((AeosWebServiceType)(this)).changeCarrierGroup(inValue);
            return retVal.CarrierGroupResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeCarrierGroupResponse> AeosWebServiceType.changeCarrierGroupAsync(changeCarrierGroup request) {
            return base.Channel.changeCarrierGroupAsync(request);
        }
        
        /// <summary>
        /// The awaited changeCarrierGroupResponse carries the resulting group in
        /// CarrierGroupResult.
        /// </summary>
        public System.Threading.Tasks.Task<changeCarrierGroupResponse> changeCarrierGroupAsync(CarrierGroupInfo CarrierGroupChange) {
            changeCarrierGroup inValue = new changeCarrierGroup();
            inValue.CarrierGroupChange = CarrierGroupChange;
            return ((AeosWebServiceType)(this)).changeCarrierGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addDayTimeScheduleResponse AeosWebServiceType.addDayTimeSchedule(addDayTimeSchedule request) {
            return base.Channel.addDayTimeSchedule(request);
        }
        
        /// <summary>
        /// Add operations like this one send an info object and return the info object held in the
        /// response's result field, here DayTimeScheduleResult. Use the returned object, not
        /// DayTimeScheduleAdd, for whatever the service filled in.
        /// </summary>
        public DayTimeScheduleInfo addDayTimeSchedule(DayTimeScheduleInfo DayTimeScheduleAdd) {
            addDayTimeSchedule inValue = new addDayTimeSchedule();
            inValue.DayTimeScheduleAdd = DayTimeScheduleAdd;
            addDayTimeScheduleResponse retVal = ((AeosWebServiceType)(this)).addDayTimeSchedule(inValue);
            return retVal.DayTimeScheduleResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addDayTimeScheduleResponse> AeosWebServiceType.addDayTimeScheduleAsync(addDayTimeSchedule request) {
            return base.Channel.addDayTimeScheduleAsync(request);
        }
        
        /// <summary>
        /// After awaiting, read DayTimeScheduleResult to get what the synchronous overload would
        /// have returned.
        /// </summary>
        public System.Threading.Tasks.Task<addDayTimeScheduleResponse> addDayTimeScheduleAsync(DayTimeScheduleInfo DayTimeScheduleAdd) {
            addDayTimeSchedule inValue = new addDayTimeSchedule();
            inValue.DayTimeScheduleAdd = DayTimeScheduleAdd;
            return ((AeosWebServiceType)(this)).addDayTimeScheduleAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addSecurityLevelTypeResponse AeosWebServiceType.addSecurityLevelType(addSecurityLevelType request) {
            return base.Channel.addSecurityLevelType(request);
        }
        
        /// <summary>
        /// This follows the same add pattern: SecurityLevelTypeAdd goes out in the request, and
        /// SecurityLevelTypeResult is returned.
        /// </summary>
        public SecurityLevelTypeInfo addSecurityLevelType(SecurityLevelTypeInfo SecurityLevelTypeAdd) {
            addSecurityLevelType inValue = new addSecurityLevelType();
            inValue.SecurityLevelTypeAdd = SecurityLevelTypeAdd;
            addSecurityLevelTypeResponse retVal = ((AeosWebServiceType)(this)).addSecurityLevelType(inValue);
            return retVal.SecurityLevelTypeResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addSecurityLevelTypeResponse> AeosWebServiceType.addSecurityLevelTypeAsync(addSecurityLevelType request) {
            return base.Channel.addSecurityLevelTypeAsync(request);
        }
        
        /// <summary>
        /// The asynchronous add returns the whole addSecurityLevelTypeResponse task, and
        /// SecurityLevelTypeResult is read after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<addSecurityLevelTypeResponse> addSecurityLevelTypeAsync(SecurityLevelTypeInfo SecurityLevelTypeAdd) {
            addSecurityLevelType inValue = new addSecurityLevelType();
            inValue.SecurityLevelTypeAdd = SecurityLevelTypeAdd;
            return ((AeosWebServiceType)(this)).addSecurityLevelTypeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findUnitResponse AeosWebServiceType.findUnit(findUnit request) {
            return base.Channel.findUnit(request);
        }
        
        /// <summary>
        /// The search criteria are a UnitInfo, the same type as the results in UnitList. addUnit
        /// further down takes that type as its input too.
        /// </summary>
        public UnitInfo[] findUnit(UnitInfo UnitSearchInfo) {
            findUnit inValue = new findUnit();
            inValue.UnitSearchInfo = UnitSearchInfo;
            findUnitResponse retVal = ((AeosWebServiceType)(this)).findUnit(inValue);
            return retVal.UnitList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findUnitResponse> AeosWebServiceType.findUnitAsync(findUnit request) {
            return base.Channel.findUnitAsync(request);
        }
        
        /// <summary>
        /// The awaited findUnitResponse exposes the matches as UnitList.
        /// </summary>
        public System.Threading.Tasks.Task<findUnitResponse> findUnitAsync(UnitInfo UnitSearchInfo) {
            findUnit inValue = new findUnit();
            inValue.UnitSearchInfo = UnitSearchInfo;
            return ((AeosWebServiceType)(this)).findUnitAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeSecurityLevelTemplateResponse AeosWebServiceType.removeSecurityLevelTemplate(removeSecurityLevelTemplate request) {
            return base.Channel.removeSecurityLevelTemplate(request);
        }
        
        /// <summary>
        /// This is an id-only removal. The untyped RemoveResult is passed back without inspection,
        /// and a zero or negative id is not rejected here.
        /// </summary>
        public object removeSecurityLevelTemplate(long SecurityLevelTemplateId) {
            removeSecurityLevelTemplate inValue = new removeSecurityLevelTemplate();
            inValue.SecurityLevelTemplateId = SecurityLevelTemplateId;
            removeSecurityLevelTemplateResponse retVal = ((AeosWebServiceType)(this)).removeSecurityLevelTemplate(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeSecurityLevelTemplateResponse> AeosWebServiceType.removeSecurityLevelTemplateAsync(removeSecurityLevelTemplate request) {
            return base.Channel.removeSecurityLevelTemplateAsync(request);
        }
        
        /// <summary>
        /// Read RemoveResult from the awaited removeSecurityLevelTemplateResponse to get the
        /// synchronous form's result.
        /// </summary>
        public System.Threading.Tasks.Task<removeSecurityLevelTemplateResponse> removeSecurityLevelTemplateAsync(long SecurityLevelTemplateId) {
            removeSecurityLevelTemplate inValue = new removeSecurityLevelTemplate();
            inValue.SecurityLevelTemplateId = SecurityLevelTemplateId;
            return ((AeosWebServiceType)(this)).removeSecurityLevelTemplateAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeVisitorResponse AeosWebServiceType.removeVisitor(removeVisitor request) {
            return base.Channel.removeVisitor(request);
        }
        
        /// <summary>
        /// Sends only VisitorId and returns RemoveResult untouched.
        /// </summary>
        public object removeVisitor(long VisitorId) {
            removeVisitor inValue = new removeVisitor();
            inValue.VisitorId = VisitorId;
            removeVisitorResponse retVal = ((AeosWebServiceType)(this)).removeVisitor(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeVisitorResponse> AeosWebServiceType.removeVisitorAsync(removeVisitor request) {
            return base.Channel.removeVisitorAsync(request);
        }
        
        /// <summary>
        /// The asynchronous visitor removal follows the same wrap-and-forward steps, with the
        /// result in RemoveResult after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<removeVisitorResponse> removeVisitorAsync(long VisitorId) {
            removeVisitor inValue = new removeVisitor();
            inValue.VisitorId = VisitorId;
            return ((AeosWebServiceType)(this)).removeVisitorAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeCarrierGroupResponse AeosWebServiceType.removeCarrierGroup(removeCarrierGroup request) {
            return base.Channel.removeCarrierGroup(request);
        }
        
        /// <summary>
        /// Takes a single group id. Compare resetCarrierGroupOnCarriers, which takes an array of
        /// carrier ids instead but also returns RemoveResult.
        /// </summary>
        public object removeCarrierGroup(long CarrierGroupId) {
            removeCarrierGroup inValue = new removeCarrierGroup();
            inValue.CarrierGroupId = CarrierGroupId;
            removeCarrierGroupResponse retVal = ((AeosWebServiceType)(this)).removeCarrierGroup(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeCarrierGroupResponse> AeosWebServiceType.removeCarrierGroupAsync(removeCarrierGroup request) {
            return base.Channel.removeCarrierGroupAsync(request);
        }
        
        /// <summary>
        /// The awaited removeCarrierGroupResponse carries RemoveResult.
        /// </summary>
        public System.Threading.Tasks.Task<removeCarrierGroupResponse> removeCarrierGroupAsync(long CarrierGroupId) {
            removeCarrierGroup inValue = new removeCarrierGroup();
            inValue.CarrierGroupId = CarrierGroupId;
            return ((AeosWebServiceType)(this)).removeCarrierGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findEmployeeResponse AeosWebServiceType.findEmployee(findEmployee request) {
            return base.Channel.findEmployee(request);
        }
        
        /// <summary>
        /// The input type is EmployeeSearchInfo, while the results are EmployeeInfoComplete, a
        /// different type, read from EmployeeList. An EmployeeInfoComplete cannot be passed back in
        /// as criteria.
        /// </summary>
        public EmployeeInfoComplete[] findEmployee(EmployeeSearchInfo EmployeeSearchInfo) {
            findEmployee inValue = new findEmployee();
            inValue.EmployeeSearchInfo = EmployeeSearchInfo;
            findEmployeeResponse retVal = ((AeosWebServiceType)(this)).findEmployee(inValue);
            return retVal.EmployeeList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findEmployeeResponse> AeosWebServiceType.findEmployeeAsync(findEmployee request) {
            return base.Channel.findEmployeeAsync(request);
        }
        
        /// <summary>
        /// After awaiting, EmployeeList on the response holds the EmployeeInfoComplete array.
        /// </summary>
        public System.Threading.Tasks.Task<findEmployeeResponse> findEmployeeAsync(EmployeeSearchInfo EmployeeSearchInfo) {
            findEmployee inValue = new findEmployee();
            inValue.EmployeeSearchInfo = EmployeeSearchInfo;
            return ((AeosWebServiceType)(this)).findEmployeeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        withdrawTokenResponse AeosWebServiceType.withdrawToken(withdrawToken request) {
            return base.Channel.withdrawToken(request);
        }
        
        /// <summary>
        /// This operation is not named as a removal, yet its response field is RemoveResult, and
        /// that untyped object is what comes back. The IdentifierWithdraw argument is sent as
        /// given, with no null check.
        /// </summary>
        public object withdrawToken(IdentifierWithdraw IdentifierWithdraw) {
            withdrawToken inValue = new withdrawToken();
            inValue.IdentifierWithdraw = IdentifierWithdraw;
            withdrawTokenResponse retVal = ((AeosWebServiceType)(this)).withdrawToken(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<withdrawTokenResponse> AeosWebServiceType.withdrawTokenAsync(withdrawToken request) {
            return base.Channel.withdrawTokenAsync(request);
        }
        
        /// <summary>
        /// The awaited withdrawTokenResponse holds RemoveResult, the same field the synchronous
        /// overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<withdrawTokenResponse> withdrawTokenAsync(IdentifierWithdraw IdentifierWithdraw) {
            withdrawToken inValue = new withdrawToken();
            inValue.IdentifierWithdraw = IdentifierWithdraw;
            return ((AeosWebServiceType)(this)).withdrawTokenAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeUnitResponse AeosWebServiceType.removeUnit(removeUnit request) {
            return base.Channel.removeUnit(request);
        }
        
        /// <summary>
        /// Id-only removal for a unit. RemoveResult is passed back as an object.
        /// </summary>
        public object removeUnit(long UnitId) {
            removeUnit inValue = new removeUnit();
            inValue.UnitId = UnitId;
            removeUnitResponse retVal = ((AeosWebServiceType)(this)).removeUnit(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeUnitResponse> AeosWebServiceType.removeUnitAsync(removeUnit request) {
            return base.Channel.removeUnitAsync(request);
        }
        
        /// <summary>
        /// Await the task, then read RemoveResult to match the synchronous result.
        /// </summary>
        public System.Threading.Tasks.Task<removeUnitResponse> removeUnitAsync(long UnitId) {
            removeUnit inValue = new removeUnit();
            inValue.UnitId = UnitId;
            return ((AeosWebServiceType)(this)).removeUnitAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        resetCarrierInvisibleResponse AeosWebServiceType.resetCarrierInvisible(resetCarrierInvisible request) {
            return base.Channel.resetCarrierInvisible(request);
        }
        
        /// <summary>
        /// Returns the CarrierStateInfo from CarrierStateResult for the given carrier id. One call
        /// both sends the reset request and yields a state object.
        /// </summary>
        public CarrierStateInfo resetCarrierInvisible(long CarrierIdResetInvisible) {
            resetCarrierInvisible inValue = new resetCarrierInvisible();
            inValue.CarrierIdResetInvisible = CarrierIdResetInvisible;
            resetCarrierInvisibleResponse retVal = ((AeosWebServiceType)(this)).resetCarrierInvisible(inValue);
            return retVal.CarrierStateResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<resetCarrierInvisibleResponse> AeosWebServiceType.resetCarrierInvisibleAsync(resetCarrierInvisible request) {
            return base.Channel.resetCarrierInvisibleAsync(request);
        }
        
        /// <summary>
        /// In the asynchronous form, the CarrierStateInfo is in CarrierStateResult of the awaited
        /// response.
        /// </summary>
        public System.Threading.Tasks.Task<resetCarrierInvisibleResponse> resetCarrierInvisibleAsync(long CarrierIdResetInvisible) {
            resetCarrierInvisible inValue = new resetCarrierInvisible();
            inValue.CarrierIdResetInvisible = CarrierIdResetInvisible;
            return ((AeosWebServiceType)(this)).resetCarrierInvisibleAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findEventResponse AeosWebServiceType.findEvent(findEvent request) {
            return base.Channel.findEvent(request);
        }
        
        /// <summary>
        /// Returns EventList for the given EventSearchInfo. No paging or limit is applied by this
        /// wrapper; whatever array the response holds is returned.
        /// </summary>
        public EventInfo[] findEvent(EventSearchInfo EventSearchInfo) {
            findEvent inValue = new findEvent();
            inValue.EventSearchInfo = EventSearchInfo;
            findEventResponse retVal = ((AeosWebServiceType)(this)).findEvent(inValue);
            return retVal.EventList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findEventResponse> AeosWebServiceType.findEventAsync(findEvent request) {
            return base.Channel.findEventAsync(request);
        }
        
        /// <summary>
        /// The awaited findEventResponse holds the events in EventList.
        /// </summary>
        public System.Threading.Tasks.Task<findEventResponse> findEventAsync(EventSearchInfo EventSearchInfo) {
            findEvent inValue = new findEvent();
            inValue.EventSearchInfo = EventSearchInfo;
            return ((AeosWebServiceType)(this)).findEventAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarrierProfileResponse AeosWebServiceType.findCarrierProfile(findCarrierProfile request) {
            return base.Channel.findCarrierProfile(request);
        }
        
        /// <summary>
        /// Returns a single ProfileInfo, not an array, taken from ProfileResult.
        /// changeCarrierProfile below takes and returns that same type.
        /// </summary>
        public ProfileInfo findCarrierProfile(long CarrierIdProfile) {
            findCarrierProfile inValue = new findCarrierProfile();
            inValue.CarrierIdProfile = CarrierIdProfile;
            findCarrierProfileResponse retVal = ((AeosWebServiceType)(this)).findCarrierProfile(inValue);
            return retVal.ProfileResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierProfileResponse> AeosWebServiceType.findCarrierProfileAsync(findCarrierProfile request) {
            return base.Channel.findCarrierProfileAsync(request);
        }
        
        /// <summary>
        /// Read ProfileResult from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierProfileResponse> findCarrierProfileAsync(long CarrierIdProfile) {
            findCarrierProfile inValue = new findCarrierProfile();
            inValue.CarrierIdProfile = CarrierIdProfile;
            return ((AeosWebServiceType)(this)).findCarrierProfileAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeEmployeeResponse AeosWebServiceType.removeEmployee(removeEmployee request) {
            return base.Channel.removeEmployee(request);
        }
        
        /// <summary>
        /// Sends EmployeeId alone and returns the untyped RemoveResult.
        /// </summary>
        public object removeEmployee(long EmployeeId) {
            removeEmployee inValue = new removeEmployee();
            inValue.EmployeeId = EmployeeId;
            removeEmployeeResponse retVal = ((AeosWebServiceType)(this)).removeEmployee(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeEmployeeResponse> AeosWebServiceType.removeEmployeeAsync(removeEmployee request) {
            return base.Channel.removeEmployeeAsync(request);
        }
        
        /// <summary>
        /// The asynchronous employee removal returns the whole response task, and RemoveResult is
        /// read after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<removeEmployeeResponse> removeEmployeeAsync(long EmployeeId) {
            removeEmployee inValue = new removeEmployee();
            inValue.EmployeeId = EmployeeId;
            return ((AeosWebServiceType)(this)).removeEmployeeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addAreaResponse AeosWebServiceType.addArea(addArea request) {
            return base.Channel.addArea(request);
        }
        
        /// <summary>
        /// Sends AreaAdd and returns AreaResult. removeArea at the end of the class takes a long id
        /// rather than an AreaInfo.
        /// </summary>
        public AreaInfo addArea(AreaInfo AreaAdd) {
            addArea inValue = new addArea();
            inValue.AreaAdd = AreaAdd;
            addAreaResponse retVal = ((AeosWebServiceType)(this)).addArea(inValue);
            return retVal.AreaResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addAreaResponse> AeosWebServiceType.addAreaAsync(addArea request) {
            return base.Channel.addAreaAsync(request);
        }
        
        /// <summary>
        /// After awaiting, AreaResult holds what the synchronous overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<addAreaResponse> addAreaAsync(AreaInfo AreaAdd) {
            addArea inValue = new addArea();
            inValue.AreaAdd = AreaAdd;
            return ((AeosWebServiceType)(this)).addAreaAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addUnitResponse AeosWebServiceType.addUnit(addUnit request) {
            return base.Channel.addUnit(request);
        }
        
        /// <summary>
        /// Mirrors findUnit's use of UnitInfo: the same type goes in as UnitAdd and comes back from
        /// UnitResult.
        /// </summary>
        public UnitInfo addUnit(UnitInfo UnitAdd) {
            addUnit inValue = new addUnit();
            inValue.UnitAdd = UnitAdd;
            addUnitResponse retVal = ((AeosWebServiceType)(this)).addUnit(inValue);
            return retVal.UnitResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addUnitResponse> AeosWebServiceType.addUnitAsync(addUnit request) {
            return base.Channel.addUnitAsync(request);
        }
        
        /// <summary>
        /// The awaited addUnitResponse carries the unit in UnitResult.
        /// </summary>
        public System.Threading.Tasks.Task<addUnitResponse> addUnitAsync(UnitInfo UnitAdd) {
            addUnit inValue = new addUnit();
            inValue.UnitAdd = UnitAdd;
            return ((AeosWebServiceType)(this)).addUnitAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        resetCarrierGroupOnCarriersResponse AeosWebServiceType.resetCarrierGroupOnCarriers(resetCarrierGroupOnCarriers request) {
            return base.Channel.resetCarrierGroupOnCarriers(request);
        }
        
        /// <summary>
        /// Several carrier ids go out in one request. The array is assigned by reference and not
        /// checked, so an empty or null array is sent as given. For example, passing {1, 2, 3} puts
        /// that same three-element array in CarrierIdListResetCarrierGroup, and the untyped
        /// RemoveResult comes back.
        /// </summary>
        public object resetCarrierGroupOnCarriers(long[] CarrierIdListResetCarrierGroup) {
            resetCarrierGroupOnCarriers inValue = new resetCarrierGroupOnCarriers();
            inValue.CarrierIdListResetCarrierGroup = CarrierIdListResetCarrierGroup;
            resetCarrierGroupOnCarriersResponse retVal = ((AeosWebServiceType)(this)).resetCarrierGroupOnCarriers(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<resetCarrierGroupOnCarriersResponse> AeosWebServiceType.resetCarrierGroupOnCarriersAsync(resetCarrierGroupOnCarriers request) {
            return base.Channel.resetCarrierGroupOnCarriersAsync(request);
        }
        
        /// <summary>
        /// The caller's array stays referenced by the request until the task is handed back. Read
        /// RemoveResult from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<resetCarrierGroupOnCarriersResponse> resetCarrierGroupOnCarriersAsync(long[] CarrierIdListResetCarrierGroup) {
            resetCarrierGroupOnCarriers inValue = new resetCarrierGroupOnCarriers();
            inValue.CarrierIdListResetCarrierGroup = CarrierIdListResetCarrierGroup;
            return ((AeosWebServiceType)(this)).resetCarrierGroupOnCarriersAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarrierImageResponse AeosWebServiceType.findCarrierImage(findCarrierImage request) {
            return base.Channel.findCarrierImage(request);
        }
        
        /// <summary>
        /// CarrierImagesResult holds one CarrierImageInfo despite its plural name, and that single
        /// object is what this returns for the carrier id.
        /// </summary>
        public CarrierImageInfo findCarrierImage(long CarrierIdImage) {
            findCarrierImage inValue = new findCarrierImage();
            inValue.CarrierIdImage = CarrierIdImage;
            findCarrierImageResponse retVal = ((AeosWebServiceType)(this)).findCarrierImage(inValue);
            return retVal.CarrierImagesResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierImageResponse> AeosWebServiceType.findCarrierImageAsync(findCarrierImage request) {
            return base.Channel.findCarrierImageAsync(request);
        }
        
        /// <summary>
        /// The awaited findCarrierImageResponse carries the image info in CarrierImagesResult.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierImageResponse> findCarrierImageAsync(long CarrierIdImage) {
            findCarrierImage inValue = new findCarrierImage();
            inValue.CarrierIdImage = CarrierIdImage;
            return ((AeosWebServiceType)(this)).findCarrierImageAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCarrierProfileResponse AeosWebServiceType.changeCarrierProfile(changeCarrierProfile request) {
            return base.Channel.changeCarrierProfile(request);
        }
        
        /// <summary>
        /// ProfileInfo is both the argument and the return type. The returned object comes from
        /// ProfileResult in the response, not from ProfileChange.
        /// </summary>
        public ProfileInfo changeCarrierProfile(ProfileInfo ProfileChange) {
            changeCarrierProfile inValue = new changeCarrierProfile();
            inValue.ProfileChange = ProfileChange;
            changeCarrierProfileResponse retVal = ((AeosWebServiceType)(this)).changeCarrierProfile(inValue);
            return retVal.ProfileResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeCarrierProfileResponse> AeosWebServiceType.changeCarrierProfileAsync(changeCarrierProfile request) {
            return base.Channel.changeCarrierProfileAsync(request);
        }
        
        /// <summary>
        /// After awaiting, ProfileResult holds the profile that the synchronous form returns.
        /// </summary>
        public System.Threading.Tasks.Task<changeCarrierProfileResponse> changeCarrierProfileAsync(ProfileInfo ProfileChange) {
            changeCarrierProfile inValue = new changeCarrierProfile();
            inValue.ProfileChange = ProfileChange;
            return ((AeosWebServiceType)(this)).changeCarrierProfileAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        unblockTokenResponse AeosWebServiceType.unblockToken(unblockToken request) {
            return base.Channel.unblockToken(request);
        }
        
        /// <summary>
        /// The input is IdentifierData and the output is IdentifierInfo. Because the types differ,
        /// the identifier details after the call are found only in the returned IdentifierResult.
        /// </summary>
        public IdentifierInfo unblockToken(IdentifierData IdentifierUnblock) {
            unblockToken inValue = new unblockToken();
            inValue.IdentifierUnblock = IdentifierUnblock;
            unblockTokenResponse retVal = ((AeosWebServiceType)(this)).unblockToken(inValue);
            return retVal.IdentifierResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<unblockTokenResponse> AeosWebServiceType.unblockTokenAsync(unblockToken request) {
            return base.Channel.unblockTokenAsync(request);
        }
        
        /// <summary>
        /// The awaited unblockTokenResponse exposes the outcome as IdentifierResult.
        /// </summary>
        public System.Threading.Tasks.Task<unblockTokenResponse> unblockTokenAsync(IdentifierData IdentifierUnblock) {
            unblockToken inValue = new unblockToken();
            inValue.IdentifierUnblock = IdentifierUnblock;
            return ((AeosWebServiceType)(this)).unblockTokenAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarrierTokenResponse AeosWebServiceType.findCarrierToken(findCarrierToken request) {
            return base.Channel.findCarrierToken(request);
        }
        
        /// <summary>
        /// Returns the IdentifierInfo[] from IdentifierList for one carrier id. unblockToken
        /// returns a single value of that element type.
        /// </summary>
        public IdentifierInfo[] findCarrierToken(long CarrierIdToken) {
            findCarrierToken inValue = new findCarrierToken();
            inValue.CarrierIdToken = CarrierIdToken;
            findCarrierTokenResponse retVal = ((AeosWebServiceType)(this)).findCarrierToken(inValue);
            return retVal.IdentifierList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierTokenResponse> AeosWebServiceType.findCarrierTokenAsync(findCarrierToken request) {
            return base.Channel.findCarrierTokenAsync(request);
        }
        
        /// <summary>
        /// Read IdentifierList from the awaited response to get the array.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierTokenResponse> findCarrierTokenAsync(long CarrierIdToken) {
            findCarrierToken inValue = new findCarrierToken();
            inValue.CarrierIdToken = CarrierIdToken;
            return ((AeosWebServiceType)(this)).findCarrierTokenAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeAreaResponse AeosWebServiceType.removeArea(removeArea request) {
            return base.Channel.removeArea(request);
        }
        
        /// <summary>
        /// Id-only area removal, the counterpart of addArea. RemoveResult is returned as an untyped
        /// object.
        /// </summary>
        public object removeArea(long AreaId) {
            removeArea inValue = new removeArea();
            inValue.AreaId = AreaId;
            removeAreaResponse retVal = ((AeosWebServiceType)(this)).removeArea(inValue);
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeAreaResponse> AeosWebServiceType.removeAreaAsync(removeArea request) {
            return base.Channel.removeAreaAsync(request);
        }
        
        /// <summary>
        /// As with every Async overload in this class, the caller awaits the task and reads the
        /// field the synchronous form would return, here RemoveResult of removeAreaResponse.
        /// </summary>
        public System.Threading.Tasks.Task<removeAreaResponse> removeAreaAsync(long AreaId) {
            removeArea inValue = new removeArea();
            inValue.AreaId = AreaId;
            return ((AeosWebServiceType)(this)).removeAreaAsync(inValue);
        }
    }
}

#pragma warning restore 1591
