/*
 * Exposes each remote operation of the AeosWebServiceType contract in two call shapes: a
 * message-level member that takes and returns the request and response wrapper types, and a public
 * overload that takes the bare argument. The public overload builds a fresh wrapper, copies its
 * one argument into it, and reaches the message-level member through a cast to the interface,
 * which hands the wrapper to base.Channel, the proxy that ClientBase keeps for this client
 * instance. Synchronous overloads unwrap one field of the response and return it, while
 * asynchronous overloads return the Task of the whole response. Nothing here validates, retries or
 * catches, so arguments, results and channel exceptions pass through unchanged.
 */
namespace JalmeMex.run {
    public partial class AeosWebServiceTypeClient : System.ServiceModel.ClientBase<AeosWebServiceType>, AeosWebServiceType {
        
        /// <summary>
        /// The attribute only changes how editors list this member. It is an explicit interface
        /// implementation, so it can be reached only through an AeosWebServiceType reference, and
        /// it does not clash with the public overload of the same name that takes a
        /// CarrierStateChange instead of the wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCarrierAttributeResponse AeosWebServiceType.changeCarrierAttribute(changeCarrierAttribute request) {
            // base.Channel is the ClientBase proxy for this client. ClientBase creates it on first
            // use, so whichever operation in this class runs first also pays that setup cost. The
            // call forwards the wrapper untouched and returns whatever the proxy returns.
            return base.Channel.changeCarrierAttribute(request);
        }
        
