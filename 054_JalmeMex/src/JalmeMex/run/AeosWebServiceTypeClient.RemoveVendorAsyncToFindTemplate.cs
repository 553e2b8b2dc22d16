/*
 * Exposes each AeosWebServiceType operation on a ClientBase proxy in two forms. One form is a
 * member that takes a request-wrapper object and implements the interface explicitly; in this file
 * those members pass the wrapper straight to base.Channel. The other is a public overload that
 * takes the bare argument, builds a fresh wrapper, sets its single field, and calls the explicit
 * member through a cast to the interface. Synchronous overloads unwrap one field of the response
 * and return it, while asynchronous overloads return the whole response task. The only state
 * involved is the channel inherited from ClientBase, and no operation needs another to have run
 * first.
 */
namespace JalmeMex.run {
    
    
    public partial class AeosWebServiceTypeClient : System.ServiceModel.ClientBase<AeosWebServiceType>, AeosWebServiceType {
        
        /// <summary>
        /// Puts the id into a new removeVendor request and sends it through the interface's
        /// request-based member. No range check is made, so zero or negative ids go to the service
        /// unchanged. The task resolves to the full removeVendorResponse rather than an unwrapped
        /// value.
        /// </summary>
        public System.Threading.Tasks.Task<removeVendorResponse> removeVendorAsync(long VendorId) {
            removeVendor inValue = new removeVendor();
            inValue.VendorId = VendorId;
            // The cast is required because an explicit interface implementation can only be called
            // through the interface type. Without it, the call would bind to this class's public
            // overloads, and none of them takes a removeVendor argument.
            return ((AeosWebServiceType)(this)).removeVendorAsync(inValue);
        }

        /// <summary>
        /// EditorBrowsableState.Advanced lets editors that honor the attribute hide this
        /// wrapper-based member from default completion lists, which leaves the bare-argument
        /// overload below as the visible entry point.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        assignContactPersonsResponse AeosWebServiceType.assignContactPersons(assignContactPersons request) {
            // The request goes to the channel unchanged. Nothing here catches exceptions, so
            // communication failures, timeouts and service faults reach the caller of either
            // public overload.
            return base.Channel.assignContactPersons(request);
        }
        
