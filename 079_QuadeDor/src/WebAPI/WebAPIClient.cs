// Client of the door-controller web service (no part holds it): written from its callers,
// SyncManager, ExportManager and ConnectionManager. Each call is an HTTP POST of the request as
// JSON to BaseAddress + the call's name (e.g. http://host:port/ScheduleSet); the answer is JSON.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuadeDor.WebAPI
{
    internal class WebAPIClient
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>The service's address, set by the root from its parameters.</summary>
        internal Uri BaseAddress { get; set; }

        internal Task<ScheduleGetListResponse> ScheduleGetList(ScheduleGetListRequest request, CancellationToken token)
            => post<ScheduleGetListResponse>("ScheduleGetList", request, token);

        internal Task<SetResponse> ScheduleSet(ScheduleSetRequest request, CancellationToken token)
            => post<SetResponse>("ScheduleSet", request, token);

        internal Task ScheduleDelete(ScheduleDeleteRequest request, CancellationToken token)
            => post<object>("ScheduleDelete", request, token);

        internal Task<AccessGroupGetListResponse> AccessGroupGetList(AccessGroupGetListRequest request, CancellationToken token)
            => post<AccessGroupGetListResponse>("AccessGroupGetList", request, token);

        internal Task<SetResponse> AccessGroupSet(AccessGroupSetRequest request, CancellationToken token)
            => post<SetResponse>("AccessGroupSet", request, token);

        internal Task AccessGroupDelete(AccessGroupDeleteRequest request, CancellationToken token)
            => post<object>("AccessGroupDelete", request, token);

        internal Task<SetResponse> DepartmentSet(DepartmentSetRequest request, CancellationToken token)
            => post<SetResponse>("DepartmentSet", request, token);

        internal Task DepartmentDelete(DepartmentDeleteRequest request, CancellationToken token)
            => post<object>("DepartmentDelete", request, token);

        internal Task<SetResponse> EmployeeSet(EmployeeSetRequest request, CancellationToken token)
            => post<SetResponse>("EmployeeSet", request, token);

        internal Task EmployeeDelete(int employeeToken, CancellationToken token)
            => post<object>("EmployeeDelete", new DeleteRequest { Tokens = { employeeToken } }, token);

        internal Task<CardGetListResponse> CardGetList(CardGetListRequest request, CancellationToken token)
            => post<CardGetListResponse>("CardGetList", request, token);

        internal Task<SetResponse> CardSet(CardSetRequest request, CancellationToken token)
            => post<SetResponse>("CardSet", request, token);

        internal Task CardDelete(CardDeleteRequest request, CancellationToken token)
            => post<object>("CardDelete", request, token);

        internal Task<DeviceGetListResponse> DeviceGetList(DeviceGetListRequest request, CancellationToken token)
            => post<DeviceGetListResponse>("DeviceGetList", request, token);

        internal Task<DoorGetListResponse> DoorGetList(DoorGetListRequest request, CancellationToken token)
            => post<DoorGetListResponse>("DoorGetList", request, token);

        /// <summary>Throws when the service can't be reached or answers with an HTTP error.</summary>
        async Task<T> post<T>(string call, object request, CancellationToken token)
        {
            var address = BaseAddress;
            if (address == null)
                throw new InvalidOperationException("The service address is not set");
            var body = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using (var response = await s_http.PostAsync(new Uri(address, call), body, token).ConfigureAwait(false))
            {
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException(string.Format("{0}: {1} {2}", call, (int)response.StatusCode, text));
                return JsonConvert.DeserializeObject<T>(text);
            }
        }
    }
}
