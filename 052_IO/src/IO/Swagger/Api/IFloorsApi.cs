using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;
    
namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IFloorsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// __
        /// </summary>
        /// <returns>FloorExDtoListApiResponse</returns>
        FloorExDtoListApiResponse ApiV1DevicesFloorsDetailsGet ();

        /// <summary>
        /// __
        /// </summary>
        /// <returns>ApiResponse of FloorExDtoListApiResponse</returns>
        ApiResponse<FloorExDtoListApiResponse > ApiV1DevicesFloorsDetailsGetWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">reader UID</param>
        /// <returns>FloorExDtoApiResponse</returns>
        FloorExDtoApiResponse ApiV1DevicesFloorsDetailsIdGet (int? id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">reader UID</param>
        /// <returns>ApiResponse of FloorExDtoApiResponse</returns>
        ApiResponse<FloorExDtoApiResponse > ApiV1DevicesFloorsDetailsIdGetWithHttpInfo (int? id);
        /// <summary>
        /// __
        /// </summary>
        /// <returns>FloorDtoIListApiResponse</returns>
        FloorDtoIListApiResponse ApiV1DevicesFloorsGet ();

        /// <summary>
        /// __
        /// </summary>
        /// <returns>ApiResponse of FloorDtoIListApiResponse</returns>
        ApiResponse<FloorDtoIListApiResponse > ApiV1DevicesFloorsGetWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>FloorDtoApiResponse</returns>
        FloorDtoApiResponse ApiV1DevicesFloorsIdGet (int? id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>ApiResponse of FloorDtoApiResponse</returns>
        ApiResponse<FloorDtoApiResponse > ApiV1DevicesFloorsIdGetWithHttpInfo (int? id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesFloorsIdSecurityOffPost (int? id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse > ApiV1DevicesFloorsIdSecurityOffPostWithHttpInfo (int? id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesFloorsIdSecurityOnPost (int? id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse > ApiV1DevicesFloorsIdSecurityOnPostWithHttpInfo (int? id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// __
        /// </summary>
        /// <returns>Task of FloorExDtoListApiResponse</returns>
        System.Threading.Tasks.Task<FloorExDtoListApiResponse> ApiV1DevicesFloorsDetailsGetAsync ();

        /// <summary>
        /// __
        /// </summary>
        /// <returns>Task of ApiResponse (FloorExDtoListApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<FloorExDtoListApiResponse>> ApiV1DevicesFloorsDetailsGetAsyncWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">reader UID</param>
        /// <returns>Task of FloorExDtoApiResponse</returns>
        System.Threading.Tasks.Task<FloorExDtoApiResponse> ApiV1DevicesFloorsDetailsIdGetAsync (int? id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">reader UID</param>
        /// <returns>Task of ApiResponse (FloorExDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<FloorExDtoApiResponse>> ApiV1DevicesFloorsDetailsIdGetAsyncWithHttpInfo (int? id);
        /// <summary>
        /// __
        /// </summary>
        /// <returns>Task of FloorDtoIListApiResponse</returns>
        System.Threading.Tasks.Task<FloorDtoIListApiResponse> ApiV1DevicesFloorsGetAsync ();

        /// <summary>
        /// __
        /// </summary>
        /// <returns>Task of ApiResponse (FloorDtoIListApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<FloorDtoIListApiResponse>> ApiV1DevicesFloorsGetAsyncWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>Task of FloorDtoApiResponse</returns>
        System.Threading.Tasks.Task<FloorDtoApiResponse> ApiV1DevicesFloorsIdGetAsync (int? id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>Task of ApiResponse (FloorDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<FloorDtoApiResponse>> ApiV1DevicesFloorsIdGetAsyncWithHttpInfo (int? id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesFloorsIdSecurityOffPostAsync (int? id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesFloorsIdSecurityOffPostAsyncWithHttpInfo (int? id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesFloorsIdSecurityOnPostAsync (int? id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Floor id</param>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesFloorsIdSecurityOnPostAsyncWithHttpInfo (int? id);
        #endregion Asynchronous Operations
    }
}
