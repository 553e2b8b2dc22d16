// The service-contract half of QKEY_ServiceSoapClient.cs (its generated proxy's other half, which
// no part holds): the cabinet web service's SOAP 1.1 operations, each taking DataXML/ParamXML/ParamCRC
// and answering one XML string, as the client calls them.
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace safekey.GARROLIA
{
    [ServiceContract(Namespace = Ns.Service, ConfigurationName = "GARROLIA.IQKEY_ServiceSoap")]
    public interface IQKEY_ServiceSoap
    {
        [OperationContract(Action = Ns.Service + "GetVersion", ReplyAction = "*")] GetVersionResponse GetVersion(GetVersionRequest request);
        [OperationContract(Action = Ns.Service + "GetVersion", ReplyAction = "*")] Task<GetVersionResponse> GetVersionAsync(GetVersionRequest request);
        [OperationContract(Action = Ns.Service + "StartSession", ReplyAction = "*")] StartSessionResponse StartSession(StartSessionRequest request);
        [OperationContract(Action = Ns.Service + "StartSession", ReplyAction = "*")] Task<StartSessionResponse> StartSessionAsync(StartSessionRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyList", ReplyAction = "*")] GetKeyListResponse GetKeyList(GetKeyListRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyList", ReplyAction = "*")] Task<GetKeyListResponse> GetKeyListAsync(GetKeyListRequest request);
        [OperationContract(Action = Ns.Service + "SetKeyName", ReplyAction = "*")] SetKeyNameResponse SetKeyName(SetKeyNameRequest request);
        [OperationContract(Action = Ns.Service + "SetKeyName", ReplyAction = "*")] Task<SetKeyNameResponse> SetKeyNameAsync(SetKeyNameRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerList", ReplyAction = "*")] GetOwnerListResponse GetOwnerList(GetOwnerListRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerList", ReplyAction = "*")] Task<GetOwnerListResponse> GetOwnerListAsync(GetOwnerListRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerListExt", ReplyAction = "*")] GetOwnerListExtResponse GetOwnerListExt(GetOwnerListExtRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerListExt", ReplyAction = "*")] Task<GetOwnerListExtResponse> GetOwnerListExtAsync(GetOwnerListExtRequest request);
        [OperationContract(Action = Ns.Service + "AddOwner", ReplyAction = "*")] AddOwnerResponse AddOwner(AddOwnerRequest request);
        [OperationContract(Action = Ns.Service + "AddOwner", ReplyAction = "*")] Task<AddOwnerResponse> AddOwnerAsync(AddOwnerRequest request);
        [OperationContract(Action = Ns.Service + "ResetOwnerLoginCount", ReplyAction = "*")] ResetOwnerLoginCountResponse ResetOwnerLoginCount(ResetOwnerLoginCountRequest request);
        [OperationContract(Action = Ns.Service + "ResetOwnerLoginCount", ReplyAction = "*")] Task<ResetOwnerLoginCountResponse> ResetOwnerLoginCountAsync(ResetOwnerLoginCountRequest request);
        [OperationContract(Action = Ns.Service + "DelOwner", ReplyAction = "*")] DelOwnerResponse DelOwner(DelOwnerRequest request);
        [OperationContract(Action = Ns.Service + "DelOwner", ReplyAction = "*")] Task<DelOwnerResponse> DelOwnerAsync(DelOwnerRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerInfo", ReplyAction = "*")] GetOwnerInfoResponse GetOwnerInfo(GetOwnerInfoRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerInfo", ReplyAction = "*")] Task<GetOwnerInfoResponse> GetOwnerInfoAsync(GetOwnerInfoRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerPickedUpKeys", ReplyAction = "*")] GetOwnerPickedUpKeysResponse GetOwnerPickedUpKeys(GetOwnerPickedUpKeysRequest request);
        [OperationContract(Action = Ns.Service + "GetOwnerPickedUpKeys", ReplyAction = "*")] Task<GetOwnerPickedUpKeysResponse> GetOwnerPickedUpKeysAsync(GetOwnerPickedUpKeysRequest request);
        [OperationContract(Action = Ns.Service + "GetLogList", ReplyAction = "*")] GetLogListResponse GetLogList(GetLogListRequest request);
        [OperationContract(Action = Ns.Service + "GetLogList", ReplyAction = "*")] Task<GetLogListResponse> GetLogListAsync(GetLogListRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyPlaceStatusList", ReplyAction = "*")] GetKeyPlaceStatusListResponse GetKeyPlaceStatusList(GetKeyPlaceStatusListRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyPlaceStatusList", ReplyAction = "*")] Task<GetKeyPlaceStatusListResponse> GetKeyPlaceStatusListAsync(GetKeyPlaceStatusListRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyPlaceStatus", ReplyAction = "*")] GetKeyPlaceStatusResponse GetKeyPlaceStatus(GetKeyPlaceStatusRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyPlaceStatus", ReplyAction = "*")] Task<GetKeyPlaceStatusResponse> GetKeyPlaceStatusAsync(GetKeyPlaceStatusRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyStatusList", ReplyAction = "*")] GetKeyStatusListResponse GetKeyStatusList(GetKeyStatusListRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyStatusList", ReplyAction = "*")] Task<GetKeyStatusListResponse> GetKeyStatusListAsync(GetKeyStatusListRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyStatus", ReplyAction = "*")] GetKeyStatusResponse GetKeyStatus(GetKeyStatusRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyStatus", ReplyAction = "*")] Task<GetKeyStatusResponse> GetKeyStatusAsync(GetKeyStatusRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyHistrory", ReplyAction = "*")] GetKeyHistroryResponse GetKeyHistrory(GetKeyHistroryRequest request);
        [OperationContract(Action = Ns.Service + "GetKeyHistrory", ReplyAction = "*")] Task<GetKeyHistroryResponse> GetKeyHistroryAsync(GetKeyHistroryRequest request);
        [OperationContract(Action = Ns.Service + "GetBookingList", ReplyAction = "*")] GetBookingListResponse GetBookingList(GetBookingListRequest request);
        [OperationContract(Action = Ns.Service + "GetBookingList", ReplyAction = "*")] Task<GetBookingListResponse> GetBookingListAsync(GetBookingListRequest request);
        [OperationContract(Action = Ns.Service + "DelBooking", ReplyAction = "*")] DelBookingResponse DelBooking(DelBookingRequest request);
        [OperationContract(Action = Ns.Service + "DelBooking", ReplyAction = "*")] Task<DelBookingResponse> DelBookingAsync(DelBookingRequest request);
        [OperationContract(Action = Ns.Service + "AddBooking", ReplyAction = "*")] AddBookingResponse AddBooking(AddBookingRequest request);
        [OperationContract(Action = Ns.Service + "AddBooking", ReplyAction = "*")] Task<AddBookingResponse> AddBookingAsync(AddBookingRequest request);
        [OperationContract(Action = Ns.Service + "GetGroupList", ReplyAction = "*")] GetGroupListResponse GetGroupList(GetGroupListRequest request);
        [OperationContract(Action = Ns.Service + "GetGroupList", ReplyAction = "*")] Task<GetGroupListResponse> GetGroupListAsync(GetGroupListRequest request);
        [OperationContract(Action = Ns.Service + "AddGroup", ReplyAction = "*")] AddGroupResponse AddGroup(AddGroupRequest request);
        [OperationContract(Action = Ns.Service + "AddGroup", ReplyAction = "*")] Task<AddGroupResponse> AddGroupAsync(AddGroupRequest request);
        [OperationContract(Action = Ns.Service + "GetGroupInfo", ReplyAction = "*")] GetGroupInfoResponse GetGroupInfo(GetGroupInfoRequest request);
        [OperationContract(Action = Ns.Service + "GetGroupInfo", ReplyAction = "*")] Task<GetGroupInfoResponse> GetGroupInfoAsync(GetGroupInfoRequest request);
        [OperationContract(Action = Ns.Service + "DelGroup", ReplyAction = "*")] DelGroupResponse DelGroup(DelGroupRequest request);
        [OperationContract(Action = Ns.Service + "DelGroup", ReplyAction = "*")] Task<DelGroupResponse> DelGroupAsync(DelGroupRequest request);
        [OperationContract(Action = Ns.Service + "AddMemberToGroup", ReplyAction = "*")] AddMemberToGroupResponse AddMemberToGroup(AddMemberToGroupRequest request);
        [OperationContract(Action = Ns.Service + "AddMemberToGroup", ReplyAction = "*")] Task<AddMemberToGroupResponse> AddMemberToGroupAsync(AddMemberToGroupRequest request);
        [OperationContract(Action = Ns.Service + "DelMemberFromGroup", ReplyAction = "*")] DelMemberFromGroupResponse DelMemberFromGroup(DelMemberFromGroupRequest request);
        [OperationContract(Action = Ns.Service + "DelMemberFromGroup", ReplyAction = "*")] Task<DelMemberFromGroupResponse> DelMemberFromGroupAsync(DelMemberFromGroupRequest request);
        [OperationContract(Action = Ns.Service + "AddKeyToGroup", ReplyAction = "*")] AddKeyToGroupResponse AddKeyToGroup(AddKeyToGroupRequest request);
        [OperationContract(Action = Ns.Service + "AddKeyToGroup", ReplyAction = "*")] Task<AddKeyToGroupResponse> AddKeyToGroupAsync(AddKeyToGroupRequest request);
        [OperationContract(Action = Ns.Service + "DelKeyFromGroup", ReplyAction = "*")] DelKeyFromGroupResponse DelKeyFromGroup(DelKeyFromGroupRequest request);
        [OperationContract(Action = Ns.Service + "DelKeyFromGroup", ReplyAction = "*")] Task<DelKeyFromGroupResponse> DelKeyFromGroupAsync(DelKeyFromGroupRequest request);
    }

    static class Ns { internal const string Service = "http://tempuri.org/"; }

    [DataContract(Namespace = Ns.Service)]
    public class ParamBody
    {
        [DataMember(EmitDefaultValue = false, Order = 1)] public string ParamXML;
        [DataMember(Order = 2)] public uint ParamCRC;
    }

    [DataContract(Namespace = Ns.Service)]
    public class DataBody
    {
        [DataMember(EmitDefaultValue = false, Order = 0)] public string DataXML;
        [DataMember(EmitDefaultValue = false, Order = 1)] public string ParamXML;
        [DataMember(Order = 2)] public uint ParamCRC;
    }

    [MessageContract(IsWrapped = false)] public class GetVersionRequest { [MessageBodyMember(Name = "GetVersion", Namespace = Ns.Service, Order = 0)] public GetVersionRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetVersionRequestBody { }
    [MessageContract(IsWrapped = false)] public class GetVersionResponse { [MessageBodyMember(Name = "GetVersionResponse", Namespace = Ns.Service, Order = 0)] public GetVersionResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetVersionResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetVersionResult; }
    [MessageContract(IsWrapped = false)] public class StartSessionRequest { [MessageBodyMember(Name = "StartSession", Namespace = Ns.Service, Order = 0)] public StartSessionRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class StartSessionRequestBody { }
    [MessageContract(IsWrapped = false)] public class StartSessionResponse { [MessageBodyMember(Name = "StartSessionResponse", Namespace = Ns.Service, Order = 0)] public StartSessionResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class StartSessionResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string StartSessionResult; }
    [MessageContract(IsWrapped = false)] public class GetKeyListRequest { [MessageBodyMember(Name = "GetKeyList", Namespace = Ns.Service, Order = 0)] public GetKeyListRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyListRequestBody : ParamBody { }
    [MessageContract(IsWrapped = false)] public class GetKeyListResponse { [MessageBodyMember(Name = "GetKeyListResponse", Namespace = Ns.Service, Order = 0)] public GetKeyListResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyListResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetKeyListResult; }
    [MessageContract(IsWrapped = false)] public class SetKeyNameRequest { [MessageBodyMember(Name = "SetKeyName", Namespace = Ns.Service, Order = 0)] public SetKeyNameRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class SetKeyNameRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class SetKeyNameResponse { [MessageBodyMember(Name = "SetKeyNameResponse", Namespace = Ns.Service, Order = 0)] public SetKeyNameResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class SetKeyNameResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string SetKeyNameResult; }
    [MessageContract(IsWrapped = false)] public class GetOwnerListRequest { [MessageBodyMember(Name = "GetOwnerList", Namespace = Ns.Service, Order = 0)] public GetOwnerListRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerListRequestBody : ParamBody { }
    [MessageContract(IsWrapped = false)] public class GetOwnerListResponse { [MessageBodyMember(Name = "GetOwnerListResponse", Namespace = Ns.Service, Order = 0)] public GetOwnerListResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerListResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetOwnerListResult; }
    [MessageContract(IsWrapped = false)] public class GetOwnerListExtRequest { [MessageBodyMember(Name = "GetOwnerListExt", Namespace = Ns.Service, Order = 0)] public GetOwnerListExtRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerListExtRequestBody : ParamBody { }
    [MessageContract(IsWrapped = false)] public class GetOwnerListExtResponse { [MessageBodyMember(Name = "GetOwnerListExtResponse", Namespace = Ns.Service, Order = 0)] public GetOwnerListExtResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerListExtResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetOwnerListExtResult; }
    [MessageContract(IsWrapped = false)] public class AddOwnerRequest { [MessageBodyMember(Name = "AddOwner", Namespace = Ns.Service, Order = 0)] public AddOwnerRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddOwnerRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class AddOwnerResponse { [MessageBodyMember(Name = "AddOwnerResponse", Namespace = Ns.Service, Order = 0)] public AddOwnerResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddOwnerResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string AddOwnerResult; }
    [MessageContract(IsWrapped = false)] public class ResetOwnerLoginCountRequest { [MessageBodyMember(Name = "ResetOwnerLoginCount", Namespace = Ns.Service, Order = 0)] public ResetOwnerLoginCountRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class ResetOwnerLoginCountRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class ResetOwnerLoginCountResponse { [MessageBodyMember(Name = "ResetOwnerLoginCountResponse", Namespace = Ns.Service, Order = 0)] public ResetOwnerLoginCountResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class ResetOwnerLoginCountResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string ResetOwnerLoginCountResult; }
    [MessageContract(IsWrapped = false)] public class DelOwnerRequest { [MessageBodyMember(Name = "DelOwner", Namespace = Ns.Service, Order = 0)] public DelOwnerRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelOwnerRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class DelOwnerResponse { [MessageBodyMember(Name = "DelOwnerResponse", Namespace = Ns.Service, Order = 0)] public DelOwnerResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelOwnerResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string DelOwnerResult; }
    [MessageContract(IsWrapped = false)] public class GetOwnerInfoRequest { [MessageBodyMember(Name = "GetOwnerInfo", Namespace = Ns.Service, Order = 0)] public GetOwnerInfoRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerInfoRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetOwnerInfoResponse { [MessageBodyMember(Name = "GetOwnerInfoResponse", Namespace = Ns.Service, Order = 0)] public GetOwnerInfoResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerInfoResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetOwnerInfoResult; }
    [MessageContract(IsWrapped = false)] public class GetOwnerPickedUpKeysRequest { [MessageBodyMember(Name = "GetOwnerPickedUpKeys", Namespace = Ns.Service, Order = 0)] public GetOwnerPickedUpKeysRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerPickedUpKeysRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetOwnerPickedUpKeysResponse { [MessageBodyMember(Name = "GetOwnerPickedUpKeysResponse", Namespace = Ns.Service, Order = 0)] public GetOwnerPickedUpKeysResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetOwnerPickedUpKeysResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetOwnerPickedUpKeysResult; }
    [MessageContract(IsWrapped = false)] public class GetLogListRequest { [MessageBodyMember(Name = "GetLogList", Namespace = Ns.Service, Order = 0)] public GetLogListRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetLogListRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetLogListResponse { [MessageBodyMember(Name = "GetLogListResponse", Namespace = Ns.Service, Order = 0)] public GetLogListResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetLogListResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetLogListResult; }
    [MessageContract(IsWrapped = false)] public class GetKeyPlaceStatusListRequest { [MessageBodyMember(Name = "GetKeyPlaceStatusList", Namespace = Ns.Service, Order = 0)] public GetKeyPlaceStatusListRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyPlaceStatusListRequestBody : ParamBody { }
    [MessageContract(IsWrapped = false)] public class GetKeyPlaceStatusListResponse { [MessageBodyMember(Name = "GetKeyPlaceStatusListResponse", Namespace = Ns.Service, Order = 0)] public GetKeyPlaceStatusListResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyPlaceStatusListResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetKeyPlaceStatusListResult; }
    [MessageContract(IsWrapped = false)] public class GetKeyPlaceStatusRequest { [MessageBodyMember(Name = "GetKeyPlaceStatus", Namespace = Ns.Service, Order = 0)] public GetKeyPlaceStatusRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyPlaceStatusRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetKeyPlaceStatusResponse { [MessageBodyMember(Name = "GetKeyPlaceStatusResponse", Namespace = Ns.Service, Order = 0)] public GetKeyPlaceStatusResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyPlaceStatusResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetKeyPlaceStatusResult; }
    [MessageContract(IsWrapped = false)] public class GetKeyStatusListRequest { [MessageBodyMember(Name = "GetKeyStatusList", Namespace = Ns.Service, Order = 0)] public GetKeyStatusListRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyStatusListRequestBody : ParamBody { }
    [MessageContract(IsWrapped = false)] public class GetKeyStatusListResponse { [MessageBodyMember(Name = "GetKeyStatusListResponse", Namespace = Ns.Service, Order = 0)] public GetKeyStatusListResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyStatusListResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetKeyStatusListResult; }
    [MessageContract(IsWrapped = false)] public class GetKeyStatusRequest { [MessageBodyMember(Name = "GetKeyStatus", Namespace = Ns.Service, Order = 0)] public GetKeyStatusRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyStatusRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetKeyStatusResponse { [MessageBodyMember(Name = "GetKeyStatusResponse", Namespace = Ns.Service, Order = 0)] public GetKeyStatusResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyStatusResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetKeyStatusResult; }
    [MessageContract(IsWrapped = false)] public class GetKeyHistroryRequest { [MessageBodyMember(Name = "GetKeyHistrory", Namespace = Ns.Service, Order = 0)] public GetKeyHistroryRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyHistroryRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetKeyHistroryResponse { [MessageBodyMember(Name = "GetKeyHistroryResponse", Namespace = Ns.Service, Order = 0)] public GetKeyHistroryResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetKeyHistroryResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetKeyHistroryResult; }
    [MessageContract(IsWrapped = false)] public class GetBookingListRequest { [MessageBodyMember(Name = "GetBookingList", Namespace = Ns.Service, Order = 0)] public GetBookingListRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetBookingListRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetBookingListResponse { [MessageBodyMember(Name = "GetBookingListResponse", Namespace = Ns.Service, Order = 0)] public GetBookingListResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetBookingListResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetBookingListResult; }
    [MessageContract(IsWrapped = false)] public class DelBookingRequest { [MessageBodyMember(Name = "DelBooking", Namespace = Ns.Service, Order = 0)] public DelBookingRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelBookingRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class DelBookingResponse { [MessageBodyMember(Name = "DelBookingResponse", Namespace = Ns.Service, Order = 0)] public DelBookingResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelBookingResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string DelBookingResult; }
    [MessageContract(IsWrapped = false)] public class AddBookingRequest { [MessageBodyMember(Name = "AddBooking", Namespace = Ns.Service, Order = 0)] public AddBookingRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddBookingRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class AddBookingResponse { [MessageBodyMember(Name = "AddBookingResponse", Namespace = Ns.Service, Order = 0)] public AddBookingResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddBookingResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string AddBookingResult; }
    [MessageContract(IsWrapped = false)] public class GetGroupListRequest { [MessageBodyMember(Name = "GetGroupList", Namespace = Ns.Service, Order = 0)] public GetGroupListRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetGroupListRequestBody : ParamBody { }
    [MessageContract(IsWrapped = false)] public class GetGroupListResponse { [MessageBodyMember(Name = "GetGroupListResponse", Namespace = Ns.Service, Order = 0)] public GetGroupListResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetGroupListResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetGroupListResult; }
    [MessageContract(IsWrapped = false)] public class AddGroupRequest { [MessageBodyMember(Name = "AddGroup", Namespace = Ns.Service, Order = 0)] public AddGroupRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddGroupRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class AddGroupResponse { [MessageBodyMember(Name = "AddGroupResponse", Namespace = Ns.Service, Order = 0)] public AddGroupResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddGroupResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string AddGroupResult; }
    [MessageContract(IsWrapped = false)] public class GetGroupInfoRequest { [MessageBodyMember(Name = "GetGroupInfo", Namespace = Ns.Service, Order = 0)] public GetGroupInfoRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetGroupInfoRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class GetGroupInfoResponse { [MessageBodyMember(Name = "GetGroupInfoResponse", Namespace = Ns.Service, Order = 0)] public GetGroupInfoResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class GetGroupInfoResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string GetGroupInfoResult; }
    [MessageContract(IsWrapped = false)] public class DelGroupRequest { [MessageBodyMember(Name = "DelGroup", Namespace = Ns.Service, Order = 0)] public DelGroupRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelGroupRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class DelGroupResponse { [MessageBodyMember(Name = "DelGroupResponse", Namespace = Ns.Service, Order = 0)] public DelGroupResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelGroupResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string DelGroupResult; }
    [MessageContract(IsWrapped = false)] public class AddMemberToGroupRequest { [MessageBodyMember(Name = "AddMemberToGroup", Namespace = Ns.Service, Order = 0)] public AddMemberToGroupRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddMemberToGroupRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class AddMemberToGroupResponse { [MessageBodyMember(Name = "AddMemberToGroupResponse", Namespace = Ns.Service, Order = 0)] public AddMemberToGroupResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddMemberToGroupResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string AddMemberToGroupResult; }
    [MessageContract(IsWrapped = false)] public class DelMemberFromGroupRequest { [MessageBodyMember(Name = "DelMemberFromGroup", Namespace = Ns.Service, Order = 0)] public DelMemberFromGroupRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelMemberFromGroupRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class DelMemberFromGroupResponse { [MessageBodyMember(Name = "DelMemberFromGroupResponse", Namespace = Ns.Service, Order = 0)] public DelMemberFromGroupResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelMemberFromGroupResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string DelMemberFromGroupResult; }
    [MessageContract(IsWrapped = false)] public class AddKeyToGroupRequest { [MessageBodyMember(Name = "AddKeyToGroup", Namespace = Ns.Service, Order = 0)] public AddKeyToGroupRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddKeyToGroupRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class AddKeyToGroupResponse { [MessageBodyMember(Name = "AddKeyToGroupResponse", Namespace = Ns.Service, Order = 0)] public AddKeyToGroupResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class AddKeyToGroupResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string AddKeyToGroupResult; }
    [MessageContract(IsWrapped = false)] public class DelKeyFromGroupRequest { [MessageBodyMember(Name = "DelKeyFromGroup", Namespace = Ns.Service, Order = 0)] public DelKeyFromGroupRequestBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelKeyFromGroupRequestBody : DataBody { }
    [MessageContract(IsWrapped = false)] public class DelKeyFromGroupResponse { [MessageBodyMember(Name = "DelKeyFromGroupResponse", Namespace = Ns.Service, Order = 0)] public DelKeyFromGroupResponseBody Body; }
    [DataContract(Namespace = Ns.Service)] public class DelKeyFromGroupResponseBody { [DataMember(EmitDefaultValue = false, Order = 0)] public string DelKeyFromGroupResult; }
}
