// The web-service contract the generated client AeosWebServiceTypeClient (AeosWebServiceTypeClient*.cs)
// implements, written from that client: one operation per call it makes, each request and response
// message with the members it sets and reads, and the data contracts with the members the driver uses.
// Each Task-returning operation carries [TaskReply] (at the end of this file), so that Mono, which takes
// XAsync as an operation of its own, reads its reply as X's.
namespace JalmeMex.run {
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:JalmeMex.run")]
    public interface AeosWebServiceType {
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/activateAPBOnCarrier", ReplyAction="*")]
        activateAPBOnCarrierResponse activateAPBOnCarrier(activateAPBOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/activateAPBOnCarrier", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<activateAPBOnCarrierResponse> activateAPBOnCarrierAsync(activateAPBOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/activateAutoBlockOnCarrier", ReplyAction="*")]
        activateAutoBlockOnCarrierResponse activateAutoBlockOnCarrier(activateAutoBlockOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/activateAutoBlockOnCarrier", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<activateAutoBlockOnCarrierResponse> activateAutoBlockOnCarrierAsync(activateAutoBlockOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/activateSecurityLevelScenario", ReplyAction="*")]
        activateSecurityLevelScenarioResponse activateSecurityLevelScenario(activateSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/activateSecurityLevelScenario", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<activateSecurityLevelScenarioResponse> activateSecurityLevelScenarioAsync(activateSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addArea", ReplyAction="*")]
        addAreaResponse addArea(addArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addArea", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addAreaResponse> addAreaAsync(addArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCar", ReplyAction="*")]
        addCarResponse addCar(addCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCar", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCarResponse> addCarAsync(addCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierAttachment", ReplyAction="*")]
        addCarrierAttachmentResponse addCarrierAttachment(addCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierAttachment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCarrierAttachmentResponse> addCarrierAttachmentAsync(addCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierAuthorizations", ReplyAction="*")]
        addCarrierAuthorizationsResponse addCarrierAuthorizations(addCarrierAuthorizations request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierAuthorizations", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCarrierAuthorizationsResponse> addCarrierAuthorizationsAsync(addCarrierAuthorizations request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierCountGroup", ReplyAction="*")]
        addCarrierCountGroupResponse addCarrierCountGroup(addCarrierCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCarrierCountGroupResponse> addCarrierCountGroupAsync(addCarrierCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierGroup", ReplyAction="*")]
        addCarrierGroupResponse addCarrierGroup(addCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCarrierGroupResponse> addCarrierGroupAsync(addCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierImage", ReplyAction="*")]
        addCarrierImageResponse addCarrierImage(addCarrierImage request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCarrierImage", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCarrierImageResponse> addCarrierImageAsync(addCarrierImage request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addContractor", ReplyAction="*")]
        addContractorResponse addContractor(addContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addContractor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addContractorResponse> addContractorAsync(addContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCountGroup", ReplyAction="*")]
        addCountGroupResponse addCountGroup(addCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCountGroupResponse> addCountGroupAsync(addCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCountZone", ReplyAction="*")]
        addCountZoneResponse addCountZone(addCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCountZone", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCountZoneResponse> addCountZoneAsync(addCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCountry", ReplyAction="*")]
        addCountryResponse addCountry(addCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addCountry", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addCountryResponse> addCountryAsync(addCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addDayTimeSchedule", ReplyAction="*")]
        addDayTimeScheduleResponse addDayTimeSchedule(addDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addDayTimeSchedule", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addDayTimeScheduleResponse> addDayTimeScheduleAsync(addDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addDepartment", ReplyAction="*")]
        addDepartmentResponse addDepartment(addDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addDepartment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addDepartmentResponse> addDepartmentAsync(addDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addEmployee", ReplyAction="*")]
        addEmployeeResponse addEmployee(addEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addEmployee", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addEmployeeResponse> addEmployeeAsync(addEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addEntrance", ReplyAction="*")]
        addEntranceResponse addEntrance(addEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addEntrance", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addEntranceResponse> addEntranceAsync(addEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addEntranceGroup", ReplyAction="*")]
        addEntranceGroupResponse addEntranceGroup(addEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addEntranceGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addEntranceGroupResponse> addEntranceGroupAsync(addEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addHoliday", ReplyAction="*")]
        addHolidayResponse addHoliday(addHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addHoliday", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addHolidayResponse> addHolidayAsync(addHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addOrganization", ReplyAction="*")]
        addOrganizationResponse addOrganization(addOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addOrganization", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addOrganizationResponse> addOrganizationAsync(addOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addPermit", ReplyAction="*")]
        addPermitResponse addPermit(addPermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addPermit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addPermitResponse> addPermitAsync(addPermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addRegion", ReplyAction="*")]
        addRegionResponse addRegion(addRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addRegion", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addRegionResponse> addRegionAsync(addRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addSecurityLevelScenario", ReplyAction="*")]
        addSecurityLevelScenarioResponse addSecurityLevelScenario(addSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addSecurityLevelScenario", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addSecurityLevelScenarioResponse> addSecurityLevelScenarioAsync(addSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addSecurityLevelTemplate", ReplyAction="*")]
        addSecurityLevelTemplateResponse addSecurityLevelTemplate(addSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addSecurityLevelTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addSecurityLevelTemplateResponse> addSecurityLevelTemplateAsync(addSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addSecurityLevelType", ReplyAction="*")]
        addSecurityLevelTypeResponse addSecurityLevelType(addSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addSecurityLevelType", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addSecurityLevelTypeResponse> addSecurityLevelTypeAsync(addSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addTemplate", ReplyAction="*")]
        addTemplateResponse addTemplate(addTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addTemplateResponse> addTemplateAsync(addTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addToken", ReplyAction="*")]
        addTokenResponse addToken(addToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addTokenResponse> addTokenAsync(addToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addUnit", ReplyAction="*")]
        addUnitResponse addUnit(addUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addUnit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addUnitResponse> addUnitAsync(addUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addVendor", ReplyAction="*")]
        addVendorResponse addVendor(addVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addVendor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addVendorResponse> addVendorAsync(addVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addVisit", ReplyAction="*")]
        addVisitResponse addVisit(addVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addVisit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addVisitResponse> addVisitAsync(addVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addVisitor", ReplyAction="*")]
        addVisitorResponse addVisitor(addVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/addVisitor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<addVisitorResponse> addVisitorAsync(addVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/assignContactPersons", ReplyAction="*")]
        assignContactPersonsResponse assignContactPersons(assignContactPersons request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/assignContactPersons", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<assignContactPersonsResponse> assignContactPersonsAsync(assignContactPersons request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/assignGuides", ReplyAction="*")]
        assignGuidesResponse assignGuides(assignGuides request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/assignGuides", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<assignGuidesResponse> assignGuidesAsync(assignGuides request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/assignToken", ReplyAction="*")]
        assignTokenResponse assignToken(assignToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/assignToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<assignTokenResponse> assignTokenAsync(assignToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/blockCarrier", ReplyAction="*")]
        blockCarrierResponse blockCarrier(blockCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/blockCarrier", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<blockCarrierResponse> blockCarrierAsync(blockCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/blockToken", ReplyAction="*")]
        blockTokenResponse blockToken(blockToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/blockToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<blockTokenResponse> blockTokenAsync(blockToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeAccessPoint", ReplyAction="*")]
        changeAccessPointResponse changeAccessPoint(changeAccessPoint request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeAccessPoint", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeAccessPointResponse> changeAccessPointAsync(changeAccessPoint request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeArea", ReplyAction="*")]
        changeAreaResponse changeArea(changeArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeArea", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeAreaResponse> changeAreaAsync(changeArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCar", ReplyAction="*")]
        changeCarResponse changeCar(changeCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCar", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCarResponse> changeCarAsync(changeCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierAttachment", ReplyAction="*")]
        changeCarrierAttachmentResponse changeCarrierAttachment(changeCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierAttachment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCarrierAttachmentResponse> changeCarrierAttachmentAsync(changeCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierAttribute", ReplyAction="*")]
        changeCarrierAttributeResponse changeCarrierAttribute(changeCarrierAttribute request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierAttribute", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCarrierAttributeResponse> changeCarrierAttributeAsync(changeCarrierAttribute request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierGroup", ReplyAction="*")]
        changeCarrierGroupResponse changeCarrierGroup(changeCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCarrierGroupResponse> changeCarrierGroupAsync(changeCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierProfile", ReplyAction="*")]
        changeCarrierProfileResponse changeCarrierProfile(changeCarrierProfile request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierProfile", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCarrierProfileResponse> changeCarrierProfileAsync(changeCarrierProfile request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierVerification", ReplyAction="*")]
        changeCarrierVerificationResponse changeCarrierVerification(changeCarrierVerification request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCarrierVerification", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCarrierVerificationResponse> changeCarrierVerificationAsync(changeCarrierVerification request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeContractor", ReplyAction="*")]
        changeContractorResponse changeContractor(changeContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeContractor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeContractorResponse> changeContractorAsync(changeContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCountGroup", ReplyAction="*")]
        changeCountGroupResponse changeCountGroup(changeCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCountGroupResponse> changeCountGroupAsync(changeCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCountZone", ReplyAction="*")]
        changeCountZoneResponse changeCountZone(changeCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCountZone", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCountZoneResponse> changeCountZoneAsync(changeCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCountry", ReplyAction="*")]
        changeCountryResponse changeCountry(changeCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeCountry", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeCountryResponse> changeCountryAsync(changeCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeDayTimeSchedule", ReplyAction="*")]
        changeDayTimeScheduleResponse changeDayTimeSchedule(changeDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeDayTimeSchedule", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeDayTimeScheduleResponse> changeDayTimeScheduleAsync(changeDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeDepartment", ReplyAction="*")]
        changeDepartmentResponse changeDepartment(changeDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeDepartment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeDepartmentResponse> changeDepartmentAsync(changeDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeEmployee", ReplyAction="*")]
        changeEmployeeResponse changeEmployee(changeEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeEmployee", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeEmployeeResponse> changeEmployeeAsync(changeEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeEntrance", ReplyAction="*")]
        changeEntranceResponse changeEntrance(changeEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeEntrance", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeEntranceResponse> changeEntranceAsync(changeEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeEntranceGroup", ReplyAction="*")]
        changeEntranceGroupResponse changeEntranceGroup(changeEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeEntranceGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeEntranceGroupResponse> changeEntranceGroupAsync(changeEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeHoliday", ReplyAction="*")]
        changeHolidayResponse changeHoliday(changeHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeHoliday", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeHolidayResponse> changeHolidayAsync(changeHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeOrganization", ReplyAction="*")]
        changeOrganizationResponse changeOrganization(changeOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeOrganization", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeOrganizationResponse> changeOrganizationAsync(changeOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changePermit", ReplyAction="*")]
        changePermitResponse changePermit(changePermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changePermit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changePermitResponse> changePermitAsync(changePermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeRegion", ReplyAction="*")]
        changeRegionResponse changeRegion(changeRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeRegion", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeRegionResponse> changeRegionAsync(changeRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeSecurityLevelScenario", ReplyAction="*")]
        changeSecurityLevelScenarioResponse changeSecurityLevelScenario(changeSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeSecurityLevelScenario", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeSecurityLevelScenarioResponse> changeSecurityLevelScenarioAsync(changeSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeSecurityLevelTemplate", ReplyAction="*")]
        changeSecurityLevelTemplateResponse changeSecurityLevelTemplate(changeSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeSecurityLevelTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeSecurityLevelTemplateResponse> changeSecurityLevelTemplateAsync(changeSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeSecurityLevelType", ReplyAction="*")]
        changeSecurityLevelTypeResponse changeSecurityLevelType(changeSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeSecurityLevelType", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeSecurityLevelTypeResponse> changeSecurityLevelTypeAsync(changeSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeTemplate", ReplyAction="*")]
        changeTemplateResponse changeTemplate(changeTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeTemplateResponse> changeTemplateAsync(changeTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeUnit", ReplyAction="*")]
        changeUnitResponse changeUnit(changeUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeUnit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeUnitResponse> changeUnitAsync(changeUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeVendor", ReplyAction="*")]
        changeVendorResponse changeVendor(changeVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeVendor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeVendorResponse> changeVendorAsync(changeVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeVisit", ReplyAction="*")]
        changeVisitResponse changeVisit(changeVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeVisit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeVisitResponse> changeVisitAsync(changeVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeVisitor", ReplyAction="*")]
        changeVisitorResponse changeVisitor(changeVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/changeVisitor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<changeVisitorResponse> changeVisitorAsync(changeVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/configureCountZoneCountGroup", ReplyAction="*")]
        configureCountZoneCountGroupResponse configureCountZoneCountGroup(configureCountZoneCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/configureCountZoneCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<configureCountZoneCountGroupResponse> configureCountZoneCountGroupAsync(configureCountZoneCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/confirmAccessPoints", ReplyAction="*")]
        confirmAccessPointsResponse confirmAccessPoints(confirmAccessPoints request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/confirmAccessPoints", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<confirmAccessPointsResponse> confirmAccessPointsAsync(confirmAccessPoints request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/deactivateAPBOnCarrier", ReplyAction="*")]
        deactivateAPBOnCarrierResponse deactivateAPBOnCarrier(deactivateAPBOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/deactivateAPBOnCarrier", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<deactivateAPBOnCarrierResponse> deactivateAPBOnCarrierAsync(deactivateAPBOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/deactivateAutoBlockOnCarrier", ReplyAction="*")]
        deactivateAutoBlockOnCarrierResponse deactivateAutoBlockOnCarrier(deactivateAutoBlockOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/deactivateAutoBlockOnCarrier", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<deactivateAutoBlockOnCarrierResponse> deactivateAutoBlockOnCarrierAsync(deactivateAutoBlockOnCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findAPBZone", ReplyAction="*")]
        findAPBZoneResponse findAPBZone(findAPBZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findAPBZone", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findAPBZoneResponse> findAPBZoneAsync(findAPBZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findAccessPoint", ReplyAction="*")]
        findAccessPointResponse findAccessPoint(findAccessPoint request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findAccessPoint", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findAccessPointResponse> findAccessPointAsync(findAccessPoint request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findArea", ReplyAction="*")]
        findAreaResponse findArea(findArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findArea", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findAreaResponse> findAreaAsync(findArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findBlockReason", ReplyAction="*")]
        findBlockReasonResponse findBlockReason(findBlockReason request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findBlockReason", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findBlockReasonResponse> findBlockReasonAsync(findBlockReason request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCar", ReplyAction="*")]
        findCarResponse findCar(findCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCar", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarResponse> findCarAsync(findCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierAttachment", ReplyAction="*")]
        findCarrierAttachmentResponse findCarrierAttachment(findCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierAttachment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierAttachmentResponse> findCarrierAttachmentAsync(findCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierByToken", ReplyAction="*")]
        findCarrierByTokenResponse findCarrierByToken(findCarrierByToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierByToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierByTokenResponse> findCarrierByTokenAsync(findCarrierByToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierCountGroup", ReplyAction="*")]
        findCarrierCountGroupResponse findCarrierCountGroup(findCarrierCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierCountGroupResponse> findCarrierCountGroupAsync(findCarrierCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierGroup", ReplyAction="*")]
        findCarrierGroupResponse findCarrierGroup(findCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierGroupResponse> findCarrierGroupAsync(findCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierGroupIdOfCarrier", ReplyAction="*")]
        findCarrierGroupIdOfCarrierResponse findCarrierGroupIdOfCarrier(findCarrierGroupIdOfCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierGroupIdOfCarrier", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierGroupIdOfCarrierResponse> findCarrierGroupIdOfCarrierAsync(findCarrierGroupIdOfCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierImage", ReplyAction="*")]
        findCarrierImageResponse findCarrierImage(findCarrierImage request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierImage", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierImageResponse> findCarrierImageAsync(findCarrierImage request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierPresence", ReplyAction="*")]
        findCarrierPresenceResponse findCarrierPresence(findCarrierPresence request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierPresence", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierPresenceResponse> findCarrierPresenceAsync(findCarrierPresence request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierProfile", ReplyAction="*")]
        findCarrierProfileResponse findCarrierProfile(findCarrierProfile request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierProfile", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierProfileResponse> findCarrierProfileAsync(findCarrierProfile request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierStates", ReplyAction="*")]
        findCarrierStatesResponse findCarrierStates(findCarrierStates request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierStates", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierStatesResponse> findCarrierStatesAsync(findCarrierStates request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierToken", ReplyAction="*")]
        findCarrierTokenResponse findCarrierToken(findCarrierToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierTokenResponse> findCarrierTokenAsync(findCarrierToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierVerification", ReplyAction="*")]
        findCarrierVerificationResponse findCarrierVerification(findCarrierVerification request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarrierVerification", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarrierVerificationResponse> findCarrierVerificationAsync(findCarrierVerification request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarriersPresence", ReplyAction="*")]
        findCarriersPresenceResponse findCarriersPresence(findCarriersPresence request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCarriersPresence", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCarriersPresenceResponse> findCarriersPresenceAsync(findCarriersPresence request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findContractor", ReplyAction="*")]
        findContractorResponse findContractor(findContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findContractor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findContractorResponse> findContractorAsync(findContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountGroup", ReplyAction="*")]
        findCountGroupResponse findCountGroup(findCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCountGroupResponse> findCountGroupAsync(findCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZone", ReplyAction="*")]
        findCountZoneResponse findCountZone(findCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZone", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCountZoneResponse> findCountZoneAsync(findCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZoneCountGroupAmount", ReplyAction="*")]
        findCountZoneCountGroupAmountResponse findCountZoneCountGroupAmount(findCountZoneCountGroupAmount request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZoneCountGroupAmount", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCountZoneCountGroupAmountResponse> findCountZoneCountGroupAmountAsync(findCountZoneCountGroupAmount request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZoneCountGroupConfiguration", ReplyAction="*")]
        findCountZoneCountGroupConfigurationResponse findCountZoneCountGroupConfiguration(findCountZoneCountGroupConfiguration request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZoneCountGroupConfiguration", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCountZoneCountGroupConfigurationResponse> findCountZoneCountGroupConfigurationAsync(findCountZoneCountGroupConfiguration request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZoneManager", ReplyAction="*")]
        findCountZoneManagerResponse findCountZoneManager(findCountZoneManager request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountZoneManager", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCountZoneManagerResponse> findCountZoneManagerAsync(findCountZoneManager request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountry", ReplyAction="*")]
        findCountryResponse findCountry(findCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findCountry", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findCountryResponse> findCountryAsync(findCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findDayTimeSchedule", ReplyAction="*")]
        findDayTimeScheduleResponse findDayTimeSchedule(findDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findDayTimeSchedule", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findDayTimeScheduleResponse> findDayTimeScheduleAsync(findDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findDepartment", ReplyAction="*")]
        findDepartmentResponse findDepartment(findDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findDepartment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findDepartmentResponse> findDepartmentAsync(findDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEmployee", ReplyAction="*")]
        findEmployeeResponse findEmployee(findEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEmployee", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findEmployeeResponse> findEmployeeAsync(findEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEntrance", ReplyAction="*")]
        findEntranceResponse findEntrance(findEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEntrance", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findEntranceResponse> findEntranceAsync(findEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEntranceGroup", ReplyAction="*")]
        findEntranceGroupResponse findEntranceGroup(findEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEntranceGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findEntranceGroupResponse> findEntranceGroupAsync(findEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEntranceZone", ReplyAction="*")]
        findEntranceZoneResponse findEntranceZone(findEntranceZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEntranceZone", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findEntranceZoneResponse> findEntranceZoneAsync(findEntranceZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEvent", ReplyAction="*")]
        findEventResponse findEvent(findEvent request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEvent", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findEventResponse> findEventAsync(findEvent request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEventType", ReplyAction="*")]
        findEventTypeResponse findEventType(findEventType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findEventType", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findEventTypeResponse> findEventTypeAsync(findEventType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findFreeFieldCategory", ReplyAction="*")]
        findFreeFieldCategoryResponse findFreeFieldCategory(findFreeFieldCategory request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findFreeFieldCategory", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findFreeFieldCategoryResponse> findFreeFieldCategoryAsync(findFreeFieldCategory request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findFreeFieldDefinition", ReplyAction="*")]
        findFreeFieldDefinitionResponse findFreeFieldDefinition(findFreeFieldDefinition request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findFreeFieldDefinition", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findFreeFieldDefinitionResponse> findFreeFieldDefinitionAsync(findFreeFieldDefinition request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findFreeLoXSLocker", ReplyAction="*")]
        findFreeLoXSLockerResponse findFreeLoXSLocker(findFreeLoXSLocker request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findFreeLoXSLocker", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findFreeLoXSLockerResponse> findFreeLoXSLockerAsync(findFreeLoXSLocker request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findHoliday", ReplyAction="*")]
        findHolidayResponse findHoliday(findHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findHoliday", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findHolidayResponse> findHolidayAsync(findHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findIdentifierType", ReplyAction="*")]
        findIdentifierTypeResponse findIdentifierType(findIdentifierType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findIdentifierType", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findIdentifierTypeResponse> findIdentifierTypeAsync(findIdentifierType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findLoXSTerminal", ReplyAction="*")]
        findLoXSTerminalResponse findLoXSTerminal(findLoXSTerminal request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findLoXSTerminal", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findLoXSTerminalResponse> findLoXSTerminalAsync(findLoXSTerminal request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findLog", ReplyAction="*")]
        findLogResponse findLog(findLog request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findLog", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findLogResponse> findLogAsync(findLog request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findLogType", ReplyAction="*")]
        findLogTypeResponse findLogType(findLogType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findLogType", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findLogTypeResponse> findLogTypeAsync(findLogType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findOrganization", ReplyAction="*")]
        findOrganizationResponse findOrganization(findOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findOrganization", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findOrganizationResponse> findOrganizationAsync(findOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findPermit", ReplyAction="*")]
        findPermitResponse findPermit(findPermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findPermit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findPermitResponse> findPermitAsync(findPermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findPerson", ReplyAction="*")]
        findPersonResponse findPerson(findPerson request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findPerson", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findPersonResponse> findPersonAsync(findPerson request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findPersonId", ReplyAction="*")]
        findPersonIdResponse findPersonId(findPersonId request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findPersonId", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findPersonIdResponse> findPersonIdAsync(findPersonId request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findRegion", ReplyAction="*")]
        findRegionResponse findRegion(findRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findRegion", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findRegionResponse> findRegionAsync(findRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findSecurityLevelScenario", ReplyAction="*")]
        findSecurityLevelScenarioResponse findSecurityLevelScenario(findSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findSecurityLevelScenario", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findSecurityLevelScenarioResponse> findSecurityLevelScenarioAsync(findSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findSecurityLevelTemplate", ReplyAction="*")]
        findSecurityLevelTemplateResponse findSecurityLevelTemplate(findSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findSecurityLevelTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findSecurityLevelTemplateResponse> findSecurityLevelTemplateAsync(findSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findSecurityLevelType", ReplyAction="*")]
        findSecurityLevelTypeResponse findSecurityLevelType(findSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findSecurityLevelType", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findSecurityLevelTypeResponse> findSecurityLevelTypeAsync(findSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findTemplate", ReplyAction="*")]
        findTemplateResponse findTemplate(findTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findTemplateResponse> findTemplateAsync(findTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findToken", ReplyAction="*")]
        findTokenResponse findToken(findToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findTokenResponse> findTokenAsync(findToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findUnconfirmedAccessPoint", ReplyAction="*")]
        findUnconfirmedAccessPointResponse findUnconfirmedAccessPoint(findUnconfirmedAccessPoint request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findUnconfirmedAccessPoint", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findUnconfirmedAccessPointResponse> findUnconfirmedAccessPointAsync(findUnconfirmedAccessPoint request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findUnit", ReplyAction="*")]
        findUnitResponse findUnit(findUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findUnit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findUnitResponse> findUnitAsync(findUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findVendor", ReplyAction="*")]
        findVendorResponse findVendor(findVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findVendor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findVendorResponse> findVendorAsync(findVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findVisit", ReplyAction="*")]
        findVisitResponse findVisit(findVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findVisit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findVisitResponse> findVisitAsync(findVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findVisitor", ReplyAction="*")]
        findVisitorResponse findVisitor(findVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/findVisitor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<findVisitorResponse> findVisitorAsync(findVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/getVersion", ReplyAction="*")]
        getVersionResponse getVersion(getVersion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/getVersion", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<getVersionResponse> getVersionAsync(getVersion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/releaseBlockedToken", ReplyAction="*")]
        releaseBlockedTokenResponse releaseBlockedToken(releaseBlockedToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/releaseBlockedToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<releaseBlockedTokenResponse> releaseBlockedTokenAsync(releaseBlockedToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeArea", ReplyAction="*")]
        removeAreaResponse removeArea(removeArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeArea", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeAreaResponse> removeAreaAsync(removeArea request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCar", ReplyAction="*")]
        removeCarResponse removeCar(removeCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCar", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCarResponse> removeCarAsync(removeCar request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierAttachment", ReplyAction="*")]
        removeCarrierAttachmentResponse removeCarrierAttachment(removeCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierAttachment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCarrierAttachmentResponse> removeCarrierAttachmentAsync(removeCarrierAttachment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierCountGroup", ReplyAction="*")]
        removeCarrierCountGroupResponse removeCarrierCountGroup(removeCarrierCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCarrierCountGroupResponse> removeCarrierCountGroupAsync(removeCarrierCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierGroup", ReplyAction="*")]
        removeCarrierGroupResponse removeCarrierGroup(removeCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCarrierGroupResponse> removeCarrierGroupAsync(removeCarrierGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierImage", ReplyAction="*")]
        removeCarrierImageResponse removeCarrierImage(removeCarrierImage request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCarrierImage", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCarrierImageResponse> removeCarrierImageAsync(removeCarrierImage request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeContractor", ReplyAction="*")]
        removeContractorResponse removeContractor(removeContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeContractor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeContractorResponse> removeContractorAsync(removeContractor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCountGroup", ReplyAction="*")]
        removeCountGroupResponse removeCountGroup(removeCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCountGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCountGroupResponse> removeCountGroupAsync(removeCountGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCountZone", ReplyAction="*")]
        removeCountZoneResponse removeCountZone(removeCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCountZone", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCountZoneResponse> removeCountZoneAsync(removeCountZone request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCountry", ReplyAction="*")]
        removeCountryResponse removeCountry(removeCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeCountry", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeCountryResponse> removeCountryAsync(removeCountry request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeDayTimeSchedule", ReplyAction="*")]
        removeDayTimeScheduleResponse removeDayTimeSchedule(removeDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeDayTimeSchedule", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeDayTimeScheduleResponse> removeDayTimeScheduleAsync(removeDayTimeSchedule request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeDepartment", ReplyAction="*")]
        removeDepartmentResponse removeDepartment(removeDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeDepartment", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeDepartmentResponse> removeDepartmentAsync(removeDepartment request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeEmployee", ReplyAction="*")]
        removeEmployeeResponse removeEmployee(removeEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeEmployee", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeEmployeeResponse> removeEmployeeAsync(removeEmployee request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeEntrance", ReplyAction="*")]
        removeEntranceResponse removeEntrance(removeEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeEntrance", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeEntranceResponse> removeEntranceAsync(removeEntrance request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeEntranceGroup", ReplyAction="*")]
        removeEntranceGroupResponse removeEntranceGroup(removeEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeEntranceGroup", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeEntranceGroupResponse> removeEntranceGroupAsync(removeEntranceGroup request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeHoliday", ReplyAction="*")]
        removeHolidayResponse removeHoliday(removeHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeHoliday", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeHolidayResponse> removeHolidayAsync(removeHoliday request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeOrganization", ReplyAction="*")]
        removeOrganizationResponse removeOrganization(removeOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeOrganization", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeOrganizationResponse> removeOrganizationAsync(removeOrganization request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removePermit", ReplyAction="*")]
        removePermitResponse removePermit(removePermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removePermit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removePermitResponse> removePermitAsync(removePermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeRegion", ReplyAction="*")]
        removeRegionResponse removeRegion(removeRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeRegion", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeRegionResponse> removeRegionAsync(removeRegion request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeSecurityLevelScenario", ReplyAction="*")]
        removeSecurityLevelScenarioResponse removeSecurityLevelScenario(removeSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeSecurityLevelScenario", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeSecurityLevelScenarioResponse> removeSecurityLevelScenarioAsync(removeSecurityLevelScenario request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeSecurityLevelTemplate", ReplyAction="*")]
        removeSecurityLevelTemplateResponse removeSecurityLevelTemplate(removeSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeSecurityLevelTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeSecurityLevelTemplateResponse> removeSecurityLevelTemplateAsync(removeSecurityLevelTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeSecurityLevelType", ReplyAction="*")]
        removeSecurityLevelTypeResponse removeSecurityLevelType(removeSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeSecurityLevelType", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeSecurityLevelTypeResponse> removeSecurityLevelTypeAsync(removeSecurityLevelType request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeTemplate", ReplyAction="*")]
        removeTemplateResponse removeTemplate(removeTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeTemplate", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeTemplateResponse> removeTemplateAsync(removeTemplate request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeUnit", ReplyAction="*")]
        removeUnitResponse removeUnit(removeUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeUnit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeUnitResponse> removeUnitAsync(removeUnit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeVendor", ReplyAction="*")]
        removeVendorResponse removeVendor(removeVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeVendor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeVendorResponse> removeVendorAsync(removeVendor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeVisit", ReplyAction="*")]
        removeVisitResponse removeVisit(removeVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeVisit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeVisitResponse> removeVisitAsync(removeVisit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeVisitor", ReplyAction="*")]
        removeVisitorResponse removeVisitor(removeVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/removeVisitor", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<removeVisitorResponse> removeVisitorAsync(removeVisitor request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/replaceToken", ReplyAction="*")]
        replaceTokenResponse replaceToken(replaceToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/replaceToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<replaceTokenResponse> replaceTokenAsync(replaceToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetCarrierGroupOnCarriers", ReplyAction="*")]
        resetCarrierGroupOnCarriersResponse resetCarrierGroupOnCarriers(resetCarrierGroupOnCarriers request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetCarrierGroupOnCarriers", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<resetCarrierGroupOnCarriersResponse> resetCarrierGroupOnCarriersAsync(resetCarrierGroupOnCarriers request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetCarrierInvisible", ReplyAction="*")]
        resetCarrierInvisibleResponse resetCarrierInvisible(resetCarrierInvisible request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetCarrierInvisible", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<resetCarrierInvisibleResponse> resetCarrierInvisibleAsync(resetCarrierInvisible request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetCarrierSpecial", ReplyAction="*")]
        resetCarrierSpecialResponse resetCarrierSpecial(resetCarrierSpecial request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetCarrierSpecial", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<resetCarrierSpecialResponse> resetCarrierSpecialAsync(resetCarrierSpecial request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetTokenAuthenticationKey", ReplyAction="*")]
        resetTokenAuthenticationKeyResponse resetTokenAuthenticationKey(resetTokenAuthenticationKey request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/resetTokenAuthenticationKey", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<resetTokenAuthenticationKeyResponse> resetTokenAuthenticationKeyAsync(resetTokenAuthenticationKey request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCarrierGroupOnCarriers", ReplyAction="*")]
        setCarrierGroupOnCarriersResponse setCarrierGroupOnCarriers(setCarrierGroupOnCarriers request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCarrierGroupOnCarriers", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<setCarrierGroupOnCarriersResponse> setCarrierGroupOnCarriersAsync(setCarrierGroupOnCarriers request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCarrierInvisible", ReplyAction="*")]
        setCarrierInvisibleResponse setCarrierInvisible(setCarrierInvisible request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCarrierInvisible", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<setCarrierInvisibleResponse> setCarrierInvisibleAsync(setCarrierInvisible request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCarrierSpecial", ReplyAction="*")]
        setCarrierSpecialResponse setCarrierSpecial(setCarrierSpecial request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCarrierSpecial", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<setCarrierSpecialResponse> setCarrierSpecialAsync(setCarrierSpecial request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCountZoneCountGroupAmount", ReplyAction="*")]
        setCountZoneCountGroupAmountResponse setCountZoneCountGroupAmount(setCountZoneCountGroupAmount request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setCountZoneCountGroupAmount", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<setCountZoneCountGroupAmountResponse> setCountZoneCountGroupAmountAsync(setCountZoneCountGroupAmount request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setTokenAuthenticationKey", ReplyAction="*")]
        setTokenAuthenticationKeyResponse setTokenAuthenticationKey(setTokenAuthenticationKey request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/setTokenAuthenticationKey", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<setTokenAuthenticationKeyResponse> setTokenAuthenticationKeyAsync(setTokenAuthenticationKey request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/unblockCarrier", ReplyAction="*")]
        unblockCarrierResponse unblockCarrier(unblockCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/unblockCarrier", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<unblockCarrierResponse> unblockCarrierAsync(unblockCarrier request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/unblockToken", ReplyAction="*")]
        unblockTokenResponse unblockToken(unblockToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/unblockToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<unblockTokenResponse> unblockTokenAsync(unblockToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawAndBlockToken", ReplyAction="*")]
        withdrawAndBlockTokenResponse withdrawAndBlockToken(withdrawAndBlockToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawAndBlockToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<withdrawAndBlockTokenResponse> withdrawAndBlockTokenAsync(withdrawAndBlockToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawContactPersons", ReplyAction="*")]
        withdrawContactPersonsResponse withdrawContactPersons(withdrawContactPersons request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawContactPersons", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<withdrawContactPersonsResponse> withdrawContactPersonsAsync(withdrawContactPersons request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawGuides", ReplyAction="*")]
        withdrawGuidesResponse withdrawGuides(withdrawGuides request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawGuides", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<withdrawGuidesResponse> withdrawGuidesAsync(withdrawGuides request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawPermit", ReplyAction="*")]
        withdrawPermitResponse withdrawPermit(withdrawPermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawPermit", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<withdrawPermitResponse> withdrawPermitAsync(withdrawPermit request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawToken", ReplyAction="*")]
        withdrawTokenResponse withdrawToken(withdrawToken request);
        [System.ServiceModel.OperationContractAttribute(Action="urn:JalmeMex.run/withdrawToken", ReplyAction="*")]
        [TaskReply] System.Threading.Tasks.Task<withdrawTokenResponse> withdrawTokenAsync(withdrawToken request);
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateAPBOnCarrier", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class activateAPBOnCarrier {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdSetAPB;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateAPBOnCarrierResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class activateAPBOnCarrierResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateAutoBlockOnCarrier", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class activateAutoBlockOnCarrier {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdSetAB;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateAutoBlockOnCarrierResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class activateAutoBlockOnCarrierResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateSecurityLevelScenario", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class activateSecurityLevelScenario {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long[] SecurityLevelActivateScenarioIdList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateSecurityLevelScenarioResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class activateSecurityLevelScenarioResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addArea", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addArea {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AreaInfo AreaAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addAreaResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addAreaResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AreaInfo AreaResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCar", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCar {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarInfo CarAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarInfo CarResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierAttachment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierAttachment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierAttachmentAdd CarrierAttachmentAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierAttachmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierAttachmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierAttachmentInfo CarrierAttachmentsResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierAuthorizations", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierAuthorizations {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ProfileInfoBase ProfileAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierAuthorizationsResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierAuthorizationsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ProfileInfo ProfileResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierIdAddCountGroup CarrierIdAddCountGroup;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long[] CarrierCountGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierGroupInfo CarrierGroupAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierGroupInfo CarrierGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierImage", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierImage {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierImageAdd CarrierImageAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCarrierImageResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCarrierImageResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierImageInfo CarrierImagesResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addContractor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addContractor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContractorInfo ContractorAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addContractorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addContractorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContractorInfo ContractorResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountGroupInfo CountGroupAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountGroupInfo CountGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCountZone", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCountZone {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneInfo CountZoneAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCountZoneResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCountZoneResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneInfo CountZoneResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCountry", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCountry {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountryInfo CountryAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCountryResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addCountryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountryInfo CountryResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayTimeSchedule", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addDayTimeSchedule {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DayTimeScheduleInfo DayTimeScheduleAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDayTimeScheduleResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addDayTimeScheduleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DayTimeScheduleInfo DayTimeScheduleResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDepartment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addDepartment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DepartmentInfo DepartmentAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDepartmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addDepartmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DepartmentInfo DepartmentResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addEmployee", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addEmployee {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EmployeeInfo EmployeeAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addEmployeeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addEmployeeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EmployeeInfo EmployeeResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addEntrance", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addEntrance {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceInfo EntranceAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addEntranceResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addEntranceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceInfo EntranceResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addEntranceGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addEntranceGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceGroupInfo EntranceGroupAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addEntranceGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addEntranceGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceGroupInfo EntranceGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addHoliday", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addHoliday {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public HolidayInfo HolidayAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addHolidayResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addHolidayResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public HolidayInfo HolidayResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrganization", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addOrganization {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public OrganizationInfo OrganizationAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrganizationResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addOrganizationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public OrganizationInfo OrganizationResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addPermit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addPermit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PermitInfo PermitAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addPermitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addPermitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PermitInfo PermitResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addRegion", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addRegion {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public RegionInfo RegionAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addRegionResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addRegionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public RegionInfo RegionResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSecurityLevelScenario", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addSecurityLevelScenario {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelScenarioInfo SecurityLevelScenarioAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSecurityLevelScenarioResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addSecurityLevelScenarioResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelScenarioInfo SecurityLevelScenarioResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSecurityLevelTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addSecurityLevelTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTemplateInfo SecurityLevelTemplateAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSecurityLevelTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addSecurityLevelTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTemplateInfo SecurityLevelTemplateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSecurityLevelType", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addSecurityLevelType {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTypeInfo SecurityLevelTypeAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSecurityLevelTypeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addSecurityLevelTypeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTypeInfo SecurityLevelTypeResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public TemplateInfo TemplateAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public TemplateInfo TemplateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierWithAuthenticationKeyAdd IdentifierWithAuthenticationKeyAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierWithAuthenticationKey IdentifierWithAuthenticationKeyResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUnit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addUnit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnitInfo UnitAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUnitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addUnitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnitInfo UnitResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addVendor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addVendor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VendorInfo VendorAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addVendorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addVendorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VendorInfo VendorResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addVisit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addVisit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitInfo VisitAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addVisitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addVisitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitInfo VisitResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addVisitor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addVisitor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitorInfo VisitorAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="addVisitorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class addVisitorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitorInfo VisitorResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="assignContactPersons", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class assignContactPersons {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContactPersonInfo ContactPersonsAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="assignContactPersonsResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class assignContactPersonsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContactPersonInfo ContactPersonList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="assignGuides", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class assignGuides {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public GuideInfo GuidesAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="assignGuidesResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class assignGuidesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public GuideInfo GuidesList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="assignToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class assignToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierIdentifierData IdentifierAdd;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="assignTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class assignTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierInfo IdentifierResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="blockCarrier", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class blockCarrier {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierBlockData CarrierIdBlock;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="blockCarrierResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class blockCarrierResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="blockToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class blockToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierBlockData IdentifierBlock;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="blockTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class blockTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierInfo IdentifierResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeAccessPoint", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeAccessPoint {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AccessPointChange AccessPointChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeAccessPointResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeAccessPointResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AccessPointInfo AccessPointResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeArea", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeArea {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AreaInfo AreaChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeAreaResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeAreaResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AreaInfo AreaResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCar", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCar {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarInfo CarChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarInfo CarResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierAttachment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierAttachment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierAttachmentChange CarrierAttachmentChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierAttachmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierAttachmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierAttachmentInfo CarrierAttachmentsResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierAttribute", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierAttribute {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateChange CarrierStateChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierAttributeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierAttributeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierGroupInfo CarrierGroupChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierGroupInfo CarrierGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierProfile", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierProfile {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ProfileInfo ProfileChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierProfileResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierProfileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ProfileInfo ProfileResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierVerification", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierVerification {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VerificationInfo VerificationChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCarrierVerificationResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCarrierVerificationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VerificationInfo[] VerificationList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeContractor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeContractor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContractorInfo ContractorChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeContractorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeContractorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContractorInfo ContractorResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountGroupInfo CountGroupChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountGroupInfo CountGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCountZone", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCountZone {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneInfo CountZoneChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCountZoneResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCountZoneResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneInfo CountZoneResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCountry", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCountry {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountryInfo CountryChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeCountryResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeCountryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountryInfo CountryResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeDayTimeSchedule", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeDayTimeSchedule {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DayTimeScheduleInfo DayTimeScheduleChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeDayTimeScheduleResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeDayTimeScheduleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DayTimeScheduleInfo DayTimeScheduleResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeDepartment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeDepartment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DepartmentInfo DepartmentChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeDepartmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeDepartmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DepartmentInfo DepartmentResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeEmployee", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeEmployee {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EmployeeInfo EmployeeChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeEmployeeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeEmployeeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EmployeeInfo EmployeeResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeEntrance", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeEntrance {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceInfo EntranceChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeEntranceResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeEntranceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceInfo EntranceResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeEntranceGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeEntranceGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceGroupInfo EntranceGroupChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeEntranceGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeEntranceGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceGroupInfo EntranceGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeHoliday", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeHoliday {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public HolidayInfo HolidayChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeHolidayResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeHolidayResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public HolidayInfo HolidayResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeOrganization", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeOrganization {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public OrganizationInfo OrganizationChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeOrganizationResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeOrganizationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public OrganizationInfo OrganizationResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changePermit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changePermit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PermitInfo PermitChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changePermitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changePermitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PermitInfo PermitResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeRegion", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeRegion {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public RegionInfo RegionChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeRegionResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeRegionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public RegionInfo RegionResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeSecurityLevelScenario", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeSecurityLevelScenario {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelScenarioInfo SecurityLevelScenarioChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeSecurityLevelScenarioResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeSecurityLevelScenarioResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelScenarioInfo SecurityLevelScenarioResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeSecurityLevelTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeSecurityLevelTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTemplateInfo SecurityLevelTemplateChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeSecurityLevelTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeSecurityLevelTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTemplateInfo SecurityLevelTemplateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeSecurityLevelType", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeSecurityLevelType {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTypeInfo SecurityLevelTypeChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeSecurityLevelTypeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeSecurityLevelTypeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTypeInfo SecurityLevelTypeResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public TemplateInfo TemplateChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public TemplateInfo TemplateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeUnit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeUnit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnitInfo UnitChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeUnitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeUnitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnitInfo UnitResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeVendor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeVendor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VendorInfo VendorChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeVendorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeVendorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VendorInfo VendorResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeVisit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeVisit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitInfo VisitChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeVisitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeVisitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitInfo VisitResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeVisitor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeVisitor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitorInfo VisitorChange;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeVisitorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class changeVisitorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitorInfo VisitorResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="configureCountZoneCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class configureCountZoneCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneCountGroupConfigurationInfo CountZoneCountGroupConfiguration;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="configureCountZoneCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class configureCountZoneCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneCountGroupConfigurationInfo CountZoneCountGroupConfigurationResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="confirmAccessPoints", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class confirmAccessPoints {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnconfirmedAccessPointSearchInfo UnconfirmedAccessPointSearchInfo2;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="confirmAccessPointsResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class confirmAccessPointsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AccessPointInfo[] AccessPointList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="deactivateAPBOnCarrier", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class deactivateAPBOnCarrier {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdResetAPB;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="deactivateAPBOnCarrierResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class deactivateAPBOnCarrierResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="deactivateAutoBlockOnCarrier", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class deactivateAutoBlockOnCarrier {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdResetAB;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="deactivateAutoBlockOnCarrierResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class deactivateAutoBlockOnCarrierResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAPBZone", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findAPBZone {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ApbZoneSearchInfo ApbZoneSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAPBZoneResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findAPBZoneResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ApbZoneInfo[] ApbZoneList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAccessPoint", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findAccessPoint {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AccessPointSearchInfo AccessPointSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAccessPointResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findAccessPointResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AccessPointInfo[] AccessPointList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findArea", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findArea {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AreaInfo AreaSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findAreaResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findAreaResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AreaInfo[] AreaList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findBlockReason", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findBlockReason {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public BlockReasonSearch BlockReasonSearch;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findBlockReasonResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findBlockReasonResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public BlockReasonInfo[] BlockReasonList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCar", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCar {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarSearchInfo CarSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarInfoComplete[] CarList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierAttachment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierAttachment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdAttachment;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierAttachmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierAttachmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierAttachmentInfo CarrierAttachmentsResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierByToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierByToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public AssignedIdentifierSearchInfo AssignedIdentifierSearch;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierByTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierByTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierInfo CarrierInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdFindCountGroup;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long[] CarrierCountGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierGroupSearchInfo CarrierGroupSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierGroupInfo[] CarrierGroupList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierGroupIdOfCarrier", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierGroupIdOfCarrier {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdFindGroup;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierGroupIdOfCarrierResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierGroupIdOfCarrierResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierGroupIdResult CarrierGroupIdResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierImage", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierImage {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdImage;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierImageResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierImageResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierImageInfo CarrierImagesResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierPresence", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierPresence {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierPresenceResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierPresenceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public bool CarrierPresence;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierProfile", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierProfile {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdProfile;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierProfileResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierProfileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ProfileInfo ProfileResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierStates", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierStates {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdStates;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierStatesResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierStatesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdToken;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierInfo[] IdentifierList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierVerification", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierVerification {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdVerification;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarrierVerificationResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarrierVerificationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VerificationInfo[] VerificationList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarriersPresence", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarriersPresence {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierPresenceSearchinfo CarrierPresenceSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCarriersPresenceResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCarriersPresenceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierPresenceInfo[] CarrierPresenceList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findContractor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findContractor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContractorSearchInfo ContractorSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findContractorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findContractorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContractorInfoComplete[] ContractorList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountGroupSearchInfo CountGroupSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountGroupInfo[] CountGroupList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZone", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZone {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneSearchInfo CountZoneSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZoneResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZoneResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneInfo[] CountZoneList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZoneCountGroupAmount", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZoneCountGroupAmount {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CountZoneIdAmount;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZoneCountGroupAmountResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZoneCountGroupAmountResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneCountGroupAmountInfo CountZoneCountGroupAmountResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZoneCountGroupConfiguration", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZoneCountGroupConfiguration {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CountZoneIdConfiguration;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZoneCountGroupConfigurationResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZoneCountGroupConfigurationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneCountGroupConfigurationInfo CountZoneCountGroupConfigurationResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZoneManager", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZoneManager {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneManagerSearchInfo CountZoneManagerSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountZoneManagerResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountZoneManagerResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneManagerInfo[] CountZoneManagerList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountry", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountry {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountrySearchInfo CountrySearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findCountryResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findCountryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountryInfo[] CountryList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayTimeSchedule", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findDayTimeSchedule {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DayTimeScheduleInfo DayTimeScheduleSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDayTimeScheduleResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findDayTimeScheduleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DayTimeScheduleInfo[] DayTimeScheduleList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDepartment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findDepartment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DepartmentSearchInfo DepartmentSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findDepartmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findDepartmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public DepartmentInfo[] DepartmentList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEmployee", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEmployee {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EmployeeSearchInfo EmployeeSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEmployeeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEmployeeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EmployeeInfoComplete[] EmployeeList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntrance", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEntrance {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceSearchInfo EntranceSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntranceResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEntranceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceInfo[] EntranceList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntranceGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEntranceGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceGroupSearchInfo EntranceGroupSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntranceGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEntranceGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceGroupInfo[] EntranceGroupList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntranceZone", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEntranceZone {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceZoneSearchInfo EntranceZoneSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEntranceZoneResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEntranceZoneResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EntranceZoneInfo[] EntranceZoneList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEvent", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEvent {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EventSearchInfo EventSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEventResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEventResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EventInfo[] EventList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEventType", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEventType {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EventTypeSearchInfo EventTypeSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findEventTypeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findEventTypeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public EventTypeInfo[] EventTypeList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findFreeFieldCategory", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findFreeFieldCategory {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public FreeFieldCategorySearchInfo FreeFieldCategorySearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findFreeFieldCategoryResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findFreeFieldCategoryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public FreeFieldCategoryInfo[] FreeFieldCategoryList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findFreeFieldDefinition", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findFreeFieldDefinition {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public FreeFieldDefinitionSearchInfo FreeFieldDefinitionSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findFreeFieldDefinitionResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findFreeFieldDefinitionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public FreeFieldDefinitionInfo[] FreeFieldDefinitionList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findFreeLoXSLocker", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findFreeLoXSLocker {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LoXSLockerSearchInfo LoXSLockerSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findFreeLoXSLockerResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findFreeLoXSLockerResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LoXSLockerInfo[] LoXSLockerList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findHoliday", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findHoliday {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public HolidaySearchInfo HolidaySearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findHolidayResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findHolidayResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public HolidayInfo[] HolidayList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findIdentifierType", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findIdentifierType {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierTypeInfo IdentifierTypeSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findIdentifierTypeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findIdentifierTypeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierTypeInfo[] IdentifierTypeList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findLoXSTerminal", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findLoXSTerminal {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LoXSTerminalSearchInfo LoXSTerminalSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findLoXSTerminalResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findLoXSTerminalResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LoXSTerminalInfo[] LoXSTerminalList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findLog", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findLog {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LogSearchInfo LogSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findLogResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findLogResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LogInfo[] LogList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findLogType", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findLogType {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LogTypeSearchInfo LogTypeSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findLogTypeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findLogTypeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public LogTypeInfo[] LogTypeList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findOrganization", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findOrganization {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public OrganizationInfo OrganizationSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findOrganizationResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findOrganizationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public OrganizationInfo[] OrganizationList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findPermit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findPermit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PermitSearchInfo PermitSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findPermitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findPermitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PermitInfo[] PermitList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findPerson", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findPerson {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PersonSearchInfo PersonSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findPersonResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findPersonResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PersonInfo[] PersonList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findPersonId", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findPersonId {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PersonIdSearchInfo PersonIdSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findPersonIdResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findPersonIdResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PersonIdInfo[] PersonIdList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findRegion", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findRegion {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public RegionInfo RegionSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findRegionResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findRegionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public RegionInfo[] RegionList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSecurityLevelScenario", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findSecurityLevelScenario {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelScenarioSearchInfo SecurityLevelScenarioSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSecurityLevelScenarioResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findSecurityLevelScenarioResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelScenarioInfo[] SecurityLevelScenarioList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSecurityLevelTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findSecurityLevelTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTemplateSearchInfo SecurityLevelTemplateSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSecurityLevelTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findSecurityLevelTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTemplateInfo[] SecurityLevelTemplateList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSecurityLevelType", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findSecurityLevelType {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTypeSearchInfo SecurityLevelTypeSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findSecurityLevelTypeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findSecurityLevelTypeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public SecurityLevelTypeInfo[] SecurityLevelTypeList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public TemplateSearchInfo TemplateSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public TemplateInfo[] TemplateList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierSearchInfo IdentifierSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierAndCarrierIdListIdentifierAndCarrierId[] IdentifierAndCarrierIdList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findUnconfirmedAccessPoint", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findUnconfirmedAccessPoint {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnconfirmedAccessPointSearchInfo UnconfirmedAccessPointSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findUnconfirmedAccessPointResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findUnconfirmedAccessPointResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnconfirmedAccessPointInfo[] UnconfirmedAccessPointList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findUnit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findUnit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnitInfo UnitSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findUnitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findUnitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public UnitInfo[] UnitList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findVendor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findVendor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VendorSearchInfo VendorSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findVendorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findVendorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VendorInfo[] VendorList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findVisit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findVisit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitSearchInfo VisitSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findVisitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findVisitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitInfo[] VisitList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findVisitor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findVisitor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitorSearchInfo VisitorSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="findVisitorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class findVisitorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VisitorInfoComplete[] VisitorList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="getVersion", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class getVersion {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object VersionSearchInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="getVersionResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class getVersionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public VersionInfo VersionInfo;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="releaseBlockedToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class releaseBlockedToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierData IdentifierRelease;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="releaseBlockedTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class releaseBlockedTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeArea", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeArea {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long AreaId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeAreaResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeAreaResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCar", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCar {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierAttachment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierAttachment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierAttachmentRemove CarrierAttachmentRemove;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierAttachmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierAttachmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierAttachmentInfo CarrierAttachmentsResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierIdRemoveCountGroup CarrierIdRemoveCountGroup;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long[] CarrierCountGroupResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierGroupId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierImage", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierImage {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierImageRemove CarrierImageRemove;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCarrierImageResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCarrierImageResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierImageInfo CarrierImagesResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContractor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeContractor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long ContractorId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContractorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeContractorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCountGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCountGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CountGroupId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCountGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCountGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCountZone", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCountZone {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CountZoneId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCountZoneResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCountZoneResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCountry", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCountry {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CountryId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCountryResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeCountryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayTimeSchedule", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeDayTimeSchedule {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long DayTimeScheduleId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDayTimeScheduleResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeDayTimeScheduleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDepartment", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeDepartment {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long DepartmentId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDepartmentResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeDepartmentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeEmployee", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeEmployee {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long EmployeeId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeEmployeeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeEmployeeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeEntrance", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeEntrance {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long EntranceId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeEntranceResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeEntranceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeEntranceGroup", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeEntranceGroup {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long EntranceGroupId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeEntranceGroupResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeEntranceGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeHoliday", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeHoliday {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long HolidayId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeHolidayResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeHolidayResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeOrganization", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeOrganization {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long OrganizationId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeOrganizationResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeOrganizationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removePermit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removePermit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long PermitId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removePermitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removePermitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeRegion", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeRegion {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long RegionId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeRegionResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeRegionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSecurityLevelScenario", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeSecurityLevelScenario {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long SecurityLevelScenarioId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSecurityLevelScenarioResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeSecurityLevelScenarioResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSecurityLevelTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeSecurityLevelTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long SecurityLevelTemplateId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSecurityLevelTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeSecurityLevelTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSecurityLevelType", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeSecurityLevelType {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long SecurityLevelTypeId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSecurityLevelTypeResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeSecurityLevelTypeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeTemplate", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeTemplate {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long TemplateId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeTemplateResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUnit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeUnit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long UnitId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeUnitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeUnitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeVendor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeVendor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long VendorId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeVendorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeVendorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeVisit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeVisit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long VisitId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeVisitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeVisitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeVisitor", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeVisitor {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long VisitorId;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeVisitorResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class removeVisitorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="replaceToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class replaceToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierReplaceData IdentifierReplace;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="replaceTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class replaceTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierInfo IdentifierResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetCarrierGroupOnCarriers", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetCarrierGroupOnCarriers {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long[] CarrierIdListResetCarrierGroup;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetCarrierGroupOnCarriersResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetCarrierGroupOnCarriersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetCarrierInvisible", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetCarrierInvisible {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdResetInvisible;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetCarrierInvisibleResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetCarrierInvisibleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetCarrierSpecial", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetCarrierSpecial {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdResetSpecial;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetCarrierSpecialResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetCarrierSpecialResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetTokenAuthenticationKey", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetTokenAuthenticationKey {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierAuthenticationKeyReset IdentifierAuthenticationKeyReset;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="resetTokenAuthenticationKeyResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class resetTokenAuthenticationKeyResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCarrierGroupOnCarriers", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCarrierGroupOnCarriers {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierIdListSetCarrierGroup CarrierIdListSetCarrierGroup;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCarrierGroupOnCarriersResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCarrierGroupOnCarriersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object UpdateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCarrierInvisible", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCarrierInvisible {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdSetInvisible;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCarrierInvisibleResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCarrierInvisibleResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCarrierSpecial", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCarrierSpecial {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdSetSpecial;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCarrierSpecialResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCarrierSpecialResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCountZoneCountGroupAmount", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCountZoneCountGroupAmount {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneCountGroupAmountInfo CountZoneCountGroupAmount;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setCountZoneCountGroupAmountResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setCountZoneCountGroupAmountResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CountZoneCountGroupAmountInfo CountZoneCountGroupAmountResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setTokenAuthenticationKey", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setTokenAuthenticationKey {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierIdAuthenticationKeySet IdentifierIdAuthenticationKeySet;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="setTokenAuthenticationKeyResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class setTokenAuthenticationKeyResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierWithAuthenticationKey IdentifierWithAuthenticationKeyResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="unblockCarrier", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class unblockCarrier {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public long CarrierIdUnBlock;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="unblockCarrierResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class unblockCarrierResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public CarrierStateInfo CarrierStateResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="unblockToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class unblockToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierData IdentifierUnblock;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="unblockTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class unblockTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierInfo IdentifierResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawAndBlockToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawAndBlockToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierBlockData IdentifierWithdrawAndBlock;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawAndBlockTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawAndBlockTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawContactPersons", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawContactPersons {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContactPersonInfo ContactPersonsWithdrawn;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawContactPersonsResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawContactPersonsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public ContactPersonInfo ContactPersonList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawGuides", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawGuides {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public GuideInfo GuidesWithdrawn;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawGuidesResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawGuidesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public GuideInfo GuidesList;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawPermit", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawPermit {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public PermitWithdraw PermitWithdraw;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawPermitResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawPermitResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawToken", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawToken {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public IdentifierWithdraw IdentifierWithdraw;
    }
    [System.ServiceModel.MessageContractAttribute(WrapperName="withdrawTokenResponse", WrapperNamespace="urn:JalmeMex.run", IsWrapped=true)]
    public partial class withdrawTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:JalmeMex.run", Order=0)] public object RemoveResult;
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class AccessPointChange {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class AccessPointInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public long Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)] public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)] public string Type { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)] public long EntranceId { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class AccessPointSearchInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public AccessPointSearchInfoAccessPointInfo AccessPointInfo { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class AccessPointSearchInfoAccessPointInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ApbZoneInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ApbZoneSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class AreaInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class AssignedIdentifierSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class BlockReasonInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class BlockReasonSearch {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarInfoComplete {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierAttachmentAdd {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierAttachmentChange {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierAttachmentInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierAttachmentRemove {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierBlockData {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierGroupIdResult {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierGroupInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierGroupSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierIdAddCountGroup {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierIdListSetCarrierGroup {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierIdRemoveCountGroup {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierIdentifierData {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierImageAdd {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierImageInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierImageRemove {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierPresenceInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierPresenceSearchinfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierStateChange {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CarrierStateInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ContactPersonInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ContractorInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ContractorInfoComplete {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ContractorSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountGroupInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountGroupSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountZoneCountGroupAmountInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountZoneCountGroupConfigurationInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountZoneInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountZoneManagerInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountZoneManagerSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountZoneSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountryInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class CountrySearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class DayTimeScheduleInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class DepartmentInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class DepartmentSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EmployeeInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EmployeeInfoComplete {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EmployeeSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EntranceGroupInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public string UnitOfAuthType { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)] public long Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)] public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)] public string Description { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)] public long[] EntranceIdList { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EntranceGroupSearchInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public EntranceGroupInfo EntranceGroupInfo { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EntranceInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public long Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)] public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)] public string Description { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EntranceSearchInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public EntranceInfo EntranceInfo { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EntranceZoneInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EntranceZoneSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EventInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EventSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EventTypeInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class EventTypeSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class FreeFieldCategoryInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class FreeFieldCategorySearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class FreeFieldDefinitionInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class FreeFieldDefinitionSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class GuideInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class HolidayInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class HolidaySearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierAndCarrierIdListIdentifierAndCarrierId {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierAuthenticationKeyReset {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierBlockData {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierData {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierIdAuthenticationKeySet {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierReplaceData {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierTypeInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierWithAuthenticationKey {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierWithAuthenticationKeyAdd {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class IdentifierWithdraw {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LoXSLockerInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LoXSLockerSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LoXSTerminalInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LoXSTerminalSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LogInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LogSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LogTypeInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class LogTypeSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class OrganizationInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class PermitInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class PermitSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class PermitWithdraw {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class PersonIdInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class PersonIdSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class PersonInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class PersonSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ProfileInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class ProfileInfoBase {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class RegionInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class SecurityLevelScenarioInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class SecurityLevelScenarioSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class SecurityLevelTemplateInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class SecurityLevelTemplateSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class SecurityLevelTypeInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class SecurityLevelTypeSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class TemplateInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class TemplateSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class UnconfirmedAccessPointInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class UnconfirmedAccessPointSearchInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public UnconfirmedAccessPointSearchInfoAccessPointInfo AccessPointInfo { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class UnconfirmedAccessPointSearchInfoAccessPointInfo {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)] public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)] public string Type { get; set; }
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class UnitInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VendorInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VendorSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VerificationInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VersionInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VisitInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VisitSearchInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VisitorInfo {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VisitorInfoComplete {
    }
    [System.Runtime.Serialization.DataContractAttribute(Namespace="urn:JalmeMex.run")]
    public partial class VisitorSearchInfo {
    }
}

namespace JalmeMex.run {
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// The reply of a Task-returning operation XAsync is X's reply. .NET joins XAsync to X as one
    /// operation; Mono makes XAsync an operation of its own named after the method, expects the reply
    /// wrapped in "XAsyncResponse" and returns the read message itself where a Task is due. Where
    /// that is so, this reads the reply with X's formatter and hands it back as a finished Task.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class TaskReplyAttribute : System.Attribute, IOperationBehavior {
        public void ApplyClientBehavior(OperationDescription operation, ClientOperation clientOperation) {
            if (!operation.Name.EndsWith("Async"))
                return;
            var sync = operation.DeclaringContract.Operations.Find(operation.Name.Substring(0, operation.Name.Length - 5));
            if (sync != null && operation.SyncMethod != null && operation.SyncMethod.ReturnType.IsGenericType)
                clientOperation.Formatter = new TaskReplyFormatter(clientOperation.Formatter, clientOperation.Parent, sync.Name, operation.SyncMethod.ReturnType.GetGenericArguments()[0]);
        }
        public void AddBindingParameters(OperationDescription operation, BindingParameterCollection parameters) { }
        public void ApplyDispatchBehavior(OperationDescription operation, DispatchOperation dispatchOperation) { }
        public void Validate(OperationDescription operation) { }

        sealed class TaskReplyFormatter : IClientMessageFormatter {
            readonly IClientMessageFormatter request;
            readonly ClientRuntime runtime;
            readonly string syncName;
            readonly System.Reflection.MethodInfo fromResult;

            public TaskReplyFormatter(IClientMessageFormatter request, ClientRuntime runtime, string syncName, System.Type replyType) {
                this.request = request;
                this.runtime = runtime;
                this.syncName = syncName;
                fromResult = typeof(System.Threading.Tasks.Task).GetMethod("FromResult").MakeGenericMethod(replyType);
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters) {
                return request.SerializeRequest(messageVersion, parameters);
            }

            public object DeserializeReply(Message message, object[] parameters) {
                return fromResult.Invoke(null, new[] { runtime.Operations[syncName].Formatter.DeserializeReply(message, parameters) });
            }
        }
    }
}
