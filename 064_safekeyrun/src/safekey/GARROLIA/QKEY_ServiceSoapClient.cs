using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;

namespace safekey.GARROLIA
{
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class QKEY_ServiceSoapClient : ClientBase<IQKEY_ServiceSoap>, IQKEY_ServiceSoap
    {
        public QKEY_ServiceSoapClient()
        {
        }

        public QKEY_ServiceSoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public QKEY_ServiceSoapClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public QKEY_ServiceSoapClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public QKEY_ServiceSoapClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetVersionResponse IQKEY_ServiceSoap.GetVersion(GetVersionRequest request)
        {
            return base.Channel.GetVersion(request);
        }

        public string GetVersion()
        {
            var inValue = new GetVersionRequest();
            inValue.Body = new GetVersionRequestBody();
            var retVal = ((IQKEY_ServiceSoap)(this)).GetVersion(inValue);
            return retVal.Body.GetVersionResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetVersionResponse> IQKEY_ServiceSoap.GetVersionAsync(GetVersionRequest request)
        {
            return base.Channel.GetVersionAsync(request);
        }

        public Task<GetVersionResponse> GetVersionAsync()
        {
            var inValue = new GetVersionRequest();
            inValue.Body = new GetVersionRequestBody();
            return ((IQKEY_ServiceSoap)(this)).GetVersionAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        StartSessionResponse IQKEY_ServiceSoap.StartSession(StartSessionRequest request)
        {
            return base.Channel.StartSession(request);
        }

        public string StartSession()
        {
            var inValue = new StartSessionRequest();
            inValue.Body = new StartSessionRequestBody();
            var retVal = ((IQKEY_ServiceSoap)(this)).StartSession(inValue);
            return retVal.Body.StartSessionResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<StartSessionResponse> IQKEY_ServiceSoap.StartSessionAsync(StartSessionRequest request)
        {
            return base.Channel.StartSessionAsync(request);
        }

        public Task<StartSessionResponse> StartSessionAsync()
        {
            var inValue = new StartSessionRequest();
            inValue.Body = new StartSessionRequestBody();
            return ((IQKEY_ServiceSoap)(this)).StartSessionAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetKeyListResponse IQKEY_ServiceSoap.GetKeyList(GetKeyListRequest request)
        {
            return base.Channel.GetKeyList(request);
        }

        public string GetKeyList(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyListRequest();
            inValue.Body = new GetKeyListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetKeyList(inValue);
            return retVal.Body.GetKeyListResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetKeyListResponse> IQKEY_ServiceSoap.GetKeyListAsync(GetKeyListRequest request)
        {
            return base.Channel.GetKeyListAsync(request);
        }

        public Task<GetKeyListResponse> GetKeyListAsync(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyListRequest();
            inValue.Body = new GetKeyListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetKeyListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SetKeyNameResponse IQKEY_ServiceSoap.SetKeyName(SetKeyNameRequest request)
        {
            return base.Channel.SetKeyName(request);
        }

        public string SetKeyName(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new SetKeyNameRequest();
            inValue.Body = new SetKeyNameRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).SetKeyName(inValue);
            return retVal.Body.SetKeyNameResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<SetKeyNameResponse> IQKEY_ServiceSoap.SetKeyNameAsync(SetKeyNameRequest request)
        {
            return base.Channel.SetKeyNameAsync(request);
        }

        public Task<SetKeyNameResponse> SetKeyNameAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new SetKeyNameRequest();
            inValue.Body = new SetKeyNameRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).SetKeyNameAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOwnerListResponse IQKEY_ServiceSoap.GetOwnerList(GetOwnerListRequest request)
        {
            return base.Channel.GetOwnerList(request);
        }

        public string GetOwnerList(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerListRequest();
            inValue.Body = new GetOwnerListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetOwnerList(inValue);
            return retVal.Body.GetOwnerListResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetOwnerListResponse> IQKEY_ServiceSoap.GetOwnerListAsync(GetOwnerListRequest request)
        {
            return base.Channel.GetOwnerListAsync(request);
        }

        public Task<GetOwnerListResponse> GetOwnerListAsync(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerListRequest();
            inValue.Body = new GetOwnerListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetOwnerListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOwnerListExtResponse IQKEY_ServiceSoap.GetOwnerListExt(GetOwnerListExtRequest request)
        {
            return base.Channel.GetOwnerListExt(request);
        }

        public string GetOwnerListExt(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerListExtRequest();
            inValue.Body = new GetOwnerListExtRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetOwnerListExt(inValue);
            return retVal.Body.GetOwnerListExtResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetOwnerListExtResponse> IQKEY_ServiceSoap.GetOwnerListExtAsync(GetOwnerListExtRequest request)
        {
            return base.Channel.GetOwnerListExtAsync(request);
        }

        public Task<GetOwnerListExtResponse> GetOwnerListExtAsync(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerListExtRequest();
            inValue.Body = new GetOwnerListExtRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetOwnerListExtAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddOwnerResponse IQKEY_ServiceSoap.AddOwner(AddOwnerRequest request)
        {
            return base.Channel.AddOwner(request);
        }

        public string AddOwner(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddOwnerRequest();
            inValue.Body = new AddOwnerRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).AddOwner(inValue);
            return retVal.Body.AddOwnerResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AddOwnerResponse> IQKEY_ServiceSoap.AddOwnerAsync(AddOwnerRequest request)
        {
            return base.Channel.AddOwnerAsync(request);
        }

        public Task<AddOwnerResponse> AddOwnerAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddOwnerRequest();
            inValue.Body = new AddOwnerRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).AddOwnerAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        ResetOwnerLoginCountResponse IQKEY_ServiceSoap.ResetOwnerLoginCount(ResetOwnerLoginCountRequest request)
        {
            return base.Channel.ResetOwnerLoginCount(request);
        }

        public string ResetOwnerLoginCount(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new ResetOwnerLoginCountRequest();
            inValue.Body = new ResetOwnerLoginCountRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).ResetOwnerLoginCount(inValue);
            return retVal.Body.ResetOwnerLoginCountResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<ResetOwnerLoginCountResponse> IQKEY_ServiceSoap.ResetOwnerLoginCountAsync(ResetOwnerLoginCountRequest request)
        {
            return base.Channel.ResetOwnerLoginCountAsync(request);
        }

        public Task<ResetOwnerLoginCountResponse> ResetOwnerLoginCountAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new ResetOwnerLoginCountRequest();
            inValue.Body = new ResetOwnerLoginCountRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).ResetOwnerLoginCountAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        DelOwnerResponse IQKEY_ServiceSoap.DelOwner(DelOwnerRequest request)
        {
            return base.Channel.DelOwner(request);
        }

        public string DelOwner(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelOwnerRequest();
            inValue.Body = new DelOwnerRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).DelOwner(inValue);
            return retVal.Body.DelOwnerResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DelOwnerResponse> IQKEY_ServiceSoap.DelOwnerAsync(DelOwnerRequest request)
        {
            return base.Channel.DelOwnerAsync(request);
        }

        public Task<DelOwnerResponse> DelOwnerAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelOwnerRequest();
            inValue.Body = new DelOwnerRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).DelOwnerAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOwnerInfoResponse IQKEY_ServiceSoap.GetOwnerInfo(GetOwnerInfoRequest request)
        {
            return base.Channel.GetOwnerInfo(request);
        }

        public string GetOwnerInfo(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerInfoRequest();
            inValue.Body = new GetOwnerInfoRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetOwnerInfo(inValue);
            return retVal.Body.GetOwnerInfoResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetOwnerInfoResponse> IQKEY_ServiceSoap.GetOwnerInfoAsync(GetOwnerInfoRequest request)
        {
            return base.Channel.GetOwnerInfoAsync(request);
        }

        public Task<GetOwnerInfoResponse> GetOwnerInfoAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerInfoRequest();
            inValue.Body = new GetOwnerInfoRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetOwnerInfoAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOwnerPickedUpKeysResponse IQKEY_ServiceSoap.GetOwnerPickedUpKeys(GetOwnerPickedUpKeysRequest request)
        {
            return base.Channel.GetOwnerPickedUpKeys(request);
        }

        public string GetOwnerPickedUpKeys(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerPickedUpKeysRequest();
            inValue.Body = new GetOwnerPickedUpKeysRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetOwnerPickedUpKeys(inValue);
            return retVal.Body.GetOwnerPickedUpKeysResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetOwnerPickedUpKeysResponse> IQKEY_ServiceSoap.GetOwnerPickedUpKeysAsync(GetOwnerPickedUpKeysRequest request)
        {
            return base.Channel.GetOwnerPickedUpKeysAsync(request);
        }

        public Task<GetOwnerPickedUpKeysResponse> GetOwnerPickedUpKeysAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetOwnerPickedUpKeysRequest();
            inValue.Body = new GetOwnerPickedUpKeysRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetOwnerPickedUpKeysAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetLogListResponse IQKEY_ServiceSoap.GetLogList(GetLogListRequest request)
        {
            return base.Channel.GetLogList(request);
        }

        public string GetLogList(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetLogListRequest();
            inValue.Body = new GetLogListRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetLogList(inValue);
            return retVal.Body.GetLogListResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetLogListResponse> IQKEY_ServiceSoap.GetLogListAsync(GetLogListRequest request)
        {
            return base.Channel.GetLogListAsync(request);
        }

        public Task<GetLogListResponse> GetLogListAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetLogListRequest();
            inValue.Body = new GetLogListRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetLogListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetKeyPlaceStatusListResponse IQKEY_ServiceSoap.GetKeyPlaceStatusList(GetKeyPlaceStatusListRequest request)
        {
            return base.Channel.GetKeyPlaceStatusList(request);
        }

        public string GetKeyPlaceStatusList(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyPlaceStatusListRequest();
            inValue.Body = new GetKeyPlaceStatusListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetKeyPlaceStatusList(inValue);
            return retVal.Body.GetKeyPlaceStatusListResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetKeyPlaceStatusListResponse> IQKEY_ServiceSoap.GetKeyPlaceStatusListAsync(GetKeyPlaceStatusListRequest request)
        {
            return base.Channel.GetKeyPlaceStatusListAsync(request);
        }

        public Task<GetKeyPlaceStatusListResponse> GetKeyPlaceStatusListAsync(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyPlaceStatusListRequest();
            inValue.Body = new GetKeyPlaceStatusListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetKeyPlaceStatusListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetKeyPlaceStatusResponse IQKEY_ServiceSoap.GetKeyPlaceStatus(GetKeyPlaceStatusRequest request)
        {
            return base.Channel.GetKeyPlaceStatus(request);
        }

        public string GetKeyPlaceStatus(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyPlaceStatusRequest();
            inValue.Body = new GetKeyPlaceStatusRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetKeyPlaceStatus(inValue);
            return retVal.Body.GetKeyPlaceStatusResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetKeyPlaceStatusResponse> IQKEY_ServiceSoap.GetKeyPlaceStatusAsync(GetKeyPlaceStatusRequest request)
        {
            return base.Channel.GetKeyPlaceStatusAsync(request);
        }

        public Task<GetKeyPlaceStatusResponse> GetKeyPlaceStatusAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyPlaceStatusRequest();
            inValue.Body = new GetKeyPlaceStatusRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetKeyPlaceStatusAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetKeyStatusListResponse IQKEY_ServiceSoap.GetKeyStatusList(GetKeyStatusListRequest request)
        {
            return base.Channel.GetKeyStatusList(request);
        }

        public string GetKeyStatusList(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyStatusListRequest();
            inValue.Body = new GetKeyStatusListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetKeyStatusList(inValue);
            return retVal.Body.GetKeyStatusListResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetKeyStatusListResponse> IQKEY_ServiceSoap.GetKeyStatusListAsync(GetKeyStatusListRequest request)
        {
            return base.Channel.GetKeyStatusListAsync(request);
        }

        public Task<GetKeyStatusListResponse> GetKeyStatusListAsync(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyStatusListRequest();
            inValue.Body = new GetKeyStatusListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetKeyStatusListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetKeyStatusResponse IQKEY_ServiceSoap.GetKeyStatus(GetKeyStatusRequest request)
        {
            return base.Channel.GetKeyStatus(request);
        }

        public string GetKeyStatus(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyStatusRequest();
            inValue.Body = new GetKeyStatusRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetKeyStatus(inValue);
            return retVal.Body.GetKeyStatusResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetKeyStatusResponse> IQKEY_ServiceSoap.GetKeyStatusAsync(GetKeyStatusRequest request)
        {
            return base.Channel.GetKeyStatusAsync(request);
        }

        public Task<GetKeyStatusResponse> GetKeyStatusAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyStatusRequest();
            inValue.Body = new GetKeyStatusRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetKeyStatusAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetKeyHistroryResponse IQKEY_ServiceSoap.GetKeyHistrory(GetKeyHistroryRequest request)
        {
            return base.Channel.GetKeyHistrory(request);
        }

        public string GetKeyHistrory(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyHistroryRequest();
            inValue.Body = new GetKeyHistroryRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetKeyHistrory(inValue);
            return retVal.Body.GetKeyHistroryResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetKeyHistroryResponse> IQKEY_ServiceSoap.GetKeyHistroryAsync(GetKeyHistroryRequest request)
        {
            return base.Channel.GetKeyHistroryAsync(request);
        }

        public Task<GetKeyHistroryResponse> GetKeyHistroryAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetKeyHistroryRequest();
            inValue.Body = new GetKeyHistroryRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetKeyHistroryAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetBookingListResponse IQKEY_ServiceSoap.GetBookingList(GetBookingListRequest request)
        {
            return base.Channel.GetBookingList(request);
        }

        public string GetBookingList(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetBookingListRequest();
            inValue.Body = new GetBookingListRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetBookingList(inValue);
            return retVal.Body.GetBookingListResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetBookingListResponse> IQKEY_ServiceSoap.GetBookingListAsync(GetBookingListRequest request)
        {
            return base.Channel.GetBookingListAsync(request);
        }

        public Task<GetBookingListResponse> GetBookingListAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetBookingListRequest();
            inValue.Body = new GetBookingListRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetBookingListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        DelBookingResponse IQKEY_ServiceSoap.DelBooking(DelBookingRequest request)
        {
            return base.Channel.DelBooking(request);
        }

        public string DelBooking(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelBookingRequest();
            inValue.Body = new DelBookingRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).DelBooking(inValue);
            return retVal.Body.DelBookingResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DelBookingResponse> IQKEY_ServiceSoap.DelBookingAsync(DelBookingRequest request)
        {
            return base.Channel.DelBookingAsync(request);
        }

        public Task<DelBookingResponse> DelBookingAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelBookingRequest();
            inValue.Body = new DelBookingRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).DelBookingAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddBookingResponse IQKEY_ServiceSoap.AddBooking(AddBookingRequest request)
        {
            return base.Channel.AddBooking(request);
        }

        public string AddBooking(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddBookingRequest();
            inValue.Body = new AddBookingRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).AddBooking(inValue);
            return retVal.Body.AddBookingResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AddBookingResponse> IQKEY_ServiceSoap.AddBookingAsync(AddBookingRequest request)
        {
            return base.Channel.AddBookingAsync(request);
        }

        public Task<AddBookingResponse> AddBookingAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddBookingRequest();
            inValue.Body = new AddBookingRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).AddBookingAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetGroupListResponse IQKEY_ServiceSoap.GetGroupList(GetGroupListRequest request)
        {
            return base.Channel.GetGroupList(request);
        }

        public string GetGroupList(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetGroupListRequest();
            inValue.Body = new GetGroupListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetGroupList(inValue);
            return retVal.Body.GetGroupListResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetGroupListResponse> IQKEY_ServiceSoap.GetGroupListAsync(GetGroupListRequest request)
        {
            return base.Channel.GetGroupListAsync(request);
        }

        public Task<GetGroupListResponse> GetGroupListAsync(string ParamXML, uint ParamCRC)
        {
            var inValue = new GetGroupListRequest();
            inValue.Body = new GetGroupListRequestBody();
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetGroupListAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddGroupResponse IQKEY_ServiceSoap.AddGroup(AddGroupRequest request)
        {
            return base.Channel.AddGroup(request);
        }

        public string AddGroup(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddGroupRequest();
            inValue.Body = new AddGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).AddGroup(inValue);
            return retVal.Body.AddGroupResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AddGroupResponse> IQKEY_ServiceSoap.AddGroupAsync(AddGroupRequest request)
        {
            return base.Channel.AddGroupAsync(request);
        }

        public Task<AddGroupResponse> AddGroupAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddGroupRequest();
            inValue.Body = new AddGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).AddGroupAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetGroupInfoResponse IQKEY_ServiceSoap.GetGroupInfo(GetGroupInfoRequest request)
        {
            return base.Channel.GetGroupInfo(request);
        }

        public string GetGroupInfo(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetGroupInfoRequest();
            inValue.Body = new GetGroupInfoRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).GetGroupInfo(inValue);
            return retVal.Body.GetGroupInfoResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetGroupInfoResponse> IQKEY_ServiceSoap.GetGroupInfoAsync(GetGroupInfoRequest request)
        {
            return base.Channel.GetGroupInfoAsync(request);
        }

        public Task<GetGroupInfoResponse> GetGroupInfoAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new GetGroupInfoRequest();
            inValue.Body = new GetGroupInfoRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).GetGroupInfoAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        DelGroupResponse IQKEY_ServiceSoap.DelGroup(DelGroupRequest request)
        {
            return base.Channel.DelGroup(request);
        }

        public string DelGroup(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelGroupRequest();
            inValue.Body = new DelGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).DelGroup(inValue);
            return retVal.Body.DelGroupResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DelGroupResponse> IQKEY_ServiceSoap.DelGroupAsync(DelGroupRequest request)
        {
            return base.Channel.DelGroupAsync(request);
        }

        public Task<DelGroupResponse> DelGroupAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelGroupRequest();
            inValue.Body = new DelGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).DelGroupAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddMemberToGroupResponse IQKEY_ServiceSoap.AddMemberToGroup(AddMemberToGroupRequest request)
        {
            return base.Channel.AddMemberToGroup(request);
        }

        public string AddMemberToGroup(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddMemberToGroupRequest();
            inValue.Body = new AddMemberToGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).AddMemberToGroup(inValue);
            return retVal.Body.AddMemberToGroupResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AddMemberToGroupResponse> IQKEY_ServiceSoap.AddMemberToGroupAsync(AddMemberToGroupRequest request)
        {
            return base.Channel.AddMemberToGroupAsync(request);
        }

        public Task<AddMemberToGroupResponse> AddMemberToGroupAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddMemberToGroupRequest();
            inValue.Body = new AddMemberToGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).AddMemberToGroupAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        DelMemberFromGroupResponse IQKEY_ServiceSoap.DelMemberFromGroup(DelMemberFromGroupRequest request)
        {
            return base.Channel.DelMemberFromGroup(request);
        }

        public string DelMemberFromGroup(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelMemberFromGroupRequest();
            inValue.Body = new DelMemberFromGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).DelMemberFromGroup(inValue);
            return retVal.Body.DelMemberFromGroupResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DelMemberFromGroupResponse> IQKEY_ServiceSoap.DelMemberFromGroupAsync(DelMemberFromGroupRequest request)
        {
            return base.Channel.DelMemberFromGroupAsync(request);
        }

        public Task<DelMemberFromGroupResponse> DelMemberFromGroupAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelMemberFromGroupRequest();
            inValue.Body = new DelMemberFromGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).DelMemberFromGroupAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddKeyToGroupResponse IQKEY_ServiceSoap.AddKeyToGroup(AddKeyToGroupRequest request)
        {
            return base.Channel.AddKeyToGroup(request);
        }

        public string AddKeyToGroup(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddKeyToGroupRequest();
            inValue.Body = new AddKeyToGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).AddKeyToGroup(inValue);
            return retVal.Body.AddKeyToGroupResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AddKeyToGroupResponse> IQKEY_ServiceSoap.AddKeyToGroupAsync(AddKeyToGroupRequest request)
        {
            return base.Channel.AddKeyToGroupAsync(request);
        }

        public Task<AddKeyToGroupResponse> AddKeyToGroupAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new AddKeyToGroupRequest();
            inValue.Body = new AddKeyToGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).AddKeyToGroupAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        DelKeyFromGroupResponse IQKEY_ServiceSoap.DelKeyFromGroup(DelKeyFromGroupRequest request)
        {
            return base.Channel.DelKeyFromGroup(request);
        }

        public string DelKeyFromGroup(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelKeyFromGroupRequest();
            inValue.Body = new DelKeyFromGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            var retVal = ((IQKEY_ServiceSoap)(this)).DelKeyFromGroup(inValue);
            return retVal.Body.DelKeyFromGroupResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DelKeyFromGroupResponse> IQKEY_ServiceSoap.DelKeyFromGroupAsync(DelKeyFromGroupRequest request)
        {
            return base.Channel.DelKeyFromGroupAsync(request);
        }

        public Task<DelKeyFromGroupResponse> DelKeyFromGroupAsync(string DataXML, string ParamXML, uint ParamCRC)
        {
            var inValue = new DelKeyFromGroupRequest();
            inValue.Body = new DelKeyFromGroupRequestBody();
            inValue.Body.DataXML = DataXML;
            inValue.Body.ParamXML = ParamXML;
            inValue.Body.ParamCRC = ParamCRC;
            return ((IQKEY_ServiceSoap)(this)).DelKeyFromGroupAsync(inValue);
        }
    }
}
