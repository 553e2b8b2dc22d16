/*
 * Calls remote service operations through the WCF client base class, with four members per
 * operation that pass one request value on to the channel. A public convenience method wraps its
 * single argument in a request message object. It then calls the matching explicit interface
 * implementation by casting this to AeosWebServiceType, and that member forwards the message to
 * base.Channel. The channel sends the message over whatever binding and endpoint the client was
 * built with. The synchronous convenience methods unwrap one field of the response message, while
 * the Async ones return the task of the whole response message.
 */
namespace JalmeMex.run {
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Xml.Serialization;
    
    
    public partial class AeosWebServiceTypeClient : System.ServiceModel.ClientBase<AeosWebServiceType>, AeosWebServiceType {
        /// <summary>
        /// Explicit interface implementation, reachable only through an AeosWebServiceType
        /// reference, which is why the convenience methods cast this before calling it. The
        /// attribute marks it as advanced so editors may hide it from completion lists. It hands
        /// the request message to the channel proxy with no checks or changes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.changeSecurityLevelScenarioResponse JalmeMex.run.AeosWebServiceType.changeSecurityLevelScenario(JalmeMex.run.changeSecurityLevelScenario request) {
            // The channel proxy serializes the message, performs the call and blocks this thread
            // until a response message arrives or the call fails with an exception.
            return base.Channel.changeSecurityLevelScenario(request);
        }
        
