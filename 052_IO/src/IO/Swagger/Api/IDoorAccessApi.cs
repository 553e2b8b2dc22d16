using System;
using System.Collections.Generic;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;
    
namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDoorAccessApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="doorList"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>List<DoorAccessDTO></returns>
        List<DoorAccessDTO> ApiV1DoorAccessGet (bool? doorList = null, int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="doorList"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>ApiResponse of List<DoorAccessDTO></returns>
        ApiResponse<List<DoorAccessDTO>> ApiV1DoorAccessGetWithHttpInfo (bool? doorList = null, int? limit = null, int? offset = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>ApiCommonResponse</returns>
        ApiCommonResponse ApiV1DoorAccessIdDelete (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>ApiResponse of ApiCommonResponse</returns>
        ApiResponse< ApiCommonResponse > ApiV1DoorAccessIdDeleteWithHttpInfo (string id);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns></returns>
        void ApiV1DoorAccessIdPut (string id, UpdateDoorAccessDTO body = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1DoorAccessIdPutWithHttpInfo (string id, UpdateDoorAccessDTO body = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="body">DoorAccess (optional)</param>
        /// <returns>AddDoorAccessResponseApiResponse</returns>
        AddDoorAccessResponseApiResponse ApiV1DoorAccessPost (NewDoorAccessDTO body = null);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="body">DoorAccess (optional)</param>
        /// <returns>ApiResponse of AddDoorAccessResponseApiResponse</returns>
        ApiResponse<AddDoorAccessResponseApiResponse > ApiV1DoorAccessPostWithHttpInfo (NewDoorAccessDTO body = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="doorList">Fetch with door list details (optional)</param>
        /// <returns>DoorAccessDTOApiResponse</returns>
        DoorAccessDTOApiResponse GetById (string id, bool? doorList = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="doorList">Fetch with door list details (optional)</param>
        /// <returns>ApiResponse of DoorAccessDTOApiResponse</returns>
        ApiResponse<DoorAccessDTOApiResponse > GetByIdWithHttpInfo (string id, bool? doorList = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <returns>DoorAccessCapabilities</returns>
        DoorAccessCapabilities GetDoorAccessCapabilities ();

        /// <summary>
        /// ___
        /// </summary>
        /// <returns>ApiResponse of DoorAccessCapabilities</returns>
        ApiResponse<DoorAccessCapabilities > GetDoorAccessCapabilitiesWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>List<DoorAccessDetailsExDTO></returns>
        List<DoorAccessDetailsExDTO> GetDoorAccessDetails (int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>ApiResponse of List<DoorAccessDetailsExDTO></returns>
        ApiResponse<List<DoorAccessDetailsExDTO>> GetDoorAccessDetailsWithHttpInfo (int? limit = null, int? offset = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <returns>DoorAccessDetailsExDTOApiResponse</returns>
        DoorAccessDetailsExDTOApiResponse GetDoorAccessDetailsById (string id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <returns>ApiResponse of DoorAccessDetailsExDTOApiResponse</returns>
        ApiResponse<DoorAccessDetailsExDTOApiResponse > GetDoorAccessDetailsByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="doorList"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of List<DoorAccessDTO></returns>
        System.Threading.Tasks.Task<List<DoorAccessDTO>> ApiV1DoorAccessGetAsync (bool? doorList = null, int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="doorList"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of ApiResponse (List<DoorAccessDTO>)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<DoorAccessDTO>>> ApiV1DoorAccessGetAsyncWithHttpInfo (bool? doorList = null, int? limit = null, int? offset = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>Task of ApiCommonResponse</returns>
        System.Threading.Tasks.Task<ApiCommonResponse> ApiV1DoorAccessIdDeleteAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>Task of ApiResponse (ApiCommonResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiCommonResponse>> ApiV1DoorAccessIdDeleteAsyncWithHttpInfo (string id);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiV1DoorAccessIdPutAsync (string id, UpdateDoorAccessDTO body = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1DoorAccessIdPutAsyncWithHttpInfo (string id, UpdateDoorAccessDTO body = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="body">DoorAccess (optional)</param>
        /// <returns>Task of AddDoorAccessResponseApiResponse</returns>
        System.Threading.Tasks.Task<AddDoorAccessResponseApiResponse> ApiV1DoorAccessPostAsync (NewDoorAccessDTO body = null);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="body">DoorAccess (optional)</param>
        /// <returns>Task of ApiResponse (AddDoorAccessResponseApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddDoorAccessResponseApiResponse>> ApiV1DoorAccessPostAsyncWithHttpInfo (NewDoorAccessDTO body = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="doorList">Fetch with door list details (optional)</param>
        /// <returns>Task of DoorAccessDTOApiResponse</returns>
        System.Threading.Tasks.Task<DoorAccessDTOApiResponse> GetByIdAsync (string id, bool? doorList = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="doorList">Fetch with door list details (optional)</param>
        /// <returns>Task of ApiResponse (DoorAccessDTOApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<DoorAccessDTOApiResponse>> GetByIdAsyncWithHttpInfo (string id, bool? doorList = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <returns>Task of DoorAccessCapabilities</returns>
        System.Threading.Tasks.Task<DoorAccessCapabilities> GetDoorAccessCapabilitiesAsync ();

        /// <summary>
        /// ___
        /// </summary>
        /// <returns>Task of ApiResponse (DoorAccessCapabilities)</returns>
        System.Threading.Tasks.Task<ApiResponse<DoorAccessCapabilities>> GetDoorAccessCapabilitiesAsyncWithHttpInfo ();
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of List<DoorAccessDetailsExDTO></returns>
        System.Threading.Tasks.Task<List<DoorAccessDetailsExDTO>> GetDoorAccessDetailsAsync (int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of ApiResponse (List<DoorAccessDetailsExDTO>)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<DoorAccessDetailsExDTO>>> GetDoorAccessDetailsAsyncWithHttpInfo (int? limit = null, int? offset = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <returns>Task of DoorAccessDetailsExDTOApiResponse</returns>
        System.Threading.Tasks.Task<DoorAccessDetailsExDTOApiResponse> GetDoorAccessDetailsByIdAsync (string id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <returns>Task of ApiResponse (DoorAccessDetailsExDTOApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<DoorAccessDetailsExDTOApiResponse>> GetDoorAccessDetailsByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
}
