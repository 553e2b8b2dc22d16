using System.Collections.Generic;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;
    
namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDoorsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// __
        /// </summary>
        /// <returns>List<Door></returns>
        List<Door> ApiV1DevicesDoorsGet ();

        /// <summary>
        /// __
        /// </summary>
        /// <returns>ApiResponse of List<Door></returns>
        ApiResponse<List<Door> > ApiV1DevicesDoorsGetWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>DoorApiResponse</returns>
        DoorApiResponse ApiV1DevicesDoorsIdGet (string id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>ApiResponse of DoorApiResponse</returns>
        ApiResponse<DoorApiResponse > ApiV1DevicesDoorsIdGetWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesDoorsIdInhibitOffPost (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse > ApiV1DevicesDoorsIdInhibitOffPostWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesDoorsIdInhibitOnPost (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse > ApiV1DevicesDoorsIdInhibitOnPostWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesDoorsIdPulseOpenPost (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse > ApiV1DevicesDoorsIdPulseOpenPostWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesDoorsIdSecurityOffPost (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse > ApiV1DevicesDoorsIdSecurityOffPostWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesDoorsIdSecurityOnPost (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse > ApiV1DevicesDoorsIdSecurityOnPostWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// __
        /// </summary>
        /// <returns>Task of List<Door></returns>
        System.Threading.Tasks.Task<List<Door>> ApiV1DevicesDoorsGetAsync ();

        /// <summary>
        /// __
        /// </summary>
        /// <returns>Task of ApiResponse (List<Door>)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<Door>>> ApiV1DevicesDoorsGetAsyncWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of DoorApiResponse</returns>
        System.Threading.Tasks.Task<DoorApiResponse> ApiV1DevicesDoorsIdGetAsync (string id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of ApiResponse (DoorApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<DoorApiResponse>> ApiV1DevicesDoorsIdGetAsyncWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesDoorsIdInhibitOffPostAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesDoorsIdInhibitOffPostAsyncWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesDoorsIdInhibitOnPostAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesDoorsIdInhibitOnPostAsyncWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesDoorsIdPulseOpenPostAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesDoorsIdPulseOpenPostAsyncWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesDoorsIdSecurityOffPostAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesDoorsIdSecurityOffPostAsyncWithHttpInfo (string id);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesDoorsIdSecurityOnPostAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Door UUID</param>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesDoorsIdSecurityOnPostAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
}