        /// <summary>
        /// Returns only the CarrierStateResult field of the response. That field has the same
        /// CarrierStateInfo type that findCarrierStates returns further down, so the answer to an
        /// attribute change and the answer to a state lookup can be handled by the same caller
        /// code.
        /// </summary>
        public CarrierStateInfo changeCarrierAttribute(CarrierStateChange CarrierStateChange) {
            // Each call builds a new local wrapper and never reuses it, so two calls made at once
            // on this client cannot overwrite each other's argument inside this method.
            changeCarrierAttribute inValue = new changeCarrierAttribute();
            inValue.CarrierStateChange = CarrierStateChange;
            // The cast is what routes the call to the explicit implementation above. On the class
            // type that member is hidden, and without the cast only the CarrierStateChange
            // overload is in scope, which does not accept the wrapper.
            changeCarrierAttributeResponse retVal = ((AeosWebServiceType)(this)).changeCarrierAttribute(inValue);
            // The field is returned as-is with no null check. If the response carries no
            // CarrierStateResult, the caller gets null rather than an exception from this line.
            return retVal.CarrierStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeCarrierAttributeResponse> AeosWebServiceType.changeCarrierAttributeAsync(changeCarrierAttribute request) {
            // There is no async keyword and no await here. An exception thrown while getting the
            // channel or starting the call surfaces at this call, and a failure of the operation
            // itself surfaces only when the returned task is awaited.
            return base.Channel.changeCarrierAttributeAsync(request);
        }
        
        /// <summary>
        /// Unlike the synchronous overload, this returns the whole response wrapper, so the caller
        /// unwraps it: for example, (await
        /// client.changeCarrierAttributeAsync(change)).CarrierStateResult gives the same value the
        /// synchronous form returns directly.
        /// </summary>
        public System.Threading.Tasks.Task<changeCarrierAttributeResponse> changeCarrierAttributeAsync(CarrierStateChange CarrierStateChange) {
            changeCarrierAttribute inValue = new changeCarrierAttribute();
            inValue.CarrierStateChange = CarrierStateChange;
            // The same interface cast as in the synchronous form, here choosing the Task-returning
            // explicit member. The task is passed on unawaited, so completion and failure belong
            // to the caller.
            return ((AeosWebServiceType)(this)).changeCarrierAttributeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        changeContractorResponse AeosWebServiceType.changeContractor(changeContractor request) {
            return base.Channel.changeContractor(request);
        }
        
        /// <summary>
        /// The argument and the result are both ContractorInfo, but they come from different
        /// places. Nothing here writes back into the argument, so the caller must use the returned
        /// ContractorResult to see what the service holds after the change.
        /// </summary>
        public ContractorInfo changeContractor(ContractorInfo ContractorChange) {
            changeContractor inValue = new changeContractor();
            inValue.ContractorChange = ContractorChange;
            changeContractorResponse retVal = ((AeosWebServiceType)(this)).changeContractor(inValue);
            // A null ContractorResult is passed to the caller unchanged.
            return retVal.ContractorResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeContractorResponse> AeosWebServiceType.changeContractorAsync(changeContractor request) {
            return base.Channel.changeContractorAsync(request);
        }
        
        /// <summary>
        /// The task yields changeContractorResponse, not ContractorInfo. The caller reads
        /// ContractorResult after awaiting, and no argument check happens before the call is
        /// dispatched.
        /// </summary>
        public System.Threading.Tasks.Task<changeContractorResponse> changeContractorAsync(ContractorInfo ContractorChange) {
            changeContractor inValue = new changeContractor();
            inValue.ContractorChange = ContractorChange;
            return ((AeosWebServiceType)(this)).changeContractorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeVisitResponse AeosWebServiceType.removeVisit(removeVisit request) {
            return base.Channel.removeVisit(request);
        }
        
        /// <summary>
        /// The long id is copied as given. Zero, negative or unknown ids reach the service
        /// unchecked. The result is typed object because RemoveResult is returned as-is, so the
        /// caller has to inspect or cast it.
        /// </summary>
        public object removeVisit(long VisitId) {
            removeVisit inValue = new removeVisit();
            inValue.VisitId = VisitId;
            removeVisitResponse retVal = ((AeosWebServiceType)(this)).removeVisit(inValue);
            // RemoveResult is the field that every remove operation in this class returns, and
            // withdrawPermit returns it as well.
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeVisitResponse> AeosWebServiceType.removeVisitAsync(removeVisit request) {
            return base.Channel.removeVisitAsync(request);
        }
        
        /// <summary>
        /// Returns the task of removeVisitResponse. The caller reads RemoveResult after awaiting,
        /// and that result is still typed object.
        /// </summary>
        public System.Threading.Tasks.Task<removeVisitResponse> removeVisitAsync(long VisitId) {
            removeVisit inValue = new removeVisit();
            inValue.VisitId = VisitId;
            return ((AeosWebServiceType)(this)).removeVisitAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCountGroupResponse AeosWebServiceType.findCountGroup(findCountGroup request) {
            return base.Channel.findCountGroup(request);
        }
        
        /// <summary>
        /// The search object goes to the service in one request, and the whole match list comes
        /// back in CountGroupList. No paging, filtering or sorting happens on this side.
        /// </summary>
        public CountGroupInfo[] findCountGroup(CountGroupSearchInfo CountGroupSearchInfo) {
            findCountGroup inValue = new findCountGroup();
            inValue.CountGroupSearchInfo = CountGroupSearchInfo;
            findCountGroupResponse retVal = ((AeosWebServiceType)(this)).findCountGroup(inValue);
            // No empty array is put in place of a null field here, so callers should handle both
            // null and zero-length results.
            return retVal.CountGroupList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCountGroupResponse> AeosWebServiceType.findCountGroupAsync(findCountGroup request) {
            return base.Channel.findCountGroupAsync(request);
        }
        
        /// <summary>
        /// The task carries findCountGroupResponse, and the array is in its CountGroupList field.
        /// </summary>
        public System.Threading.Tasks.Task<findCountGroupResponse> findCountGroupAsync(CountGroupSearchInfo CountGroupSearchInfo) {
            findCountGroup inValue = new findCountGroup();
            inValue.CountGroupSearchInfo = CountGroupSearchInfo;
            return ((AeosWebServiceType)(this)).findCountGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addSecurityLevelTemplateResponse AeosWebServiceType.addSecurityLevelTemplate(addSecurityLevelTemplate request) {
            return base.Channel.addSecurityLevelTemplate(request);
        }
        
        /// <summary>
        /// The input and the result share the SecurityLevelTemplateInfo type. The returned value is
        /// read from SecurityLevelTemplateResult and is a separate field from the argument, so any
        /// values the service fills in appear only there.
        /// </summary>
        public SecurityLevelTemplateInfo addSecurityLevelTemplate(SecurityLevelTemplateInfo SecurityLevelTemplateAdd) {
            addSecurityLevelTemplate inValue = new addSecurityLevelTemplate();
            inValue.SecurityLevelTemplateAdd = SecurityLevelTemplateAdd;
            addSecurityLevelTemplateResponse retVal = ((AeosWebServiceType)(this)).addSecurityLevelTemplate(inValue);
            return retVal.SecurityLevelTemplateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addSecurityLevelTemplateResponse> AeosWebServiceType.addSecurityLevelTemplateAsync(addSecurityLevelTemplate request) {
            return base.Channel.addSecurityLevelTemplateAsync(request);
        }
        
        /// <summary>
        /// The awaited response has to be unwrapped through SecurityLevelTemplateResult to get what
        /// the synchronous overload returns.
        /// </summary>
        public System.Threading.Tasks.Task<addSecurityLevelTemplateResponse> addSecurityLevelTemplateAsync(SecurityLevelTemplateInfo SecurityLevelTemplateAdd) {
            addSecurityLevelTemplate inValue = new addSecurityLevelTemplate();
            inValue.SecurityLevelTemplateAdd = SecurityLevelTemplateAdd;
            return ((AeosWebServiceType)(this)).addSecurityLevelTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeCarResponse AeosWebServiceType.removeCar(removeCar request) {
            return base.Channel.removeCar(request);
        }
        
        /// <summary>
        /// Follows the same pattern as removeVisit: the CarId is copied unchecked and RemoveResult
        /// comes back as object.
        /// </summary>
        public object removeCar(long CarId) {
            removeCar inValue = new removeCar();
            inValue.CarId = CarId;
            removeCarResponse retVal = ((AeosWebServiceType)(this)).removeCar(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeCarResponse> AeosWebServiceType.removeCarAsync(removeCar request) {
            return base.Channel.removeCarAsync(request);
        }
        
        /// <summary>
        /// Returns the task of removeCarResponse without unwrapping it.
        /// </summary>
        public System.Threading.Tasks.Task<removeCarResponse> removeCarAsync(long CarId) {
            removeCar inValue = new removeCar();
            inValue.CarId = CarId;
            return ((AeosWebServiceType)(this)).removeCarAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        changeVendorResponse AeosWebServiceType.changeVendor(changeVendor request) {
            return base.Channel.changeVendor(request);
        }
        
        /// <summary>
        /// VendorInfo serves as both the change request and the result. The method returns the
        /// VendorResult field of the response and leaves the argument as it was.
        /// </summary>
        public VendorInfo changeVendor(VendorInfo VendorChange) {
            changeVendor inValue = new changeVendor();
            inValue.VendorChange = VendorChange;
            changeVendorResponse retVal = ((AeosWebServiceType)(this)).changeVendor(inValue);
            return retVal.VendorResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeVendorResponse> AeosWebServiceType.changeVendorAsync(changeVendor request) {
            return base.Channel.changeVendorAsync(request);
        }
        
        /// <summary>
        /// The caller unwraps VendorResult from the awaited changeVendorResponse.
        /// </summary>
        public System.Threading.Tasks.Task<changeVendorResponse> changeVendorAsync(VendorInfo VendorChange) {
            changeVendor inValue = new changeVendor();
            inValue.VendorChange = VendorChange;
            return ((AeosWebServiceType)(this)).changeVendorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findVisitorResponse AeosWebServiceType.findVisitor(findVisitor request) {
            return base.Channel.findVisitor(request);
        }
        
        /// <summary>
        /// The input type is VisitorSearchInfo, but the element type of the result is
        /// VisitorInfoComplete, not VisitorInfo. Results of this search therefore use a different
        /// type from the VisitInfo that addVisit takes and returns.
        /// </summary>
        public VisitorInfoComplete[] findVisitor(VisitorSearchInfo VisitorSearchInfo) {
            findVisitor inValue = new findVisitor();
            inValue.VisitorSearchInfo = VisitorSearchInfo;
            findVisitorResponse retVal = ((AeosWebServiceType)(this)).findVisitor(inValue);
            // VisitorList is handed back as the same array instance held by the response, with no
            // copy made here.
            return retVal.VisitorList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findVisitorResponse> AeosWebServiceType.findVisitorAsync(findVisitor request) {
            return base.Channel.findVisitorAsync(request);
        }
        
        /// <summary>
        /// The awaited findVisitorResponse holds the matches in VisitorList.
        /// </summary>
        public System.Threading.Tasks.Task<findVisitorResponse> findVisitorAsync(VisitorSearchInfo VisitorSearchInfo) {
            findVisitor inValue = new findVisitor();
            inValue.VisitorSearchInfo = VisitorSearchInfo;
            return ((AeosWebServiceType)(this)).findVisitorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        changeDepartmentResponse AeosWebServiceType.changeDepartment(changeDepartment request) {
            return base.Channel.changeDepartment(request);
        }
        
        /// <summary>
        /// Returns DepartmentResult, which has the DepartmentInfo type that findDepartment lists,
        /// so a changed department and a searched one can be compared as the same type.
        /// </summary>
        public DepartmentInfo changeDepartment(DepartmentInfo DepartmentChange) {
            changeDepartment inValue = new changeDepartment();
            inValue.DepartmentChange = DepartmentChange;
            changeDepartmentResponse retVal = ((AeosWebServiceType)(this)).changeDepartment(inValue);
            return retVal.DepartmentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeDepartmentResponse> AeosWebServiceType.changeDepartmentAsync(changeDepartment request) {
            return base.Channel.changeDepartmentAsync(request);
        }
        
        /// <summary>
        /// Returns the task of changeDepartmentResponse, and DepartmentResult is read from it after
        /// awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<changeDepartmentResponse> changeDepartmentAsync(DepartmentInfo DepartmentChange) {
            changeDepartment inValue = new changeDepartment();
            inValue.DepartmentChange = DepartmentChange;
            return ((AeosWebServiceType)(this)).changeDepartmentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarrierStatesResponse AeosWebServiceType.findCarrierStates(findCarrierStates request) {
            return base.Channel.findCarrierStates(request);
        }
        
        /// <summary>
        /// Takes one carrier id and returns a single CarrierStateInfo rather than an array, unlike
        /// the find operations that take a search object. The id is sent in the CarrierIdStates
        /// field without a range check.
        /// </summary>
        public CarrierStateInfo findCarrierStates(long CarrierIdStates) {
            findCarrierStates inValue = new findCarrierStates();
            inValue.CarrierIdStates = CarrierIdStates;
            findCarrierStatesResponse retVal = ((AeosWebServiceType)(this)).findCarrierStates(inValue);
            // This reads the same CarrierStateResult field name that changeCarrierAttribute's
            // response uses.
            return retVal.CarrierStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierStatesResponse> AeosWebServiceType.findCarrierStatesAsync(findCarrierStates request) {
            return base.Channel.findCarrierStatesAsync(request);
        }
        
        /// <summary>
        /// The awaited findCarrierStatesResponse holds the state in CarrierStateResult.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierStatesResponse> findCarrierStatesAsync(long CarrierIdStates) {
            findCarrierStates inValue = new findCarrierStates();
            inValue.CarrierIdStates = CarrierIdStates;
            return ((AeosWebServiceType)(this)).findCarrierStatesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findDayTimeScheduleResponse AeosWebServiceType.findDayTimeSchedule(findDayTimeSchedule request) {
            return base.Channel.findDayTimeSchedule(request);
        }
        
        /// <summary>
        /// Unlike the other find operations, the search argument here is a DayTimeScheduleInfo
        /// itself, the same type as the result elements, and it is stored in the field named
        /// DayTimeScheduleSearchInfo.
        /// </summary>
        public DayTimeScheduleInfo[] findDayTimeSchedule(DayTimeScheduleInfo DayTimeScheduleSearchInfo) {
            findDayTimeSchedule inValue = new findDayTimeSchedule();
            inValue.DayTimeScheduleSearchInfo = DayTimeScheduleSearchInfo;
            findDayTimeScheduleResponse retVal = ((AeosWebServiceType)(this)).findDayTimeSchedule(inValue);
            // DayTimeScheduleList is returned unchanged. A null list stays null.
            return retVal.DayTimeScheduleList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findDayTimeScheduleResponse> AeosWebServiceType.findDayTimeScheduleAsync(findDayTimeSchedule request) {
            return base.Channel.findDayTimeScheduleAsync(request);
        }
        
        /// <summary>
        /// Same argument shape as the synchronous form, and the list is in DayTimeScheduleList of
        /// the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<findDayTimeScheduleResponse> findDayTimeScheduleAsync(DayTimeScheduleInfo DayTimeScheduleSearchInfo) {
            findDayTimeSchedule inValue = new findDayTimeSchedule();
            inValue.DayTimeScheduleSearchInfo = DayTimeScheduleSearchInfo;
            return ((AeosWebServiceType)(this)).findDayTimeScheduleAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findDepartmentResponse AeosWebServiceType.findDepartment(findDepartment request) {
            return base.Channel.findDepartment(request);
        }
        
        /// <summary>
        /// DepartmentSearchInfo goes in, and the DepartmentList array comes out as-is.
        /// </summary>
        public DepartmentInfo[] findDepartment(DepartmentSearchInfo DepartmentSearchInfo) {
            findDepartment inValue = new findDepartment();
            inValue.DepartmentSearchInfo = DepartmentSearchInfo;
            findDepartmentResponse retVal = ((AeosWebServiceType)(this)).findDepartment(inValue);
            return retVal.DepartmentList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findDepartmentResponse> AeosWebServiceType.findDepartmentAsync(findDepartment request) {
            return base.Channel.findDepartmentAsync(request);
        }
        
        /// <summary>
        /// The task yields findDepartmentResponse, and the caller reads DepartmentList.
        /// </summary>
        public System.Threading.Tasks.Task<findDepartmentResponse> findDepartmentAsync(DepartmentSearchInfo DepartmentSearchInfo) {
            findDepartment inValue = new findDepartment();
            inValue.DepartmentSearchInfo = DepartmentSearchInfo;
            return ((AeosWebServiceType)(this)).findDepartmentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarrierGroupIdOfCarrierResponse AeosWebServiceType.findCarrierGroupIdOfCarrier(findCarrierGroupIdOfCarrier request) {
            return base.Channel.findCarrierGroupIdOfCarrier(request);
        }
        
        /// <summary>
        /// The result type has the same name as the response field it is read from,
        /// CarrierGroupIdResult. It is returned as an object rather than a bare number, so a caller
        /// needing the id has to read it out of that object.
        /// </summary>
        public CarrierGroupIdResult findCarrierGroupIdOfCarrier(long CarrierIdFindGroup) {
            findCarrierGroupIdOfCarrier inValue = new findCarrierGroupIdOfCarrier();
            inValue.CarrierIdFindGroup = CarrierIdFindGroup;
            findCarrierGroupIdOfCarrierResponse retVal = ((AeosWebServiceType)(this)).findCarrierGroupIdOfCarrier(inValue);
            return retVal.CarrierGroupIdResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCarrierGroupIdOfCarrierResponse> AeosWebServiceType.findCarrierGroupIdOfCarrierAsync(findCarrierGroupIdOfCarrier request) {
            return base.Channel.findCarrierGroupIdOfCarrierAsync(request);
        }
        
        /// <summary>
        /// Returns the task of the whole response, so the caller reads CarrierGroupIdResult from it
        /// after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<findCarrierGroupIdOfCarrierResponse> findCarrierGroupIdOfCarrierAsync(long CarrierIdFindGroup) {
            findCarrierGroupIdOfCarrier inValue = new findCarrierGroupIdOfCarrier();
            inValue.CarrierIdFindGroup = CarrierIdFindGroup;
            return ((AeosWebServiceType)(this)).findCarrierGroupIdOfCarrierAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setCountZoneCountGroupAmountResponse AeosWebServiceType.setCountZoneCountGroupAmount(setCountZoneCountGroupAmount request) {
            return base.Channel.setCountZoneCountGroupAmount(request);
        }
        
        /// <summary>
        /// The same CountZoneCountGroupAmountInfo type is sent and received. The method returns
        /// CountZoneCountGroupAmountResult, and the argument is left as it was.
        /// </summary>
        public CountZoneCountGroupAmountInfo setCountZoneCountGroupAmount(CountZoneCountGroupAmountInfo CountZoneCountGroupAmount) {
            setCountZoneCountGroupAmount inValue = new setCountZoneCountGroupAmount();
            inValue.CountZoneCountGroupAmount = CountZoneCountGroupAmount;
            setCountZoneCountGroupAmountResponse retVal = ((AeosWebServiceType)(this)).setCountZoneCountGroupAmount(inValue);
            return retVal.CountZoneCountGroupAmountResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<setCountZoneCountGroupAmountResponse> AeosWebServiceType.setCountZoneCountGroupAmountAsync(setCountZoneCountGroupAmount request) {
            return base.Channel.setCountZoneCountGroupAmountAsync(request);
        }
        
        /// <summary>
        /// The awaited setCountZoneCountGroupAmountResponse carries the stored amount in
        /// CountZoneCountGroupAmountResult.
        /// </summary>
        public System.Threading.Tasks.Task<setCountZoneCountGroupAmountResponse> setCountZoneCountGroupAmountAsync(CountZoneCountGroupAmountInfo CountZoneCountGroupAmount) {
            setCountZoneCountGroupAmount inValue = new setCountZoneCountGroupAmount();
            inValue.CountZoneCountGroupAmount = CountZoneCountGroupAmount;
            return ((AeosWebServiceType)(this)).setCountZoneCountGroupAmountAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        withdrawPermitResponse AeosWebServiceType.withdrawPermit(withdrawPermit request) {
            return base.Channel.withdrawPermit(request);
        }
        
        /// <summary>
        /// Although named as a withdrawal, it returns the RemoveResult field typed object, the same
        /// field and type the remove operations return, so callers can handle its result the same
        /// way.
        /// </summary>
        public object withdrawPermit(PermitWithdraw PermitWithdraw) {
            withdrawPermit inValue = new withdrawPermit();
            inValue.PermitWithdraw = PermitWithdraw;
            withdrawPermitResponse retVal = ((AeosWebServiceType)(this)).withdrawPermit(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<withdrawPermitResponse> AeosWebServiceType.withdrawPermitAsync(withdrawPermit request) {
            return base.Channel.withdrawPermitAsync(request);
        }
        
        /// <summary>
        /// Returns the task of withdrawPermitResponse, and RemoveResult is read after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<withdrawPermitResponse> withdrawPermitAsync(PermitWithdraw PermitWithdraw) {
            withdrawPermit inValue = new withdrawPermit();
            inValue.PermitWithdraw = PermitWithdraw;
            return ((AeosWebServiceType)(this)).withdrawPermitAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findContractorResponse AeosWebServiceType.findContractor(findContractor request) {
            return base.Channel.findContractor(request);
        }
        
        /// <summary>
        /// Matches come back as ContractorInfoComplete elements, a different type from the
        /// ContractorInfo that changeContractor takes. Code moving from a search to an update may
        /// need to map between the two.
        /// </summary>
        public ContractorInfoComplete[] findContractor(ContractorSearchInfo ContractorSearchInfo) {
            findContractor inValue = new findContractor();
            inValue.ContractorSearchInfo = ContractorSearchInfo;
            findContractorResponse retVal = ((AeosWebServiceType)(this)).findContractor(inValue);
            return retVal.ContractorList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findContractorResponse> AeosWebServiceType.findContractorAsync(findContractor request) {
            return base.Channel.findContractorAsync(request);
        }
        
        /// <summary>
        /// The caller reads ContractorList from the awaited findContractorResponse.
        /// </summary>
        public System.Threading.Tasks.Task<findContractorResponse> findContractorAsync(ContractorSearchInfo ContractorSearchInfo) {
            findContractor inValue = new findContractor();
            inValue.ContractorSearchInfo = ContractorSearchInfo;
            return ((AeosWebServiceType)(this)).findContractorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findTokenResponse AeosWebServiceType.findToken(findToken request) {
            return base.Channel.findToken(request);
        }
        
        /// <summary>
        /// Searches by IdentifierSearchInfo and returns the IdentifierAndCarrierIdList array, whose
        /// elements have the type IdentifierAndCarrierIdListIdentifierAndCarrierId, with no further
        /// processing here.
        /// </summary>
        public IdentifierAndCarrierIdListIdentifierAndCarrierId[] findToken(IdentifierSearchInfo IdentifierSearchInfo) {
            findToken inValue = new findToken();
            inValue.IdentifierSearchInfo = IdentifierSearchInfo;
            findTokenResponse retVal = ((AeosWebServiceType)(this)).findToken(inValue);
            return retVal.IdentifierAndCarrierIdList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findTokenResponse> AeosWebServiceType.findTokenAsync(findToken request) {
            return base.Channel.findTokenAsync(request);
        }
        
        /// <summary>
        /// The awaited findTokenResponse holds the pairs in IdentifierAndCarrierIdList.
        /// </summary>
        public System.Threading.Tasks.Task<findTokenResponse> findTokenAsync(IdentifierSearchInfo IdentifierSearchInfo) {
            findToken inValue = new findToken();
            inValue.IdentifierSearchInfo = IdentifierSearchInfo;
            return ((AeosWebServiceType)(this)).findTokenAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findSecurityLevelTemplateResponse AeosWebServiceType.findSecurityLevelTemplate(findSecurityLevelTemplate request) {
            return base.Channel.findSecurityLevelTemplate(request);
        }
        
        /// <summary>
        /// SecurityLevelTemplateList is returned unchanged, and its elements have the same
        /// SecurityLevelTemplateInfo type that addSecurityLevelTemplate takes and returns.
        /// </summary>
        public SecurityLevelTemplateInfo[] findSecurityLevelTemplate(SecurityLevelTemplateSearchInfo SecurityLevelTemplateSearchInfo) {
            findSecurityLevelTemplate inValue = new findSecurityLevelTemplate();
            inValue.SecurityLevelTemplateSearchInfo = SecurityLevelTemplateSearchInfo;
            findSecurityLevelTemplateResponse retVal = ((AeosWebServiceType)(this)).findSecurityLevelTemplate(inValue);
            return retVal.SecurityLevelTemplateList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findSecurityLevelTemplateResponse> AeosWebServiceType.findSecurityLevelTemplateAsync(findSecurityLevelTemplate request) {
            return base.Channel.findSecurityLevelTemplateAsync(request);
        }
        
        /// <summary>
        /// The caller unwraps SecurityLevelTemplateList from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<findSecurityLevelTemplateResponse> findSecurityLevelTemplateAsync(SecurityLevelTemplateSearchInfo SecurityLevelTemplateSearchInfo) {
            findSecurityLevelTemplate inValue = new findSecurityLevelTemplate();
            inValue.SecurityLevelTemplateSearchInfo = SecurityLevelTemplateSearchInfo;
            return ((AeosWebServiceType)(this)).findSecurityLevelTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addVisitResponse AeosWebServiceType.addVisit(addVisit request) {
            return base.Channel.addVisit(request);
        }
        
        /// <summary>
        /// Sends a VisitInfo and returns the VisitInfo from VisitResult, so anything the service
        /// sets on the new visit is visible only in the returned object.
        /// </summary>
        public VisitInfo addVisit(VisitInfo VisitAdd) {
            addVisit inValue = new addVisit();
            inValue.VisitAdd = VisitAdd;
            addVisitResponse retVal = ((AeosWebServiceType)(this)).addVisit(inValue);
            return retVal.VisitResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<addVisitResponse> AeosWebServiceType.addVisitAsync(addVisit request) {
            return base.Channel.addVisitAsync(request);
        }
        
        /// <summary>
        /// The caller reads VisitResult from the awaited addVisitResponse.
        /// </summary>
        public System.Threading.Tasks.Task<addVisitResponse> addVisitAsync(VisitInfo VisitAdd) {
            addVisit inValue = new addVisit();
            inValue.VisitAdd = VisitAdd;
            return ((AeosWebServiceType)(this)).addVisitAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeCountGroupResponse AeosWebServiceType.removeCountGroup(removeCountGroup request) {
            return base.Channel.removeCountGroup(request);
        }
        
        /// <summary>
        /// The CountGroupId is copied unchecked, and the object RemoveResult is returned without
        /// interpretation.
        /// </summary>
        public object removeCountGroup(long CountGroupId) {
            removeCountGroup inValue = new removeCountGroup();
            inValue.CountGroupId = CountGroupId;
            removeCountGroupResponse retVal = ((AeosWebServiceType)(this)).removeCountGroup(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeCountGroupResponse> AeosWebServiceType.removeCountGroupAsync(removeCountGroup request) {
            return base.Channel.removeCountGroupAsync(request);
        }
        
        /// <summary>
        /// Returns the task of removeCountGroupResponse without unwrapping it.
        /// </summary>
        public System.Threading.Tasks.Task<removeCountGroupResponse> removeCountGroupAsync(long CountGroupId) {
            removeCountGroup inValue = new removeCountGroup();
            inValue.CountGroupId = CountGroupId;
            return ((AeosWebServiceType)(this)).removeCountGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeSecurityLevelScenarioResponse AeosWebServiceType.removeSecurityLevelScenario(removeSecurityLevelScenario request) {
            return base.Channel.removeSecurityLevelScenario(request);
        }
        
        /// <summary>
        /// Removal by id again: SecurityLevelScenarioId is copied as given and RemoveResult is
        /// returned as object.
        /// </summary>
        public object removeSecurityLevelScenario(long SecurityLevelScenarioId) {
            removeSecurityLevelScenario inValue = new removeSecurityLevelScenario();
            inValue.SecurityLevelScenarioId = SecurityLevelScenarioId;
            removeSecurityLevelScenarioResponse retVal = ((AeosWebServiceType)(this)).removeSecurityLevelScenario(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeSecurityLevelScenarioResponse> AeosWebServiceType.removeSecurityLevelScenarioAsync(removeSecurityLevelScenario request) {
            return base.Channel.removeSecurityLevelScenarioAsync(request);
        }
        
        /// <summary>
        /// The awaited response holds RemoveResult, which is typed object.
        /// </summary>
        public System.Threading.Tasks.Task<removeSecurityLevelScenarioResponse> removeSecurityLevelScenarioAsync(long SecurityLevelScenarioId) {
            removeSecurityLevelScenario inValue = new removeSecurityLevelScenario();
            inValue.SecurityLevelScenarioId = SecurityLevelScenarioId;
            return ((AeosWebServiceType)(this)).removeSecurityLevelScenarioAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeContractorResponse AeosWebServiceType.removeContractor(removeContractor request) {
            return base.Channel.removeContractor(request);
        }
        
        /// <summary>
        /// The ContractorId is passed straight through, and the untyped RemoveResult comes back
        /// as-is.
        /// </summary>
        public object removeContractor(long ContractorId) {
            removeContractor inValue = new removeContractor();
            inValue.ContractorId = ContractorId;
            removeContractorResponse retVal = ((AeosWebServiceType)(this)).removeContractor(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeContractorResponse> AeosWebServiceType.removeContractorAsync(removeContractor request) {
            return base.Channel.removeContractorAsync(request);
        }
        
        /// <summary>
        /// Returns the task of removeContractorResponse, and the caller unwraps RemoveResult.
        /// </summary>
        public System.Threading.Tasks.Task<removeContractorResponse> removeContractorAsync(long ContractorId) {
            removeContractor inValue = new removeContractor();
            inValue.ContractorId = ContractorId;
            return ((AeosWebServiceType)(this)).removeContractorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeCarrierAttachmentResponse AeosWebServiceType.removeCarrierAttachment(removeCarrierAttachment request) {
            return base.Channel.removeCarrierAttachment(request);
        }
        
        /// <summary>
        /// Unlike the id-based removes, this takes a CarrierAttachmentRemove object and returns a
        /// typed CarrierAttachmentInfo, read from the field CarrierAttachmentsResult, which has a
        /// plural name but holds a single object.
        /// </summary>
        public CarrierAttachmentInfo removeCarrierAttachment(CarrierAttachmentRemove CarrierAttachmentRemove) {
            removeCarrierAttachment inValue = new removeCarrierAttachment();
            inValue.CarrierAttachmentRemove = CarrierAttachmentRemove;
            removeCarrierAttachmentResponse retVal = ((AeosWebServiceType)(this)).removeCarrierAttachment(inValue);
            return retVal.CarrierAttachmentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<removeCarrierAttachmentResponse> AeosWebServiceType.removeCarrierAttachmentAsync(removeCarrierAttachment request) {
            return base.Channel.removeCarrierAttachmentAsync(request);
        }
        
        /// <summary>
        /// The awaited removeCarrierAttachmentResponse carries the result in
        /// CarrierAttachmentsResult.
        /// </summary>
        public System.Threading.Tasks.Task<removeCarrierAttachmentResponse> removeCarrierAttachmentAsync(CarrierAttachmentRemove CarrierAttachmentRemove) {
            removeCarrierAttachment inValue = new removeCarrierAttachment();
            inValue.CarrierAttachmentRemove = CarrierAttachmentRemove;
            return ((AeosWebServiceType)(this)).removeCarrierAttachmentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        changeOrganizationResponse AeosWebServiceType.changeOrganization(changeOrganization request) {
            return base.Channel.changeOrganization(request);
        }
        
        /// <summary>
        /// OrganizationInfo is both the input and the output. The returned OrganizationResult is
        /// read from the response and does not come from the argument.
        /// </summary>
        public OrganizationInfo changeOrganization(OrganizationInfo OrganizationChange) {
            changeOrganization inValue = new changeOrganization();
            inValue.OrganizationChange = OrganizationChange;
            changeOrganizationResponse retVal = ((AeosWebServiceType)(this)).changeOrganization(inValue);
            return retVal.OrganizationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeOrganizationResponse> AeosWebServiceType.changeOrganizationAsync(changeOrganization request) {
            return base.Channel.changeOrganizationAsync(request);
        }
        
        /// <summary>
        /// The caller reads OrganizationResult from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<changeOrganizationResponse> changeOrganizationAsync(OrganizationInfo OrganizationChange) {
            changeOrganization inValue = new changeOrganization();
            inValue.OrganizationChange = OrganizationChange;
            return ((AeosWebServiceType)(this)).changeOrganizationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCountZoneManagerResponse AeosWebServiceType.findCountZoneManager(findCountZoneManager request) {
            return base.Channel.findCountZoneManager(request);
        }
        
        /// <summary>
        /// CountZoneManagerSearchInfo goes in, and the CountZoneManagerList array comes out with no
        /// empty-array substitution.
        /// </summary>
        public CountZoneManagerInfo[] findCountZoneManager(CountZoneManagerSearchInfo CountZoneManagerSearchInfo) {
            findCountZoneManager inValue = new findCountZoneManager();
            inValue.CountZoneManagerSearchInfo = CountZoneManagerSearchInfo;
            findCountZoneManagerResponse retVal = ((AeosWebServiceType)(this)).findCountZoneManager(inValue);
            return retVal.CountZoneManagerList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<findCountZoneManagerResponse> AeosWebServiceType.findCountZoneManagerAsync(findCountZoneManager request) {
            return base.Channel.findCountZoneManagerAsync(request);
        }
        
        /// <summary>
        /// The task yields findCountZoneManagerResponse, and the list is in CountZoneManagerList.
        /// </summary>
        public System.Threading.Tasks.Task<findCountZoneManagerResponse> findCountZoneManagerAsync(CountZoneManagerSearchInfo CountZoneManagerSearchInfo) {
            findCountZoneManager inValue = new findCountZoneManager();
            inValue.CountZoneManagerSearchInfo = CountZoneManagerSearchInfo;
            return ((AeosWebServiceType)(this)).findCountZoneManagerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCarrierVerificationResponse AeosWebServiceType.changeCarrierVerification(changeCarrierVerification request) {
            return base.Channel.changeCarrierVerification(request);
        }
        
        /// <summary>
        /// Takes one VerificationInfo but returns a VerificationInfo array from VerificationList,
        /// so a single change can come back as several entries, or as null if the field is empty.
        /// </summary>
        public VerificationInfo[] changeCarrierVerification(VerificationInfo VerificationChange) {
            changeCarrierVerification inValue = new changeCarrierVerification();
            inValue.VerificationChange = VerificationChange;
            changeCarrierVerificationResponse retVal = ((AeosWebServiceType)(this)).changeCarrierVerification(inValue);
            return retVal.VerificationList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<changeCarrierVerificationResponse> AeosWebServiceType.changeCarrierVerificationAsync(changeCarrierVerification request) {
            return base.Channel.changeCarrierVerificationAsync(request);
        }
        
        /// <summary>
        /// Returns the task of changeCarrierVerificationResponse. The array is read from
        /// VerificationList after awaiting, and, as in every async overload here, nothing is
        /// awaited inside the method.
        /// </summary>
        public System.Threading.Tasks.Task<changeCarrierVerificationResponse> changeCarrierVerificationAsync(VerificationInfo VerificationChange) {
            changeCarrierVerification inValue = new changeCarrierVerification();
            inValue.VerificationChange = VerificationChange;
            return ((AeosWebServiceType)(this)).changeCarrierVerificationAsync(inValue);
        }
    }
}