        /// <summary>
        /// Builds the request from one argument and returns only the SecurityLevelScenarioResult
        /// field of the response, so callers of this overload never handle the message wrapper
        /// types.
        /// </summary>
        public SecurityLevelScenarioInfo changeSecurityLevelScenario(SecurityLevelScenarioInfo SecurityLevelScenarioChange) {
            // The request type is written with its full namespace because, inside this class, the
            // bare name changeSecurityLevelScenario would bind to the method group rather than to
            // the message class.
            JalmeMex.run.changeSecurityLevelScenario inValue = new JalmeMex.run.changeSecurityLevelScenario();
            inValue.SecurityLevelScenarioChange = SecurityLevelScenarioChange;
            // The cast selects the explicit implementation. Without it the call would resolve to
            // this public overload, whose parameter type does not accept a request message.
            JalmeMex.run.changeSecurityLevelScenarioResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).changeSecurityLevelScenario(inValue);
            // The field is returned as it came back, null included; nothing here checks it.
            return retVal.SecurityLevelScenarioResult;
        }
        
        /// <summary>
        /// Task-based counterpart of the explicit member above. It returns the channel's task
        /// without awaiting it, so no continuation runs inside this class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.changeSecurityLevelScenarioResponse> JalmeMex.run.AeosWebServiceType.changeSecurityLevelScenarioAsync(JalmeMex.run.changeSecurityLevelScenario request) {
            return base.Channel.changeSecurityLevelScenarioAsync(request);
        }
        
        /// <summary>
        /// Unlike the synchronous overload, this returns the task of the entire response message,
        /// so an awaiting caller reads SecurityLevelScenarioResult from the response itself.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.changeSecurityLevelScenarioResponse> changeSecurityLevelScenarioAsync(SecurityLevelScenarioInfo SecurityLevelScenarioChange) {
            JalmeMex.run.changeSecurityLevelScenario inValue = new JalmeMex.run.changeSecurityLevelScenario();
            inValue.SecurityLevelScenarioChange = SecurityLevelScenarioChange;
            return ((JalmeMex.run.AeosWebServiceType)(this)).changeSecurityLevelScenarioAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.withdrawAndBlockTokenResponse JalmeMex.run.AeosWebServiceType.withdrawAndBlockToken(JalmeMex.run.withdrawAndBlockToken request) {
            return base.Channel.withdrawAndBlockToken(request);
        }
        
        /// <summary>
        /// Returns object because the code reads the response's RemoveResult field. The same shape
        /// appears in resetTokenAuthenticationKey and removeOrganization, so none of the three
        /// gives the caller a typed result.
        /// </summary>
        public object withdrawAndBlockToken(IdentifierBlockData IdentifierWithdrawAndBlock) {
            JalmeMex.run.withdrawAndBlockToken inValue = new JalmeMex.run.withdrawAndBlockToken();
            inValue.IdentifierWithdrawAndBlock = IdentifierWithdrawAndBlock;
            JalmeMex.run.withdrawAndBlockTokenResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).withdrawAndBlockToken(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.withdrawAndBlockTokenResponse> JalmeMex.run.AeosWebServiceType.withdrawAndBlockTokenAsync(JalmeMex.run.withdrawAndBlockToken request) {
            return base.Channel.withdrawAndBlockTokenAsync(request);
        }
        
        /// <summary>
        /// A new request object is built on every call, so two overlapping async calls never share
        /// a message instance.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.withdrawAndBlockTokenResponse> withdrawAndBlockTokenAsync(IdentifierBlockData IdentifierWithdrawAndBlock) {
            JalmeMex.run.withdrawAndBlockToken inValue = new JalmeMex.run.withdrawAndBlockToken();
            inValue.IdentifierWithdrawAndBlock = IdentifierWithdrawAndBlock;
            return ((JalmeMex.run.AeosWebServiceType)(this)).withdrawAndBlockTokenAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.changeVisitorResponse JalmeMex.run.AeosWebServiceType.changeVisitor(JalmeMex.run.changeVisitor request) {
            return base.Channel.changeVisitor(request);
        }
        
        /// <summary>
        /// Sends the changed VisitorInfo and returns the VisitorResult from the response rather
        /// than the argument, so callers should use the returned object to see what the service
        /// reports.
        /// </summary>
        public VisitorInfo changeVisitor(VisitorInfo VisitorChange) {
            JalmeMex.run.changeVisitor inValue = new JalmeMex.run.changeVisitor();
            inValue.VisitorChange = VisitorChange;
            JalmeMex.run.changeVisitorResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).changeVisitor(inValue);
            return retVal.VisitorResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.changeVisitorResponse> JalmeMex.run.AeosWebServiceType.changeVisitorAsync(JalmeMex.run.changeVisitor request) {
            return base.Channel.changeVisitorAsync(request);
        }
        
        /// <summary>
        /// Returns as soon as the channel hands back its task; the caller awaits it and reads
        /// VisitorResult from the changeVisitorResponse.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.changeVisitorResponse> changeVisitorAsync(VisitorInfo VisitorChange) {
            JalmeMex.run.changeVisitor inValue = new JalmeMex.run.changeVisitor();
            inValue.VisitorChange = VisitorChange;
            return ((JalmeMex.run.AeosWebServiceType)(this)).changeVisitorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findVendorResponse JalmeMex.run.AeosWebServiceType.findVendor(JalmeMex.run.findVendor request) {
            return base.Channel.findVendor(request);
        }
        
        /// <summary>
        /// Search criteria go out in a VendorSearchInfo, and the response's VendorList array is
        /// returned unchanged. No null check happens here, so a caller that iterates the result
        /// must handle a null array as well as an empty one.
        /// </summary>
        public VendorInfo[] findVendor(VendorSearchInfo VendorSearchInfo) {
            JalmeMex.run.findVendor inValue = new JalmeMex.run.findVendor();
            inValue.VendorSearchInfo = VendorSearchInfo;
            JalmeMex.run.findVendorResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findVendor(inValue);
            return retVal.VendorList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findVendorResponse> JalmeMex.run.AeosWebServiceType.findVendorAsync(JalmeMex.run.findVendor request) {
            return base.Channel.findVendorAsync(request);
        }
        
        /// <summary>
        /// The caller receives the whole findVendorResponse and reads VendorList from it after
        /// awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.findVendorResponse> findVendorAsync(VendorSearchInfo VendorSearchInfo) {
            JalmeMex.run.findVendor inValue = new JalmeMex.run.findVendor();
            inValue.VendorSearchInfo = VendorSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findVendorAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.setTokenAuthenticationKeyResponse JalmeMex.run.AeosWebServiceType.setTokenAuthenticationKey(JalmeMex.run.setTokenAuthenticationKey request) {
            return base.Channel.setTokenAuthenticationKey(request);
        }
        
        /// <summary>
        /// The parameter, the request property and the type all share the name
        /// IdentifierIdAuthenticationKeySet, so the assignment below reads property equals
        /// parameter. The result comes from IdentifierWithAuthenticationKeyResult.
        /// </summary>
        public IdentifierWithAuthenticationKey setTokenAuthenticationKey(IdentifierIdAuthenticationKeySet IdentifierIdAuthenticationKeySet) {
            JalmeMex.run.setTokenAuthenticationKey inValue = new JalmeMex.run.setTokenAuthenticationKey();
            inValue.IdentifierIdAuthenticationKeySet = IdentifierIdAuthenticationKeySet;
            JalmeMex.run.setTokenAuthenticationKeyResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).setTokenAuthenticationKey(inValue);
            return retVal.IdentifierWithAuthenticationKeyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.setTokenAuthenticationKeyResponse> JalmeMex.run.AeosWebServiceType.setTokenAuthenticationKeyAsync(JalmeMex.run.setTokenAuthenticationKey request) {
            return base.Channel.setTokenAuthenticationKeyAsync(request);
        }
        
        /// <summary>
        /// Same wrapping as the synchronous overload. The result field is left inside
        /// setTokenAuthenticationKeyResponse for the caller to unwrap.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.setTokenAuthenticationKeyResponse> setTokenAuthenticationKeyAsync(IdentifierIdAuthenticationKeySet IdentifierIdAuthenticationKeySet) {
            JalmeMex.run.setTokenAuthenticationKey inValue = new JalmeMex.run.setTokenAuthenticationKey();
            inValue.IdentifierIdAuthenticationKeySet = IdentifierIdAuthenticationKeySet;
            return ((JalmeMex.run.AeosWebServiceType)(this)).setTokenAuthenticationKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.activateAPBOnCarrierResponse JalmeMex.run.AeosWebServiceType.activateAPBOnCarrier(JalmeMex.run.activateAPBOnCarrier request) {
            return base.Channel.activateAPBOnCarrier(request);
        }
        
        /// <summary>
        /// For example, activateAPBOnCarrier(42) builds a request whose CarrierIdSetAPB is 42,
        /// sends it and returns the reply's CarrierStateResult. The long is not range-checked, so
        /// zero or negative ids reach the service unchanged.
        /// </summary>
        public CarrierStateInfo activateAPBOnCarrier(long CarrierIdSetAPB) {
            JalmeMex.run.activateAPBOnCarrier inValue = new JalmeMex.run.activateAPBOnCarrier();
            inValue.CarrierIdSetAPB = CarrierIdSetAPB;
            JalmeMex.run.activateAPBOnCarrierResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).activateAPBOnCarrier(inValue);
            return retVal.CarrierStateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.activateAPBOnCarrierResponse> JalmeMex.run.AeosWebServiceType.activateAPBOnCarrierAsync(JalmeMex.run.activateAPBOnCarrier request) {
            return base.Channel.activateAPBOnCarrierAsync(request);
        }
        
        /// <summary>
        /// Takes the same plain long as the synchronous overload; the caller reads
        /// CarrierStateResult from the awaited response.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.activateAPBOnCarrierResponse> activateAPBOnCarrierAsync(long CarrierIdSetAPB) {
            JalmeMex.run.activateAPBOnCarrier inValue = new JalmeMex.run.activateAPBOnCarrier();
            inValue.CarrierIdSetAPB = CarrierIdSetAPB;
            return ((JalmeMex.run.AeosWebServiceType)(this)).activateAPBOnCarrierAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findLoXSTerminalResponse JalmeMex.run.AeosWebServiceType.findLoXSTerminal(JalmeMex.run.findLoXSTerminal request) {
            return base.Channel.findLoXSTerminal(request);
        }
        
        /// <summary>
        /// Follows the same pattern as findVendor: one search object goes in, and the
        /// LoXSTerminalList array from the response comes out with no null handling here.
        /// </summary>
        public LoXSTerminalInfo[] findLoXSTerminal(LoXSTerminalSearchInfo LoXSTerminalSearchInfo) {
            JalmeMex.run.findLoXSTerminal inValue = new JalmeMex.run.findLoXSTerminal();
            inValue.LoXSTerminalSearchInfo = LoXSTerminalSearchInfo;
            JalmeMex.run.findLoXSTerminalResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findLoXSTerminal(inValue);
            return retVal.LoXSTerminalList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findLoXSTerminalResponse> JalmeMex.run.AeosWebServiceType.findLoXSTerminalAsync(JalmeMex.run.findLoXSTerminal request) {
            return base.Channel.findLoXSTerminalAsync(request);
        }
        
        /// <summary>
        /// The awaited findLoXSTerminalResponse carries LoXSTerminalList; this method does not
        /// touch it.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.findLoXSTerminalResponse> findLoXSTerminalAsync(LoXSTerminalSearchInfo LoXSTerminalSearchInfo) {
            JalmeMex.run.findLoXSTerminal inValue = new JalmeMex.run.findLoXSTerminal();
            inValue.LoXSTerminalSearchInfo = LoXSTerminalSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findLoXSTerminalAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.resetTokenAuthenticationKeyResponse JalmeMex.run.AeosWebServiceType.resetTokenAuthenticationKey(JalmeMex.run.resetTokenAuthenticationKey request) {
            return base.Channel.resetTokenAuthenticationKey(request);
        }
        
        /// <summary>
        /// Returns the response's RemoveResult field as object, the same field that
        /// withdrawAndBlockToken and removeOrganization read.
        /// </summary>
        public object resetTokenAuthenticationKey(IdentifierAuthenticationKeyReset IdentifierAuthenticationKeyReset) {
            JalmeMex.run.resetTokenAuthenticationKey inValue = new JalmeMex.run.resetTokenAuthenticationKey();
            inValue.IdentifierAuthenticationKeyReset = IdentifierAuthenticationKeyReset;
            JalmeMex.run.resetTokenAuthenticationKeyResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).resetTokenAuthenticationKey(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.resetTokenAuthenticationKeyResponse> JalmeMex.run.AeosWebServiceType.resetTokenAuthenticationKeyAsync(JalmeMex.run.resetTokenAuthenticationKey request) {
            return base.Channel.resetTokenAuthenticationKeyAsync(request);
        }
        
        /// <summary>
        /// The caller awaits the task and takes RemoveResult from
        /// resetTokenAuthenticationKeyResponse if it needs the outcome.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.resetTokenAuthenticationKeyResponse> resetTokenAuthenticationKeyAsync(IdentifierAuthenticationKeyReset IdentifierAuthenticationKeyReset) {
            JalmeMex.run.resetTokenAuthenticationKey inValue = new JalmeMex.run.resetTokenAuthenticationKey();
            inValue.IdentifierAuthenticationKeyReset = IdentifierAuthenticationKeyReset;
            return ((JalmeMex.run.AeosWebServiceType)(this)).resetTokenAuthenticationKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findLogResponse JalmeMex.run.AeosWebServiceType.findLog(JalmeMex.run.findLog request) {
            return base.Channel.findLog(request);
        }
        
        /// <summary>
        /// Sends the LogSearchInfo and returns LogList exactly as the response holds it; any paging
        /// or limits exist only in what the search object carries.
        /// </summary>
        public LogInfo[] findLog(LogSearchInfo LogSearchInfo) {
            JalmeMex.run.findLog inValue = new JalmeMex.run.findLog();
            inValue.LogSearchInfo = LogSearchInfo;
            JalmeMex.run.findLogResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findLog(inValue);
            return retVal.LogList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findLogResponse> JalmeMex.run.AeosWebServiceType.findLogAsync(JalmeMex.run.findLog request) {
            return base.Channel.findLogAsync(request);
        }
        
        /// <summary>
        /// Returns the pending task of findLogResponse; reading LogList is left to the caller.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.findLogResponse> findLogAsync(LogSearchInfo LogSearchInfo) {
            JalmeMex.run.findLog inValue = new JalmeMex.run.findLog();
            inValue.LogSearchInfo = LogSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findLogAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.removeOrganizationResponse JalmeMex.run.AeosWebServiceType.removeOrganization(JalmeMex.run.removeOrganization request) {
            return base.Channel.removeOrganization(request);
        }
        
        /// <summary>
        /// For example, removeOrganization(7) sends a request with OrganizationId 7 and returns
        /// RemoveResult as object. The id is passed through without validation.
        /// </summary>
        public object removeOrganization(long OrganizationId) {
            JalmeMex.run.removeOrganization inValue = new JalmeMex.run.removeOrganization();
            inValue.OrganizationId = OrganizationId;
            JalmeMex.run.removeOrganizationResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).removeOrganization(inValue);
            return retVal.RemoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.removeOrganizationResponse> JalmeMex.run.AeosWebServiceType.removeOrganizationAsync(JalmeMex.run.removeOrganization request) {
            return base.Channel.removeOrganizationAsync(request);
        }
        
        /// <summary>
        /// The id is wrapped the same way as in the synchronous overload; completion and any
        /// failure are observed by awaiting the returned task.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.removeOrganizationResponse> removeOrganizationAsync(long OrganizationId) {
            JalmeMex.run.removeOrganization inValue = new JalmeMex.run.removeOrganization();
            inValue.OrganizationId = OrganizationId;
            return ((JalmeMex.run.AeosWebServiceType)(this)).removeOrganizationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.changeCountGroupResponse JalmeMex.run.AeosWebServiceType.changeCountGroup(JalmeMex.run.changeCountGroup request) {
            return base.Channel.changeCountGroup(request);
        }
        
        /// <summary>
        /// Sends the changed CountGroupInfo and returns CountGroupResult from the response, a
        /// separate object from the argument passed in.
        /// </summary>
        public CountGroupInfo changeCountGroup(CountGroupInfo CountGroupChange) {
            JalmeMex.run.changeCountGroup inValue = new JalmeMex.run.changeCountGroup();
            inValue.CountGroupChange = CountGroupChange;
            JalmeMex.run.changeCountGroupResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).changeCountGroup(inValue);
            return retVal.CountGroupResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.changeCountGroupResponse> JalmeMex.run.AeosWebServiceType.changeCountGroupAsync(JalmeMex.run.changeCountGroup request) {
            return base.Channel.changeCountGroupAsync(request);
        }
        
        /// <summary>
        /// The awaited changeCountGroupResponse holds CountGroupResult; nothing here unwraps it.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.changeCountGroupResponse> changeCountGroupAsync(CountGroupInfo CountGroupChange) {
            JalmeMex.run.changeCountGroup inValue = new JalmeMex.run.changeCountGroup();
            inValue.CountGroupChange = CountGroupChange;
            return ((JalmeMex.run.AeosWebServiceType)(this)).changeCountGroupAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.findFreeLoXSLockerResponse JalmeMex.run.AeosWebServiceType.findFreeLoXSLocker(JalmeMex.run.findFreeLoXSLocker request) {
            return base.Channel.findFreeLoXSLocker(request);
        }
        
        /// <summary>
        /// No filtering happens in this method: it forwards the LoXSLockerSearchInfo and returns
        /// the LoXSLockerList array the response holds, without a null check.
        /// </summary>
        public LoXSLockerInfo[] findFreeLoXSLocker(LoXSLockerSearchInfo LoXSLockerSearchInfo) {
            JalmeMex.run.findFreeLoXSLocker inValue = new JalmeMex.run.findFreeLoXSLocker();
            inValue.LoXSLockerSearchInfo = LoXSLockerSearchInfo;
            JalmeMex.run.findFreeLoXSLockerResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).findFreeLoXSLocker(inValue);
            return retVal.LoXSLockerList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.findFreeLoXSLockerResponse> JalmeMex.run.AeosWebServiceType.findFreeLoXSLockerAsync(JalmeMex.run.findFreeLoXSLocker request) {
            return base.Channel.findFreeLoXSLockerAsync(request);
        }
        
        /// <summary>
        /// Returns the task of findFreeLoXSLockerResponse; the caller reads LoXSLockerList after
        /// awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.findFreeLoXSLockerResponse> findFreeLoXSLockerAsync(LoXSLockerSearchInfo LoXSLockerSearchInfo) {
            JalmeMex.run.findFreeLoXSLocker inValue = new JalmeMex.run.findFreeLoXSLocker();
            inValue.LoXSLockerSearchInfo = LoXSLockerSearchInfo;
            return ((JalmeMex.run.AeosWebServiceType)(this)).findFreeLoXSLockerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JalmeMex.run.addCountZoneResponse JalmeMex.run.AeosWebServiceType.addCountZone(JalmeMex.run.addCountZone request) {
            return base.Channel.addCountZone(request);
        }
        
        /// <summary>
        /// Sends the new CountZoneInfo and returns CountZoneResult from the response rather than
        /// the argument, so the caller should keep the returned object.
        /// </summary>
        public CountZoneInfo addCountZone(CountZoneInfo CountZoneAdd) {
            JalmeMex.run.addCountZone inValue = new JalmeMex.run.addCountZone();
            inValue.CountZoneAdd = CountZoneAdd;
            JalmeMex.run.addCountZoneResponse retVal = ((JalmeMex.run.AeosWebServiceType)(this)).addCountZone(inValue);
            return retVal.CountZoneResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<JalmeMex.run.addCountZoneResponse> JalmeMex.run.AeosWebServiceType.addCountZoneAsync(JalmeMex.run.addCountZone request) {
            return base.Channel.addCountZoneAsync(request);
        }
        
        /// <summary>
        /// Same request building as addCountZone; the caller awaits the task and reads
        /// CountZoneResult from addCountZoneResponse.
        /// </summary>
        public System.Threading.Tasks.Task<JalmeMex.run.addCountZoneResponse> addCountZoneAsync(CountZoneInfo CountZoneAdd) {
            JalmeMex.run.addCountZone inValue = new JalmeMex.run.addCountZone();
            inValue.CountZoneAdd = CountZoneAdd;
            return ((JalmeMex.run.AeosWebServiceType)(this)).addCountZoneAsync(inValue);
        }
    }
}
