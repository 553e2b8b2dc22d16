namespace JalmeMex.run {    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class AeosWebServiceTypeClient : System.ServiceModel.ClientBase<JalmeMex.run.AeosWebServiceType>, JalmeMex.run.AeosWebServiceType {
        
        public AeosWebServiceTypeClient() {
        }
        
        public AeosWebServiceTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AeosWebServiceTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AeosWebServiceTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AeosWebServiceTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addCountGroupResponse JalmeMex.run.AeosWebServiceType.addCountGroup(JalmeMex.run.addCountGroup request) {
            return base.Channel.addCountGroup(request);
        }
        
        public JalmeMex.run.CountGroupInfo addCountGroup(JalmeMex.run.CountGroupInfo CountGroupAdd) {
            JalmeMex.run.addCountGroup inValue = new JalmeMex.run.addCountGroup();
            inValue.CountGroupAdd = CountGroupAdd;
            JalmeMex.run.addCountGroupResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addCountGroup(inValue);
            return retVal.CountGroupResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addCountGroupResponse> JalmeMex.run.AeosWebServiceType.addCountGroupAsync(JalmeMex.run.addCountGroup request) {
            return base.Channel.addCountGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.addCountGroupResponse> addCountGroupAsync(JalmeMex.run.CountGroupInfo CountGroupAdd) {
            JalmeMex.run.addCountGroup inValue = new JalmeMex.run.addCountGroup();
            inValue.CountGroupAdd = CountGroupAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addCountGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.deactivateAPBOnCarrierResponse JalmeMex.run.AeosWebServiceType.deactivateAPBOnCarrier(JalmeMex.run.deactivateAPBOnCarrier request) {
            return base.Channel.deactivateAPBOnCarrier(request);
        }
        
        public JalmeMex.run.CarrierStateInfo deactivateAPBOnCarrier(long CarrierIdResetAPB) {
            JalmeMex.run.deactivateAPBOnCarrier inValue = new JalmeMex.run.deactivateAPBOnCarrier();
            inValue.CarrierIdResetAPB = CarrierIdResetAPB;
            JalmeMex.run.deactivateAPBOnCarrierResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).deactivateAPBOnCarrier(inValue);
            return retVal.CarrierStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.deactivateAPBOnCarrierResponse> JalmeMex.run.AeosWebServiceType.deactivateAPBOnCarrierAsync(JalmeMex.run.deactivateAPBOnCarrier request) {
            return base.Channel.deactivateAPBOnCarrierAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.deactivateAPBOnCarrierResponse> deactivateAPBOnCarrierAsync(long CarrierIdResetAPB) {
            JalmeMex.run.deactivateAPBOnCarrier inValue = new JalmeMex.run.deactivateAPBOnCarrier();
            inValue.CarrierIdResetAPB = CarrierIdResetAPB;
            return ((JalmeMex.run.AeosWebServiceType)(this)).deactivateAPBOnCarrierAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addCarrierAttachmentResponse JalmeMex.run.AeosWebServiceType.addCarrierAttachment(JalmeMex.run.addCarrierAttachment request) {
            return base.Channel.addCarrierAttachment(request);
        }
        
        public JalmeMex.run.CarrierAttachmentInfo addCarrierAttachment(JalmeMex.run.CarrierAttachmentAdd CarrierAttachmentAdd) {
            JalmeMex.run.addCarrierAttachment inValue = new JalmeMex.run.addCarrierAttachment();
            inValue.CarrierAttachmentAdd = CarrierAttachmentAdd;
            JalmeMex.run.addCarrierAttachmentResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addCarrierAttachment(inValue);
            return retVal.CarrierAttachmentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addCarrierAttachmentResponse> JalmeMex.run.AeosWebServiceType.addCarrierAttachmentAsync(JalmeMex.run.addCarrierAttachment request) {
            return base.Channel.addCarrierAttachmentAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.addCarrierAttachmentResponse> addCarrierAttachmentAsync(JalmeMex.run.CarrierAttachmentAdd CarrierAttachmentAdd) {
            JalmeMex.run.addCarrierAttachment inValue = new JalmeMex.run.addCarrierAttachment();
            inValue.CarrierAttachmentAdd = CarrierAttachmentAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addCarrierAttachmentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addVendorResponse JalmeMex.run.AeosWebServiceType.addVendor(JalmeMex.run.addVendor request) {
            return base.Channel.addVendor(request);
        }
        
        public JalmeMex.run.VendorInfo addVendor(JalmeMex.run.VendorInfo VendorAdd) {
            JalmeMex.run.addVendor inValue = new JalmeMex.run.addVendor();
            inValue.VendorAdd = VendorAdd;
            JalmeMex.run.addVendorResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addVendor(inValue);
            return retVal.VendorResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addVendorResponse> JalmeMex.run.AeosWebServiceType.addVendorAsync(JalmeMex.run.addVendor request) {
            return base.Channel.addVendorAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.addVendorResponse> addVendorAsync(JalmeMex.run.VendorInfo VendorAdd) {
            JalmeMex.run.addVendor inValue = new JalmeMex.run.addVendor();
            inValue.VendorAdd = VendorAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addVendorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.unblockCarrierResponse JalmeMex.run.AeosWebServiceType.unblockCarrier(JalmeMex.run.unblockCarrier request) {
            return base.Channel.unblockCarrier(request);
        }
        
        public JalmeMex.run.CarrierStateInfo unblockCarrier(long CarrierIdUnBlock) {
            JalmeMex.run.unblockCarrier inValue = new JalmeMex.run.unblockCarrier();
            inValue.CarrierIdUnBlock = CarrierIdUnBlock;
            JalmeMex.run.unblockCarrierResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).unblockCarrier(inValue);
            return retVal.CarrierStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.unblockCarrierResponse> JalmeMex.run.AeosWebServiceType.unblockCarrierAsync(JalmeMex.run.unblockCarrier request) {
            return base.Channel.unblockCarrierAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.unblockCarrierResponse> unblockCarrierAsync(long CarrierIdUnBlock) {
            JalmeMex.run.unblockCarrier inValue = new JalmeMex.run.unblockCarrier();
            inValue.CarrierIdUnBlock = CarrierIdUnBlock;
            return ((JalmeMex.run.AeosWebServiceType)(this)).unblockCarrierAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addDepartmentResponse JalmeMex.run.AeosWebServiceType.addDepartment(JalmeMex.run.addDepartment request) {
            return base.Channel.addDepartment(request);
        }
        
        public JalmeMex.run.DepartmentInfo addDepartment(JalmeMex.run.DepartmentInfo DepartmentAdd) {
            JalmeMex.run.addDepartment inValue = new JalmeMex.run.addDepartment();
            inValue.DepartmentAdd = DepartmentAdd;
            JalmeMex.run.addDepartmentResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addDepartment(inValue);
            return retVal.DepartmentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addDepartmentResponse> JalmeMex.run.AeosWebServiceType.addDepartmentAsync(JalmeMex.run.addDepartment request) {
            return base.Channel.addDepartmentAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.addDepartmentResponse> addDepartmentAsync(JalmeMex.run.DepartmentInfo DepartmentAdd) {
            JalmeMex.run.addDepartment inValue = new JalmeMex.run.addDepartment();
            inValue.DepartmentAdd = DepartmentAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addDepartmentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addTemplateResponse JalmeMex.run.AeosWebServiceType.addTemplate(JalmeMex.run.addTemplate request) {
            return base.Channel.addTemplate(request);
        }
        
        public JalmeMex.run.TemplateInfo addTemplate(JalmeMex.run.TemplateInfo TemplateAdd) {
            JalmeMex.run.addTemplate inValue = new JalmeMex.run.addTemplate();
            inValue.TemplateAdd = TemplateAdd;
            JalmeMex.run.addTemplateResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addTemplate(inValue);
            return retVal.TemplateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addTemplateResponse> JalmeMex.run.AeosWebServiceType.addTemplateAsync(JalmeMex.run.addTemplate request) {
            return base.Channel.addTemplateAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.addTemplateResponse> addTemplateAsync(JalmeMex.run.TemplateInfo TemplateAdd) {
            JalmeMex.run.addTemplate inValue = new JalmeMex.run.addTemplate();
            inValue.TemplateAdd = TemplateAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addTemplateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findBlockReasonResponse JalmeMex.run.AeosWebServiceType.findBlockReason(JalmeMex.run.findBlockReason request) {
            return base.Channel.findBlockReason(request);
        }
        
        public JalmeMex.run.BlockReasonInfo[] findBlockReason(JalmeMex.run.BlockReasonSearch BlockReasonSearch) {
            JalmeMex.run.findBlockReason inValue = new JalmeMex.run.findBlockReason();
            inValue.BlockReasonSearch = BlockReasonSearch;
            JalmeMex.run.findBlockReasonResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findBlockReason(inValue);
            return retVal.BlockReasonList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findBlockReasonResponse> JalmeMex.run.AeosWebServiceType.findBlockReasonAsync(JalmeMex.run.findBlockReason request) {
            return base.Channel.findBlockReasonAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.findBlockReasonResponse> findBlockReasonAsync(JalmeMex.run.BlockReasonSearch BlockReasonSearch) {
            JalmeMex.run.findBlockReason inValue = new JalmeMex.run.findBlockReason();
            inValue.BlockReasonSearch = BlockReasonSearch;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findBlockReasonAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.releaseBlockedTokenResponse JalmeMex.run.AeosWebServiceType.releaseBlockedToken(JalmeMex.run.releaseBlockedToken request) {
            return base.Channel.releaseBlockedToken(request);
        }
        
        public object releaseBlockedToken(JalmeMex.run.IdentifierData IdentifierRelease) {
            JalmeMex.run.releaseBlockedToken inValue = new JalmeMex.run.releaseBlockedToken();
            inValue.IdentifierRelease = IdentifierRelease;
            JalmeMex.run.releaseBlockedTokenResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).releaseBlockedToken(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.releaseBlockedTokenResponse> JalmeMex.run.AeosWebServiceType.releaseBlockedTokenAsync(JalmeMex.run.releaseBlockedToken request) {
            return base.Channel.releaseBlockedTokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.releaseBlockedTokenResponse> releaseBlockedTokenAsync(JalmeMex.run.IdentifierData IdentifierRelease) {
            JalmeMex.run.releaseBlockedToken inValue = new JalmeMex.run.releaseBlockedToken();
            inValue.IdentifierRelease = IdentifierRelease;
            return ((JalmeMex.run.AeosWebServiceType)(this)).releaseBlockedTokenAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findPersonIdResponse JalmeMex.run.AeosWebServiceType.findPersonId(JalmeMex.run.findPersonId request) {
            return base.Channel.findPersonId(request);
        }
        
        public JalmeMex.run.PersonIdInfo[] findPersonId(JalmeMex.run.PersonIdSearchInfo PersonIdSearchInfo) {
            JalmeMex.run.findPersonId inValue = new JalmeMex.run.findPersonId();
            inValue.PersonIdSearchInfo = PersonIdSearchInfo;
            JalmeMex.run.findPersonIdResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findPersonId(inValue);
            return retVal.PersonIdList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findPersonIdResponse> JalmeMex.run.AeosWebServiceType.findPersonIdAsync(JalmeMex.run.findPersonId request) {
            return base.Channel.findPersonIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.findPersonIdResponse> findPersonIdAsync(JalmeMex.run.PersonIdSearchInfo PersonIdSearchInfo) {
            JalmeMex.run.findPersonId inValue = new JalmeMex.run.findPersonId();
            inValue.PersonIdSearchInfo = PersonIdSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findPersonIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.activateSecurityLevelScenarioResponse JalmeMex.run.AeosWebServiceType.activateSecurityLevelScenario(JalmeMex.run.activateSecurityLevelScenario request) {
            return base.Channel.activateSecurityLevelScenario(request);
        }
        
        public object activateSecurityLevelScenario(long[] SecurityLevelActivateScenarioIdList) {
            JalmeMex.run.activateSecurityLevelScenario inValue = new JalmeMex.run.activateSecurityLevelScenario();
            inValue.SecurityLevelActivateScenarioIdList = SecurityLevelActivateScenarioIdList;
            JalmeMex.run.activateSecurityLevelScenarioResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).activateSecurityLevelScenario(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.activateSecurityLevelScenarioResponse> JalmeMex.run.AeosWebServiceType.activateSecurityLevelScenarioAsync(JalmeMex.run.activateSecurityLevelScenario request) {
            return base.Channel.activateSecurityLevelScenarioAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.activateSecurityLevelScenarioResponse> activateSecurityLevelScenarioAsync(long[] SecurityLevelActivateScenarioIdList) {
            JalmeMex.run.activateSecurityLevelScenario inValue = new JalmeMex.run.activateSecurityLevelScenario();
            inValue.SecurityLevelActivateScenarioIdList = SecurityLevelActivateScenarioIdList;
            return ((JalmeMex.run.AeosWebServiceType)(this)).activateSecurityLevelScenarioAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.removeRegionResponse JalmeMex.run.AeosWebServiceType.removeRegion(JalmeMex.run.removeRegion request) {
            return base.Channel.removeRegion(request);
        }
        
        public object removeRegion(long RegionId) {
            JalmeMex.run.removeRegion inValue = new JalmeMex.run.removeRegion();
            inValue.RegionId = RegionId;
            JalmeMex.run.removeRegionResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).removeRegion(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.removeRegionResponse> JalmeMex.run.AeosWebServiceType.removeRegionAsync(JalmeMex.run.removeRegion request) {
            return base.Channel.removeRegionAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.removeRegionResponse> removeRegionAsync(long RegionId) {
            JalmeMex.run.removeRegion inValue = new JalmeMex.run.removeRegion();
            inValue.RegionId = RegionId;
            return ((JalmeMex.run.AeosWebServiceType)(this)).removeRegionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.activateAutoBlockOnCarrierResponse JalmeMex.run.AeosWebServiceType.activateAutoBlockOnCarrier(JalmeMex.run.activateAutoBlockOnCarrier request) {
            return base.Channel.activateAutoBlockOnCarrier(request);
        }
        
        public JalmeMex.run.CarrierStateInfo activateAutoBlockOnCarrier(long CarrierIdSetAB) {
            JalmeMex.run.activateAutoBlockOnCarrier inValue = new JalmeMex.run.activateAutoBlockOnCarrier();
            inValue.CarrierIdSetAB = CarrierIdSetAB;
            JalmeMex.run.activateAutoBlockOnCarrierResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).activateAutoBlockOnCarrier(inValue);
            return retVal.CarrierStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.activateAutoBlockOnCarrierResponse> JalmeMex.run.AeosWebServiceType.activateAutoBlockOnCarrierAsync(JalmeMex.run.activateAutoBlockOnCarrier request) {
            return base.Channel.activateAutoBlockOnCarrierAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.activateAutoBlockOnCarrierResponse> activateAutoBlockOnCarrierAsync(long CarrierIdSetAB) {
            JalmeMex.run.activateAutoBlockOnCarrier inValue = new JalmeMex.run.activateAutoBlockOnCarrier();
            inValue.CarrierIdSetAB = CarrierIdSetAB;
            return ((JalmeMex.run.AeosWebServiceType)(this)).activateAutoBlockOnCarrierAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findVisitResponse JalmeMex.run.AeosWebServiceType.findVisit(JalmeMex.run.findVisit request) {
            return base.Channel.findVisit(request);
        }
        
        public JalmeMex.run.VisitInfo[] findVisit(JalmeMex.run.VisitSearchInfo VisitSearchInfo) {
            JalmeMex.run.findVisit inValue = new JalmeMex.run.findVisit();
            inValue.VisitSearchInfo = VisitSearchInfo;
            JalmeMex.run.findVisitResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findVisit(inValue);
            return retVal.VisitList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findVisitResponse> JalmeMex.run.AeosWebServiceType.findVisitAsync(JalmeMex.run.findVisit request) {
            return base.Channel.findVisitAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.findVisitResponse> findVisitAsync(JalmeMex.run.VisitSearchInfo VisitSearchInfo) {
            JalmeMex.run.findVisit inValue = new JalmeMex.run.findVisit();
            inValue.VisitSearchInfo = VisitSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findVisitAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.removeSecurityLevelTypeResponse JalmeMex.run.AeosWebServiceType.removeSecurityLevelType(JalmeMex.run.removeSecurityLevelType request) {
            return base.Channel.removeSecurityLevelType(request);
        }
        
        public object removeSecurityLevelType(long SecurityLevelTypeId) {
            JalmeMex.run.removeSecurityLevelType inValue = new JalmeMex.run.removeSecurityLevelType();
            inValue.SecurityLevelTypeId = SecurityLevelTypeId;
            JalmeMex.run.removeSecurityLevelTypeResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).removeSecurityLevelType(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.removeSecurityLevelTypeResponse> JalmeMex.run.AeosWebServiceType.removeSecurityLevelTypeAsync(JalmeMex.run.removeSecurityLevelType request) {
            return base.Channel.removeSecurityLevelTypeAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.removeSecurityLevelTypeResponse> removeSecurityLevelTypeAsync(long SecurityLevelTypeId) {
            JalmeMex.run.removeSecurityLevelType inValue = new JalmeMex.run.removeSecurityLevelType();
            inValue.SecurityLevelTypeId = SecurityLevelTypeId;
            return ((JalmeMex.run.AeosWebServiceType)(this)).removeSecurityLevelTypeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findCarrierByTokenResponse JalmeMex.run.AeosWebServiceType.findCarrierByToken(JalmeMex.run.findCarrierByToken request) {
            return base.Channel.findCarrierByToken(request);
        }
        
        public JalmeMex.run.CarrierInfo findCarrierByToken(JalmeMex.run.AssignedIdentifierSearchInfo AssignedIdentifierSearch) {
            JalmeMex.run.findCarrierByToken inValue = new JalmeMex.run.findCarrierByToken();
            inValue.AssignedIdentifierSearch = AssignedIdentifierSearch;
            JalmeMex.run.findCarrierByTokenResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findCarrierByToken(inValue);
            return retVal.CarrierInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findCarrierByTokenResponse> JalmeMex.run.AeosWebServiceType.findCarrierByTokenAsync(JalmeMex.run.findCarrierByToken request) {
            return base.Channel.findCarrierByTokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.findCarrierByTokenResponse> findCarrierByTokenAsync(JalmeMex.run.AssignedIdentifierSearchInfo AssignedIdentifierSearch) {
            JalmeMex.run.findCarrierByToken inValue = new JalmeMex.run.findCarrierByToken();
            inValue.AssignedIdentifierSearch = AssignedIdentifierSearch;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findCarrierByTokenAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addVisitorResponse JalmeMex.run.AeosWebServiceType.addVisitor(JalmeMex.run.addVisitor request) {
            return base.Channel.addVisitor(request);
        }
        
        public JalmeMex.run.VisitorInfo addVisitor(JalmeMex.run.VisitorInfo VisitorAdd) {
            JalmeMex.run.addVisitor inValue = new JalmeMex.run.addVisitor();
            inValue.VisitorAdd = VisitorAdd;
            JalmeMex.run.addVisitorResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addVisitor(inValue);
            return retVal.VisitorResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addVisitorResponse> JalmeMex.run.AeosWebServiceType.addVisitorAsync(JalmeMex.run.addVisitor request) {
            return base.Channel.addVisitorAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.addVisitorResponse> addVisitorAsync(JalmeMex.run.VisitorInfo VisitorAdd) {
            JalmeMex.run.addVisitor inValue = new JalmeMex.run.addVisitor();
            inValue.VisitorAdd = VisitorAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addVisitorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findCarrierGroupResponse JalmeMex.run.AeosWebServiceType.findCarrierGroup(JalmeMex.run.findCarrierGroup request) {
            return base.Channel.findCarrierGroup(request);
        }
        
        public JalmeMex.run.CarrierGroupInfo[] findCarrierGroup(JalmeMex.run.CarrierGroupSearchInfo CarrierGroupSearchInfo) {
            JalmeMex.run.findCarrierGroup inValue = new JalmeMex.run.findCarrierGroup();
            inValue.CarrierGroupSearchInfo = CarrierGroupSearchInfo;
            JalmeMex.run.findCarrierGroupResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findCarrierGroup(inValue);
            return retVal.CarrierGroupList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findCarrierGroupResponse> JalmeMex.run.AeosWebServiceType.findCarrierGroupAsync(JalmeMex.run.findCarrierGroup request) {
            return base.Channel.findCarrierGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.findCarrierGroupResponse> findCarrierGroupAsync(JalmeMex.run.CarrierGroupSearchInfo CarrierGroupSearchInfo) {
            JalmeMex.run.findCarrierGroup inValue = new JalmeMex.run.findCarrierGroup();
            inValue.CarrierGroupSearchInfo = CarrierGroupSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findCarrierGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findAPBZoneResponse JalmeMex.run.AeosWebServiceType.findAPBZone(JalmeMex.run.findAPBZone request) {
            return base.Channel.findAPBZone(request);
        }
        
        public JalmeMex.run.ApbZoneInfo[] findAPBZone(JalmeMex.run.ApbZoneSearchInfo ApbZoneSearchInfo) {
            JalmeMex.run.findAPBZone inValue = new JalmeMex.run.findAPBZone();
            inValue.ApbZoneSearchInfo = ApbZoneSearchInfo;
            JalmeMex.run.findAPBZoneResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findAPBZone(inValue);
            return retVal.ApbZoneList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findAPBZoneResponse> JalmeMex.run.AeosWebServiceType.findAPBZoneAsync(JalmeMex.run.findAPBZone request) {
            return base.Channel.findAPBZoneAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.findAPBZoneResponse> findAPBZoneAsync(JalmeMex.run.ApbZoneSearchInfo ApbZoneSearchInfo) {
            JalmeMex.run.findAPBZone inValue = new JalmeMex.run.findAPBZone();
            inValue.ApbZoneSearchInfo = ApbZoneSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findAPBZoneAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addPermitResponse JalmeMex.run.AeosWebServiceType.addPermit(JalmeMex.run.addPermit request) {
            return base.Channel.addPermit(request);
        }
        
        public JalmeMex.run.PermitInfo addPermit(JalmeMex.run.PermitInfo PermitAdd) {
            JalmeMex.run.addPermit inValue = new JalmeMex.run.addPermit();
            inValue.PermitAdd = PermitAdd;
            JalmeMex.run.addPermitResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addPermit(inValue);
            return retVal.PermitResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addPermitResponse> JalmeMex.run.AeosWebServiceType.addPermitAsync(JalmeMex.run.addPermit request) {
            return base.Channel.addPermitAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.addPermitResponse> addPermitAsync(JalmeMex.run.PermitInfo PermitAdd) {
            JalmeMex.run.addPermit inValue = new JalmeMex.run.addPermit();
            inValue.PermitAdd = PermitAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addPermitAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.changeHolidayResponse JalmeMex.run.AeosWebServiceType.changeHoliday(JalmeMex.run.changeHoliday request) {
            return base.Channel.changeHoliday(request);
        }
        
        public JalmeMex.run.HolidayInfo changeHoliday(JalmeMex.run.HolidayInfo HolidayChange) {
            JalmeMex.run.changeHoliday inValue = new JalmeMex.run.changeHoliday();
            inValue.HolidayChange = HolidayChange;
            JalmeMex.run.changeHolidayResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).changeHoliday(inValue);
            return retVal.HolidayResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.changeHolidayResponse> JalmeMex.run.AeosWebServiceType.changeHolidayAsync(JalmeMex.run.changeHoliday request) {
            return base.Channel.changeHolidayAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.changeHolidayResponse> changeHolidayAsync(JalmeMex.run.HolidayInfo HolidayChange) {
            JalmeMex.run.changeHoliday inValue = new JalmeMex.run.changeHoliday();
            inValue.HolidayChange = HolidayChange;
            return ((JalmeMex.run.AeosWebServiceType)(this)).changeHolidayAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findAccessPointResponse JalmeMex.run.AeosWebServiceType.findAccessPoint(JalmeMex.run.findAccessPoint request) {
            return base.Channel.findAccessPoint(request);
        }
        
        public JalmeMex.run.AccessPointInfo[] findAccessPoint(JalmeMex.run.AccessPointSearchInfo AccessPointSearchInfo) {
            JalmeMex.run.findAccessPoint inValue = new JalmeMex.run.findAccessPoint();
            inValue.AccessPointSearchInfo = AccessPointSearchInfo;
            JalmeMex.run.findAccessPointResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findAccessPoint(inValue);
            return retVal.AccessPointList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findAccessPointResponse> JalmeMex.run.AeosWebServiceType.findAccessPointAsync(JalmeMex.run.findAccessPoint request) {
            return base.Channel.findAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.findAccessPointResponse> findAccessPointAsync(JalmeMex.run.AccessPointSearchInfo AccessPointSearchInfo) {
            JalmeMex.run.findAccessPoint inValue = new JalmeMex.run.findAccessPoint();
            inValue.AccessPointSearchInfo = AccessPointSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.changeRegionResponse JalmeMex.run.AeosWebServiceType.changeRegion(JalmeMex.run.changeRegion request) {
            return base.Channel.changeRegion(request);
        }
        
        public JalmeMex.run.RegionInfo changeRegion(JalmeMex.run.RegionInfo RegionChange) {
            JalmeMex.run.changeRegion inValue = new JalmeMex.run.changeRegion();
            inValue.RegionChange = RegionChange;
            JalmeMex.run.changeRegionResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).changeRegion(inValue);
            return retVal.RegionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.changeRegionResponse> JalmeMex.run.AeosWebServiceType.changeRegionAsync(JalmeMex.run.changeRegion request) {
            return base.Channel.changeRegionAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.changeRegionResponse> changeRegionAsync(JalmeMex.run.RegionInfo RegionChange) {
            JalmeMex.run.changeRegion inValue = new JalmeMex.run.changeRegion();
            inValue.RegionChange = RegionChange;
            return ((JalmeMex.run.AeosWebServiceType)(this)).changeRegionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.withdrawGuidesResponse JalmeMex.run.AeosWebServiceType.withdrawGuides(JalmeMex.run.withdrawGuides request) {
            return base.Channel.withdrawGuides(request);
        }
        
        public JalmeMex.run.GuideInfo withdrawGuides(JalmeMex.run.GuideInfo GuidesWithdrawn) {
            JalmeMex.run.withdrawGuides inValue = new JalmeMex.run.withdrawGuides();
            inValue.GuidesWithdrawn = GuidesWithdrawn;
            JalmeMex.run.withdrawGuidesResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).withdrawGuides(inValue);
            return retVal.GuidesList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.withdrawGuidesResponse> JalmeMex.run.AeosWebServiceType.withdrawGuidesAsync(JalmeMex.run.withdrawGuides request) {
            return base.Channel.withdrawGuidesAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.withdrawGuidesResponse> withdrawGuidesAsync(JalmeMex.run.GuideInfo GuidesWithdrawn) {
            JalmeMex.run.withdrawGuides inValue = new JalmeMex.run.withdrawGuides();
            inValue.GuidesWithdrawn = GuidesWithdrawn;
            return ((JalmeMex.run.AeosWebServiceType)(this)).withdrawGuidesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.removeCountryResponse JalmeMex.run.AeosWebServiceType.removeCountry(JalmeMex.run.removeCountry request) {
            return base.Channel.removeCountry(request);
        }
        
        public object removeCountry(long CountryId) {
            JalmeMex.run.removeCountry inValue = new JalmeMex.run.removeCountry();
            inValue.CountryId = CountryId;
            JalmeMex.run.removeCountryResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).removeCountry(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.removeCountryResponse> JalmeMex.run.AeosWebServiceType.removeCountryAsync(JalmeMex.run.removeCountry request) {
            return base.Channel.removeCountryAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.removeCountryResponse> removeCountryAsync(long CountryId) {
            JalmeMex.run.removeCountry inValue = new JalmeMex.run.removeCountry();
            inValue.CountryId = CountryId;
            return ((JalmeMex.run.AeosWebServiceType)(this)).removeCountryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.setCarrierGroupOnCarriersResponse JalmeMex.run.AeosWebServiceType.setCarrierGroupOnCarriers(JalmeMex.run.setCarrierGroupOnCarriers request) {
            return base.Channel.setCarrierGroupOnCarriers(request);
        }
        
        public object setCarrierGroupOnCarriers(JalmeMex.run.CarrierIdListSetCarrierGroup CarrierIdListSetCarrierGroup) {
            JalmeMex.run.setCarrierGroupOnCarriers inValue = new JalmeMex.run.setCarrierGroupOnCarriers();
            inValue.CarrierIdListSetCarrierGroup = CarrierIdListSetCarrierGroup;
            JalmeMex.run.setCarrierGroupOnCarriersResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).setCarrierGroupOnCarriers(inValue);
            return retVal.UpdateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.setCarrierGroupOnCarriersResponse> JalmeMex.run.AeosWebServiceType.setCarrierGroupOnCarriersAsync(JalmeMex.run.setCarrierGroupOnCarriers request) {
            return base.Channel.setCarrierGroupOnCarriersAsync(request);
        }
        
        public System.Threading.Tasks.Task<JalmeMex.run.setCarrierGroupOnCarriersResponse> setCarrierGroupOnCarriersAsync(JalmeMex.run.CarrierIdListSetCarrierGroup CarrierIdListSetCarrierGroup) {
            JalmeMex.run.setCarrierGroupOnCarriers inValue = new JalmeMex.run.setCarrierGroupOnCarriers();
            inValue.CarrierIdListSetCarrierGroup = CarrierIdListSetCarrierGroup;
            return ((JalmeMex.run.AeosWebServiceType)(this)).setCarrierGroupOnCarriersAsync(inValue);
        }
    }
}