        /// <summary>
        /// Blocks the calling thread until the service replies. The returned ContactPersonList is a
        /// single ContactPersonInfo, not an array, and is handed back exactly as the response
        /// carries it.
        /// </summary>
        public ContactPersonInfo assignContactPersons(ContactPersonInfo ContactPersonsAdd) {
            assignContactPersons inValue = new assignContactPersons();
            inValue.ContactPersonsAdd = ContactPersonsAdd;
            // The response is dereferenced without a null check on the next line, so a null
            // response would surface as a NullReferenceException rather than a null result.
            assignContactPersonsResponse retVal = ((AeosWebServiceType)(this)).assignContactPersons(inValue);
            return retVal.ContactPersonList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<assignContactPersonsResponse> AeosWebServiceType.assignContactPersonsAsync(assignContactPersons request) {
            return base.Channel.assignContactPersonsAsync(request);
        }
        
        /// <summary>
        /// Returns the task of the whole response, not the ContactPersonInfo. To get the value the
        /// synchronous overload returns, a caller writes (await
        /// assignContactPersonsAsync(x)).ContactPersonList.
        /// </summary>
        public global::System.Threading.Tasks.Task<assignContactPersonsResponse> assignContactPersonsAsync(ContactPersonInfo ContactPersonsAdd) {
            assignContactPersons inValue = new assignContactPersons();
            inValue.ContactPersonsAdd = ContactPersonsAdd;
            // The request object is built before the call and captured by the channel call. Each
            // invocation gets its own wrapper, so concurrent calls never share a request instance.
            return ((AeosWebServiceType)(this)).assignContactPersonsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeAreaResponse AeosWebServiceType.changeArea(changeArea request) {
            return base.Channel.changeArea(request);
        }
        
        /// <summary>
        /// Sends the AreaInfo as the AreaChange field and returns AreaResult from the response. The
        /// argument and the result share a type, but the result is whatever object the response
        /// holds, so the caller's own instance is not updated in place by this code.
        /// </summary>
        public AreaInfo changeArea(AreaInfo AreaChange) {
            changeArea inValue = new changeArea();
            inValue.AreaChange = AreaChange;
            // Follows the same cast-and-call pattern as every synchronous overload. An area passed
            // in as A comes back as retVal.AreaResult, which the next line returns.
            changeAreaResponse retVal = ((AeosWebServiceType)(this)).changeArea(inValue);
            return retVal.AreaResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<changeAreaResponse> AeosWebServiceType.changeAreaAsync(changeArea request) {
            return base.Channel.changeAreaAsync(request);
        }
        
        /// <summary>
        /// Any exception from the channel is left to the channel's own behaviour, either thrown or
        /// carried in the returned task, because nothing here wraps the call.
        /// </summary>
        public global::System.Threading.Tasks.Task<changeAreaResponse> changeAreaAsync(AreaInfo AreaChange) {
            changeArea inValue = new changeArea();
            inValue.AreaChange = AreaChange;
            return ((AeosWebServiceType)(this)).changeAreaAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCarResponse AeosWebServiceType.changeCar(changeCar request) {
            return base.Channel.changeCar(request);
        }
        
        /// <summary>
        /// Wraps the CarInfo as CarChange, blocks for the reply, and returns CarResult. A null
        /// CarInfo is not rejected here and is placed in the request as null.
        /// </summary>
        public CarInfo changeCar(CarInfo CarChange) {
            changeCar inValue = new changeCar();
            inValue.CarChange = CarChange;
            changeCarResponse retVal = ((AeosWebServiceType)(this)).changeCar(inValue);
            return retVal.CarResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<changeCarResponse> AeosWebServiceType.changeCarAsync(changeCar request) {
            return base.Channel.changeCarAsync(request);
        }
        
        /// <summary>
        /// The caller reads CarResult from the awaited changeCarResponse to get the value the
        /// synchronous changeCar returns.
        /// </summary>
        public global::System.Threading.Tasks.Task<changeCarResponse> changeCarAsync(CarInfo CarChange) {
            changeCar inValue = new changeCar();
            inValue.CarChange = CarChange;
            return ((AeosWebServiceType)(this)).changeCarAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeUnitResponse AeosWebServiceType.changeUnit(changeUnit request) {
            return base.Channel.changeUnit(request);
        }
        
        /// <summary>
        /// Wraps the UnitInfo as UnitChange and returns UnitResult. The shape matches changeArea
        /// and changeCar: one argument in, one field out of the same declared type.
        /// </summary>
        public UnitInfo changeUnit(UnitInfo UnitChange) {
            changeUnit inValue = new changeUnit();
            inValue.UnitChange = UnitChange;
            changeUnitResponse retVal = ((AeosWebServiceType)(this)).changeUnit(inValue);
            return retVal.UnitResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<changeUnitResponse> AeosWebServiceType.changeUnitAsync(changeUnit request) {
            return base.Channel.changeUnitAsync(request);
        }
        
        /// <summary>
        /// The returned task completes with the full changeUnitResponse, and UnitResult must be
        /// read from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<changeUnitResponse> changeUnitAsync(UnitInfo UnitChange) {
            changeUnit inValue = new changeUnit();
            inValue.UnitChange = UnitChange;
            return ((AeosWebServiceType)(this)).changeUnitAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeEntranceGroupResponse AeosWebServiceType.changeEntranceGroup(changeEntranceGroup request) {
            return base.Channel.changeEntranceGroup(request);
        }
        
        /// <summary>
        /// Sends the group as EntranceGroupChange and returns EntranceGroupResult. It pairs with
        /// findEntranceGroup further down, which returns an array of the same EntranceGroupInfo
        /// type.
        /// </summary>
        public EntranceGroupInfo changeEntranceGroup(EntranceGroupInfo EntranceGroupChange) {
            changeEntranceGroup inValue = new changeEntranceGroup();
            inValue.EntranceGroupChange = EntranceGroupChange;
            changeEntranceGroupResponse retVal = ((AeosWebServiceType)(this)).changeEntranceGroup(inValue);
            return retVal.EntranceGroupResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<changeEntranceGroupResponse> AeosWebServiceType.changeEntranceGroupAsync(changeEntranceGroup request) {
            return base.Channel.changeEntranceGroupAsync(request);
        }
        
        /// <summary>
        /// Leaves the unwrapping of EntranceGroupResult to the caller, as every async overload in
        /// this class does.
        /// </summary>
        public global::System.Threading.Tasks.Task<changeEntranceGroupResponse> changeEntranceGroupAsync(EntranceGroupInfo EntranceGroupChange) {
            changeEntranceGroup inValue = new changeEntranceGroup();
            inValue.EntranceGroupChange = EntranceGroupChange;
            return ((AeosWebServiceType)(this)).changeEntranceGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addCarrierImageResponse AeosWebServiceType.addCarrierImage(addCarrierImage request) {
            return base.Channel.addCarrierImage(request);
        }
        
        /// <summary>
        /// The input type CarrierImageAdd differs from the result type CarrierImageInfo. The result
        /// comes from the response field CarrierImagesResult and is a single CarrierImageInfo, as
        /// the declared return type shows.
        /// </summary>
        public CarrierImageInfo addCarrierImage(CarrierImageAdd CarrierImageAdd) {
            addCarrierImage inValue = new addCarrierImage();
            inValue.CarrierImageAdd = CarrierImageAdd;
            // The explicit member reached through this cast only forwards to the channel, so the
            // call costs one round trip with no extra processing on the client side.
            addCarrierImageResponse retVal = ((AeosWebServiceType)(this)).addCarrierImage(inValue);
            return retVal.CarrierImagesResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<addCarrierImageResponse> AeosWebServiceType.addCarrierImageAsync(addCarrierImage request) {
            return base.Channel.addCarrierImageAsync(request);
        }
        
        /// <summary>
        /// The caller awaits addCarrierImageResponse and reads CarrierImagesResult from it. The
        /// parameter and its type share the name CarrierImageAdd, and C# resolves the identifier by
        /// context.
        /// </summary>
        public global::System.Threading.Tasks.Task<addCarrierImageResponse> addCarrierImageAsync(CarrierImageAdd CarrierImageAdd) {
            addCarrierImage inValue = new addCarrierImage();
            inValue.CarrierImageAdd = CarrierImageAdd;
            return ((AeosWebServiceType)(this)).addCarrierImageAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findRegionResponse AeosWebServiceType.findRegion(findRegion request) {
            return base.Channel.findRegion(request);
        }
        
        /// <summary>
        /// The search argument uses RegionInfo, the same type as the result elements. The
        /// RegionList array is returned as received, with no filtering, sorting or replacement of a
        /// null list by an empty array.
        /// </summary>
        public RegionInfo[] findRegion(RegionInfo RegionSearchInfo) {
            findRegion inValue = new findRegion();
            inValue.RegionSearchInfo = RegionSearchInfo;
            findRegionResponse retVal = ((AeosWebServiceType)(this)).findRegion(inValue);
            // Callers should handle both a null and an empty RegionList, because this line returns
            // whichever value the response holds.
            return retVal.RegionList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findRegionResponse> AeosWebServiceType.findRegionAsync(findRegion request) {
            return base.Channel.findRegionAsync(request);
        }
        
        /// <summary>
        /// Resolves to findRegionResponse, and the RegionList array is read from it after awaiting.
        /// </summary>
        public global::System.Threading.Tasks.Task<findRegionResponse> findRegionAsync(RegionInfo RegionSearchInfo) {
            findRegion inValue = new findRegion();
            inValue.RegionSearchInfo = RegionSearchInfo;
            return ((AeosWebServiceType)(this)).findRegionAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findEntranceZoneResponse AeosWebServiceType.findEntranceZone(findEntranceZone request) {
            return base.Channel.findEntranceZone(request);
        }
        
        /// <summary>
        /// Takes a dedicated EntranceZoneSearchInfo, unlike findRegion, and returns the
        /// EntranceZoneList array from the response unchanged.
        /// </summary>
        public EntranceZoneInfo[] findEntranceZone(EntranceZoneSearchInfo EntranceZoneSearchInfo) {
            findEntranceZone inValue = new findEntranceZone();
            inValue.EntranceZoneSearchInfo = EntranceZoneSearchInfo;
            findEntranceZoneResponse retVal = ((AeosWebServiceType)(this)).findEntranceZone(inValue);
            return retVal.EntranceZoneList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findEntranceZoneResponse> AeosWebServiceType.findEntranceZoneAsync(findEntranceZone request) {
            return base.Channel.findEntranceZoneAsync(request);
        }
        
        /// <summary>
        /// As with the synchronous form, the search object is placed in a fresh request, and the
        /// caller reads EntranceZoneList from the awaited response.
        /// </summary>
        public global::System.Threading.Tasks.Task<findEntranceZoneResponse> findEntranceZoneAsync(EntranceZoneSearchInfo EntranceZoneSearchInfo) {
            findEntranceZone inValue = new findEntranceZone();
            inValue.EntranceZoneSearchInfo = EntranceZoneSearchInfo;
            return ((AeosWebServiceType)(this)).findEntranceZoneAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findHolidayResponse AeosWebServiceType.findHoliday(findHoliday request) {
            return base.Channel.findHoliday(request);
        }
        
        /// <summary>
        /// Returns the HolidayList array for the given HolidaySearchInfo. Creating holidays goes
        /// through addHoliday further down, which returns a single HolidayInfo rather than an
        /// array.
        /// </summary>
        public HolidayInfo[] findHoliday(HolidaySearchInfo HolidaySearchInfo) {
            findHoliday inValue = new findHoliday();
            inValue.HolidaySearchInfo = HolidaySearchInfo;
            findHolidayResponse retVal = ((AeosWebServiceType)(this)).findHoliday(inValue);
            return retVal.HolidayList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findHolidayResponse> AeosWebServiceType.findHolidayAsync(findHoliday request) {
            return base.Channel.findHolidayAsync(request);
        }
        
        /// <summary>
        /// Awaiting the task gives findHolidayResponse, whose HolidayList holds the array that the
        /// synchronous overload would return.
        /// </summary>
        public global::System.Threading.Tasks.Task<findHolidayResponse> findHolidayAsync(HolidaySearchInfo HolidaySearchInfo) {
            findHoliday inValue = new findHoliday();
            inValue.HolidaySearchInfo = HolidaySearchInfo;
            return ((AeosWebServiceType)(this)).findHolidayAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addCarrierGroupResponse AeosWebServiceType.addCarrierGroup(addCarrierGroup request) {
            return base.Channel.addCarrierGroup(request);
        }
        
        /// <summary>
        /// Wraps the group as CarrierGroupAdd and returns CarrierGroupResult, a single
        /// CarrierGroupInfo taken from the response.
        /// </summary>
        public CarrierGroupInfo addCarrierGroup(CarrierGroupInfo CarrierGroupAdd) {
            addCarrierGroup inValue = new addCarrierGroup();
            inValue.CarrierGroupAdd = CarrierGroupAdd;
            addCarrierGroupResponse retVal = ((AeosWebServiceType)(this)).addCarrierGroup(inValue);
            return retVal.CarrierGroupResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<addCarrierGroupResponse> AeosWebServiceType.addCarrierGroupAsync(addCarrierGroup request) {
            return base.Channel.addCarrierGroupAsync(request);
        }
        
        /// <summary>
        /// The task's result is addCarrierGroupResponse, and CarrierGroupResult has to be read from
        /// it.
        /// </summary>
        public global::System.Threading.Tasks.Task<addCarrierGroupResponse> addCarrierGroupAsync(CarrierGroupInfo CarrierGroupAdd) {
            addCarrierGroup inValue = new addCarrierGroup();
            inValue.CarrierGroupAdd = CarrierGroupAdd;
            return ((AeosWebServiceType)(this)).addCarrierGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        removeDepartmentResponse AeosWebServiceType.removeDepartment(removeDepartment request) {
            return base.Channel.removeDepartment(request);
        }
        
        /// <summary>
        /// The result is typed object, so the caller must know the service's reply shape and cast
        /// it. The department id is sent unchecked, and the value returned is RemoveResult exactly
        /// as the response holds it.
        /// </summary>
        public object removeDepartment(long DepartmentId) {
            removeDepartment inValue = new removeDepartment();
            inValue.DepartmentId = DepartmentId;
            removeDepartmentResponse retVal = ((AeosWebServiceType)(this)).removeDepartment(inValue);
            // Because the declared type is object, a null RemoveResult and a non-null one are
            // indistinguishable to the compiler. Callers should test the value before casting it.
            return retVal.RemoveResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<removeDepartmentResponse> AeosWebServiceType.removeDepartmentAsync(removeDepartment request) {
            return base.Channel.removeDepartmentAsync(request);
        }
        
        /// <summary>
        /// Resolves to removeDepartmentResponse, and RemoveResult is read from it after awaiting.
        /// </summary>
        public global::System.Threading.Tasks.Task<removeDepartmentResponse> removeDepartmentAsync(long DepartmentId) {
            removeDepartment inValue = new removeDepartment();
            inValue.DepartmentId = DepartmentId;
            return ((AeosWebServiceType)(this)).removeDepartmentAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        deactivateAutoBlockOnCarrierResponse AeosWebServiceType.deactivateAutoBlockOnCarrier(deactivateAutoBlockOnCarrier request) {
            return base.Channel.deactivateAutoBlockOnCarrier(request);
        }
        
        /// <summary>
        /// Sends the carrier id in the field CarrierIdResetAB and returns CarrierStateResult, a
        /// CarrierStateInfo taken from the reply. No state is cached here, so each call asks the
        /// service again.
        /// </summary>
        public CarrierStateInfo deactivateAutoBlockOnCarrier(long CarrierIdResetAB) {
            deactivateAutoBlockOnCarrier inValue = new deactivateAutoBlockOnCarrier();
            inValue.CarrierIdResetAB = CarrierIdResetAB;
            deactivateAutoBlockOnCarrierResponse retVal = ((AeosWebServiceType)(this)).deactivateAutoBlockOnCarrier(inValue);
            return retVal.CarrierStateResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<deactivateAutoBlockOnCarrierResponse> AeosWebServiceType.deactivateAutoBlockOnCarrierAsync(deactivateAutoBlockOnCarrier request) {
            return base.Channel.deactivateAutoBlockOnCarrierAsync(request);
        }
        
        /// <summary>
        /// The caller reads CarrierStateResult from the awaited
        /// deactivateAutoBlockOnCarrierResponse.
        /// </summary>
        public global::System.Threading.Tasks.Task<deactivateAutoBlockOnCarrierResponse> deactivateAutoBlockOnCarrierAsync(long CarrierIdResetAB) {
            deactivateAutoBlockOnCarrier inValue = new deactivateAutoBlockOnCarrier();
            inValue.CarrierIdResetAB = CarrierIdResetAB;
            return ((AeosWebServiceType)(this)).deactivateAutoBlockOnCarrierAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        assignGuidesResponse AeosWebServiceType.assignGuides(assignGuides request) {
            return base.Channel.assignGuides(request);
        }
        
        /// <summary>
        /// The response field GuidesList is typed as a single GuideInfo, not an array, and that one
        /// object is returned as it stands.
        /// </summary>
        public GuideInfo assignGuides(GuideInfo GuidesAdd) {
            assignGuides inValue = new assignGuides();
            inValue.GuidesAdd = GuidesAdd;
            assignGuidesResponse retVal = ((AeosWebServiceType)(this)).assignGuides(inValue);
            return retVal.GuidesList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<assignGuidesResponse> AeosWebServiceType.assignGuidesAsync(assignGuides request) {
            return base.Channel.assignGuidesAsync(request);
        }
        
        /// <summary>
        /// The task completes with assignGuidesResponse, and its GuidesList is the single GuideInfo
        /// the synchronous overload returns.
        /// </summary>
        public global::System.Threading.Tasks.Task<assignGuidesResponse> assignGuidesAsync(GuideInfo GuidesAdd) {
            assignGuides inValue = new assignGuides();
            inValue.GuidesAdd = GuidesAdd;
            return ((AeosWebServiceType)(this)).assignGuidesAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeCarrierAttachmentResponse AeosWebServiceType.changeCarrierAttachment(changeCarrierAttachment request) {
            return base.Channel.changeCarrierAttachment(request);
        }
        
        /// <summary>
        /// The change request type CarrierAttachmentChange differs from the result type
        /// CarrierAttachmentInfo. The result comes from CarrierAttachmentsResult, the same field
        /// name that findCarrierAttachment reads.
        /// </summary>
        public CarrierAttachmentInfo changeCarrierAttachment(CarrierAttachmentChange CarrierAttachmentChange) {
            changeCarrierAttachment inValue = new changeCarrierAttachment();
            inValue.CarrierAttachmentChange = CarrierAttachmentChange;
            changeCarrierAttachmentResponse retVal = ((AeosWebServiceType)(this)).changeCarrierAttachment(inValue);
            return retVal.CarrierAttachmentsResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<changeCarrierAttachmentResponse> AeosWebServiceType.changeCarrierAttachmentAsync(changeCarrierAttachment request) {
            return base.Channel.changeCarrierAttachmentAsync(request);
        }
        
        /// <summary>
        /// The caller awaits changeCarrierAttachmentResponse and reads CarrierAttachmentsResult to
        /// get the resulting CarrierAttachmentInfo.
        /// </summary>
        public global::System.Threading.Tasks.Task<changeCarrierAttachmentResponse> changeCarrierAttachmentAsync(CarrierAttachmentChange CarrierAttachmentChange) {
            changeCarrierAttachment inValue = new changeCarrierAttachment();
            inValue.CarrierAttachmentChange = CarrierAttachmentChange;
            return ((AeosWebServiceType)(this)).changeCarrierAttachmentAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCarrierAttachmentResponse AeosWebServiceType.findCarrierAttachment(findCarrierAttachment request) {
            return base.Channel.findCarrierAttachment(request);
        }
        
        /// <summary>
        /// Looks attachments up by carrier id and returns a single CarrierAttachmentInfo rather
        /// than an array, unlike the other find operations in this class.
        /// </summary>
        public CarrierAttachmentInfo findCarrierAttachment(long CarrierIdAttachment) {
            findCarrierAttachment inValue = new findCarrierAttachment();
            inValue.CarrierIdAttachment = CarrierIdAttachment;
            findCarrierAttachmentResponse retVal = ((AeosWebServiceType)(this)).findCarrierAttachment(inValue);
            return retVal.CarrierAttachmentsResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findCarrierAttachmentResponse> AeosWebServiceType.findCarrierAttachmentAsync(findCarrierAttachment request) {
            return base.Channel.findCarrierAttachmentAsync(request);
        }
        
        /// <summary>
        /// The id is copied into a new findCarrierAttachment request. Awaiting the task gives the
        /// response, whose CarrierAttachmentsResult holds the attachment info.
        /// </summary>
        public global::System.Threading.Tasks.Task<findCarrierAttachmentResponse> findCarrierAttachmentAsync(long CarrierIdAttachment) {
            findCarrierAttachment inValue = new findCarrierAttachment();
            inValue.CarrierIdAttachment = CarrierIdAttachment;
            return ((AeosWebServiceType)(this)).findCarrierAttachmentAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findCountZoneResponse AeosWebServiceType.findCountZone(findCountZone request) {
            return base.Channel.findCountZone(request);
        }
        
        /// <summary>
        /// Returns the CountZoneList array for the given CountZoneSearchInfo. The zones it yields
        /// are the kind configured by configureCountZoneCountGroup below.
        /// </summary>
        public CountZoneInfo[] findCountZone(CountZoneSearchInfo CountZoneSearchInfo) {
            findCountZone inValue = new findCountZone();
            inValue.CountZoneSearchInfo = CountZoneSearchInfo;
            findCountZoneResponse retVal = ((AeosWebServiceType)(this)).findCountZone(inValue);
            return retVal.CountZoneList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findCountZoneResponse> AeosWebServiceType.findCountZoneAsync(findCountZone request) {
            return base.Channel.findCountZoneAsync(request);
        }
        
        /// <summary>
        /// Resolves to findCountZoneResponse, and CountZoneList is read from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<findCountZoneResponse> findCountZoneAsync(CountZoneSearchInfo CountZoneSearchInfo) {
            findCountZone inValue = new findCountZone();
            inValue.CountZoneSearchInfo = CountZoneSearchInfo;
            return ((AeosWebServiceType)(this)).findCountZoneAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addCarrierCountGroupResponse AeosWebServiceType.addCarrierCountGroup(addCarrierCountGroup request) {
            return base.Channel.addCarrierCountGroup(request);
        }
        
        /// <summary>
        /// The argument type CarrierIdAddCountGroup also names the request field. The result is a
        /// long[] taken from CarrierCountGroupResult, returned as received with no check for null
        /// or empty.
        /// </summary>
        public long[] addCarrierCountGroup(CarrierIdAddCountGroup CarrierIdAddCountGroup) {
            addCarrierCountGroup inValue = new addCarrierCountGroup();
            inValue.CarrierIdAddCountGroup = CarrierIdAddCountGroup;
            addCarrierCountGroupResponse retVal = ((AeosWebServiceType)(this)).addCarrierCountGroup(inValue);
            // An empty array and a null array both pass through unchanged, so callers iterating
            // the result need to guard against null.
            return retVal.CarrierCountGroupResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<addCarrierCountGroupResponse> AeosWebServiceType.addCarrierCountGroupAsync(addCarrierCountGroup request) {
            return base.Channel.addCarrierCountGroupAsync(request);
        }
        
        /// <summary>
        /// The caller gets addCarrierCountGroupResponse and reads the long[] from
        /// CarrierCountGroupResult.
        /// </summary>
        public global::System.Threading.Tasks.Task<addCarrierCountGroupResponse> addCarrierCountGroupAsync(CarrierIdAddCountGroup CarrierIdAddCountGroup) {
            addCarrierCountGroup inValue = new addCarrierCountGroup();
            inValue.CarrierIdAddCountGroup = CarrierIdAddCountGroup;
            return ((AeosWebServiceType)(this)).addCarrierCountGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findUnconfirmedAccessPointResponse AeosWebServiceType.findUnconfirmedAccessPoint(findUnconfirmedAccessPoint request) {
            return base.Channel.findUnconfirmedAccessPoint(request);
        }
        
        /// <summary>
        /// Queries by UnconfirmedAccessPointSearchInfo and returns the UnconfirmedAccessPointList
        /// array as the response holds it.
        /// </summary>
        public UnconfirmedAccessPointInfo[] findUnconfirmedAccessPoint(UnconfirmedAccessPointSearchInfo UnconfirmedAccessPointSearchInfo) {
            findUnconfirmedAccessPoint inValue = new findUnconfirmedAccessPoint();
            inValue.UnconfirmedAccessPointSearchInfo = UnconfirmedAccessPointSearchInfo;
            findUnconfirmedAccessPointResponse retVal = ((AeosWebServiceType)(this)).findUnconfirmedAccessPoint(inValue);
            return retVal.UnconfirmedAccessPointList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findUnconfirmedAccessPointResponse> AeosWebServiceType.findUnconfirmedAccessPointAsync(findUnconfirmedAccessPoint request) {
            return base.Channel.findUnconfirmedAccessPointAsync(request);
        }
        
        /// <summary>
        /// Awaiting gives findUnconfirmedAccessPointResponse. As with the synchronous form, the
        /// array may be null or empty.
        /// </summary>
        public global::System.Threading.Tasks.Task<findUnconfirmedAccessPointResponse> findUnconfirmedAccessPointAsync(UnconfirmedAccessPointSearchInfo UnconfirmedAccessPointSearchInfo) {
            findUnconfirmedAccessPoint inValue = new findUnconfirmedAccessPoint();
            inValue.UnconfirmedAccessPointSearchInfo = UnconfirmedAccessPointSearchInfo;
            return ((AeosWebServiceType)(this)).findUnconfirmedAccessPointAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findIdentifierTypeResponse AeosWebServiceType.findIdentifierType(findIdentifierType request) {
            return base.Channel.findIdentifierType(request);
        }
        
        /// <summary>
        /// Like findRegion, the search argument uses the result's own type, IdentifierTypeInfo. The
        /// IdentifierTypeList array is returned without any processing.
        /// </summary>
        public IdentifierTypeInfo[] findIdentifierType(IdentifierTypeInfo IdentifierTypeSearchInfo) {
            findIdentifierType inValue = new findIdentifierType();
            inValue.IdentifierTypeSearchInfo = IdentifierTypeSearchInfo;
            findIdentifierTypeResponse retVal = ((AeosWebServiceType)(this)).findIdentifierType(inValue);
            return retVal.IdentifierTypeList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findIdentifierTypeResponse> AeosWebServiceType.findIdentifierTypeAsync(findIdentifierType request) {
            return base.Channel.findIdentifierTypeAsync(request);
        }
        
        /// <summary>
        /// The task's response carries IdentifierTypeList, which the caller unwraps.
        /// </summary>
        public global::System.Threading.Tasks.Task<findIdentifierTypeResponse> findIdentifierTypeAsync(IdentifierTypeInfo IdentifierTypeSearchInfo) {
            findIdentifierType inValue = new findIdentifierType();
            inValue.IdentifierTypeSearchInfo = IdentifierTypeSearchInfo;
            return ((AeosWebServiceType)(this)).findIdentifierTypeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        assignTokenResponse AeosWebServiceType.assignToken(assignToken request) {
            return base.Channel.assignToken(request);
        }
        
        /// <summary>
        /// Takes CarrierIdentifierData in the field IdentifierAdd and returns IdentifierResult, a
        /// single IdentifierInfo, so the input and output types differ.
        /// </summary>
        public IdentifierInfo assignToken(CarrierIdentifierData IdentifierAdd) {
            assignToken inValue = new assignToken();
            inValue.IdentifierAdd = IdentifierAdd;
            assignTokenResponse retVal = ((AeosWebServiceType)(this)).assignToken(inValue);
            return retVal.IdentifierResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<assignTokenResponse> AeosWebServiceType.assignTokenAsync(assignToken request) {
            return base.Channel.assignTokenAsync(request);
        }
        
        /// <summary>
        /// The caller awaits assignTokenResponse and reads IdentifierResult from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<assignTokenResponse> assignTokenAsync(CarrierIdentifierData IdentifierAdd) {
            assignToken inValue = new assignToken();
            inValue.IdentifierAdd = IdentifierAdd;
            return ((AeosWebServiceType)(this)).assignTokenAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeEntranceResponse AeosWebServiceType.changeEntrance(changeEntrance request) {
            return base.Channel.changeEntrance(request);
        }
        
        /// <summary>
        /// Sends EntranceChange and returns EntranceResult, which has the same EntranceInfo type as
        /// the argument but is a separate value taken from the response.
        /// </summary>
        public EntranceInfo changeEntrance(EntranceInfo EntranceChange) {
            changeEntrance inValue = new changeEntrance();
            inValue.EntranceChange = EntranceChange;
            changeEntranceResponse retVal = ((AeosWebServiceType)(this)).changeEntrance(inValue);
            return retVal.EntranceResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<changeEntranceResponse> AeosWebServiceType.changeEntranceAsync(changeEntrance request) {
            return base.Channel.changeEntranceAsync(request);
        }
        
        /// <summary>
        /// The task resolves to changeEntranceResponse, and EntranceResult must be read from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<changeEntranceResponse> changeEntranceAsync(EntranceInfo EntranceChange) {
            changeEntrance inValue = new changeEntrance();
            inValue.EntranceChange = EntranceChange;
            return ((AeosWebServiceType)(this)).changeEntranceAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        changeVisitResponse AeosWebServiceType.changeVisit(changeVisit request) {
            return base.Channel.changeVisit(request);
        }
        
        /// <summary>
        /// Sends the VisitInfo as VisitChange and returns VisitResult. A null argument is passed
        /// through to the request without a check.
        /// </summary>
        public VisitInfo changeVisit(VisitInfo VisitChange) {
            changeVisit inValue = new changeVisit();
            inValue.VisitChange = VisitChange;
            changeVisitResponse retVal = ((AeosWebServiceType)(this)).changeVisit(inValue);
            return retVal.VisitResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<changeVisitResponse> AeosWebServiceType.changeVisitAsync(changeVisit request) {
            return base.Channel.changeVisitAsync(request);
        }
        
        /// <summary>
        /// The caller unwraps VisitResult from the awaited changeVisitResponse.
        /// </summary>
        public global::System.Threading.Tasks.Task<changeVisitResponse> changeVisitAsync(VisitInfo VisitChange) {
            changeVisit inValue = new changeVisit();
            inValue.VisitChange = VisitChange;
            return ((AeosWebServiceType)(this)).changeVisitAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        addHolidayResponse AeosWebServiceType.addHoliday(addHoliday request) {
            return base.Channel.addHoliday(request);
        }
        
        /// <summary>
        /// Returns HolidayResult, one HolidayInfo. It follows the same in-and-out pattern as
        /// addCarrierGroup but carries holiday data.
        /// </summary>
        public HolidayInfo addHoliday(HolidayInfo HolidayAdd) {
            addHoliday inValue = new addHoliday();
            inValue.HolidayAdd = HolidayAdd;
            addHolidayResponse retVal = ((AeosWebServiceType)(this)).addHoliday(inValue);
            return retVal.HolidayResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<addHolidayResponse> AeosWebServiceType.addHolidayAsync(addHoliday request) {
            return base.Channel.addHolidayAsync(request);
        }
        
        /// <summary>
        /// Awaiting yields addHolidayResponse, and HolidayResult is read from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<addHolidayResponse> addHolidayAsync(HolidayInfo HolidayAdd) {
            addHoliday inValue = new addHoliday();
            inValue.HolidayAdd = HolidayAdd;
            return ((AeosWebServiceType)(this)).addHolidayAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        configureCountZoneCountGroupResponse AeosWebServiceType.configureCountZoneCountGroup(configureCountZoneCountGroup request) {
            return base.Channel.configureCountZoneCountGroup(request);
        }
        
        /// <summary>
        /// The argument and the result both have type CountZoneCountGroupConfigurationInfo. The
        /// returned value comes from CountZoneCountGroupConfigurationResult in the response, not
        /// from the argument.
        /// </summary>
        public CountZoneCountGroupConfigurationInfo configureCountZoneCountGroup(CountZoneCountGroupConfigurationInfo CountZoneCountGroupConfiguration) {
            configureCountZoneCountGroup inValue = new configureCountZoneCountGroup();
            inValue.CountZoneCountGroupConfiguration = CountZoneCountGroupConfiguration;
            configureCountZoneCountGroupResponse retVal = ((AeosWebServiceType)(this)).configureCountZoneCountGroup(inValue);
            return retVal.CountZoneCountGroupConfigurationResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<configureCountZoneCountGroupResponse> AeosWebServiceType.configureCountZoneCountGroupAsync(configureCountZoneCountGroup request) {
            return base.Channel.configureCountZoneCountGroupAsync(request);
        }
        
        /// <summary>
        /// The caller reads CountZoneCountGroupConfigurationResult from the awaited
        /// configureCountZoneCountGroupResponse.
        /// </summary>
        public global::System.Threading.Tasks.Task<configureCountZoneCountGroupResponse> configureCountZoneCountGroupAsync(CountZoneCountGroupConfigurationInfo CountZoneCountGroupConfiguration) {
            configureCountZoneCountGroup inValue = new configureCountZoneCountGroup();
            inValue.CountZoneCountGroupConfiguration = CountZoneCountGroupConfiguration;
            return ((AeosWebServiceType)(this)).configureCountZoneCountGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findEntranceGroupResponse AeosWebServiceType.findEntranceGroup(findEntranceGroup request) {
            return base.Channel.findEntranceGroup(request);
        }
        
        /// <summary>
        /// Returns the EntranceGroupList array for an EntranceGroupSearchInfo. Its elements have
        /// the type that changeEntranceGroup accepts.
        /// </summary>
        public EntranceGroupInfo[] findEntranceGroup(EntranceGroupSearchInfo EntranceGroupSearchInfo) {
            findEntranceGroup inValue = new findEntranceGroup();
            inValue.EntranceGroupSearchInfo = EntranceGroupSearchInfo;
            findEntranceGroupResponse retVal = ((AeosWebServiceType)(this)).findEntranceGroup(inValue);
            return retVal.EntranceGroupList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findEntranceGroupResponse> AeosWebServiceType.findEntranceGroupAsync(findEntranceGroup request) {
            return base.Channel.findEntranceGroupAsync(request);
        }
        
        /// <summary>
        /// Resolves to findEntranceGroupResponse, and EntranceGroupList is read from it.
        /// </summary>
        public global::System.Threading.Tasks.Task<findEntranceGroupResponse> findEntranceGroupAsync(EntranceGroupSearchInfo EntranceGroupSearchInfo) {
            findEntranceGroup inValue = new findEntranceGroup();
            inValue.EntranceGroupSearchInfo = EntranceGroupSearchInfo;
            return ((AeosWebServiceType)(this)).findEntranceGroupAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        findTemplateResponse AeosWebServiceType.findTemplate(findTemplate request) {
            return base.Channel.findTemplate(request);
        }
        
        /// <summary>
        /// Returns the TemplateList array for a TemplateSearchInfo, unchanged from the response.
        /// The same wrap, cast, call and unwrap steps as every other synchronous overload in this
        /// class are used.
        /// </summary>
        public TemplateInfo[] findTemplate(TemplateSearchInfo TemplateSearchInfo) {
            findTemplate inValue = new findTemplate();
            inValue.TemplateSearchInfo = TemplateSearchInfo;
            findTemplateResponse retVal = ((AeosWebServiceType)(this)).findTemplate(inValue);
            // A null or empty TemplateList is returned as is, with no default substituted here.
            return retVal.TemplateList;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<findTemplateResponse> AeosWebServiceType.findTemplateAsync(findTemplate request) {
            return base.Channel.findTemplateAsync(request);
        }
        
        /// <summary>
        /// The task completes with findTemplateResponse, and the caller reads TemplateList from it
        /// to get the same array the synchronous overload returns.
        /// </summary>
        public global::System.Threading.Tasks.Task<findTemplateResponse> findTemplateAsync(TemplateSearchInfo TemplateSearchInfo) {
            findTemplate inValue = new findTemplate();
            inValue.TemplateSearchInfo = TemplateSearchInfo;
            return ((AeosWebServiceType)(this)).findTemplateAsync(inValue);
        }
    }
}
