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
    public interface IFloorAccessApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <param name="floorZoneList"> (optional)</param>
        /// <returns>List<FloorAccessDTO></returns>
        List<FloorAccessDTO> ApiV1FloorAccessGet (int? limit = null, int? offset = null, bool? floorZoneList = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <param name="floorZoneList"> (optional)</param>
        /// <returns>ApiResponse of List<FloorAccessDTO></returns>
        ApiResponse<List<FloorAccessDTO>> ApiV1FloorAccessGetWithHttpInfo (int? limit = null, int? offset = null, bool? floorZoneList = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>ApiCommonResponse</returns>
        ApiCommonResponse ApiV1FloorAccessIdDelete (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>ApiResponse of ApiCommonResponse</returns>
        ApiResponse< ApiCommonResponse > ApiV1FloorAccessIdDeleteWithHttpInfo (string id);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns></returns>
        void ApiV1FloorAccessIdPut (string id, UpdateFloorAccessDTO body = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1FloorAccessIdPutWithHttpInfo (string id, UpdateFloorAccessDTO body = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>AddFloorAccessResponseApiResponse</returns>
        AddFloorAccessResponseApiResponse ApiV1FloorAccessPost (NewFloorAccessDTO body = null);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>ApiResponse of AddFloorAccessResponseApiResponse</returns>
        ApiResponse<AddFloorAccessResponseApiResponse > ApiV1FloorAccessPostWithHttpInfo (NewFloorAccessDTO body = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="floorZoneList">Fetch with floor zone list details (optional)</param>
        /// <returns>FloorAccessDTOApiResponse</returns>
        FloorAccessDTOApiResponse GetFloorAccessById (string id, bool? floorZoneList = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="floorZoneList">Fetch with floor zone list details (optional)</param>
        /// <returns>ApiResponse of FloorAccessDTOApiResponse</returns>
        ApiResponse<FloorAccessDTOApiResponse > GetFloorAccessByIdWithHttpInfo (string id, bool? floorZoneList = null);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <param name="floorZoneList"> (optional)</param>
        /// <returns>Task of List<FloorAccessDTO></returns>
        System.Threading.Tasks.Task<List<FloorAccessDTO>> ApiV1FloorAccessGetAsync (int? limit = null, int? offset = null, bool? floorZoneList = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <param name="floorZoneList"> (optional)</param>
        /// <returns>Task of ApiResponse (List<FloorAccessDTO>)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<FloorAccessDTO>>> ApiV1FloorAccessGetAsyncWithHttpInfo (int? limit = null, int? offset = null, bool? floorZoneList = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>Task of ApiCommonResponse</returns>
        System.Threading.Tasks.Task<ApiCommonResponse> ApiV1FloorAccessIdDeleteAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Access UUID</param>
        /// <returns>Task of ApiResponse (ApiCommonResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiCommonResponse>> ApiV1FloorAccessIdDeleteAsyncWithHttpInfo (string id);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiV1FloorAccessIdPutAsync (string id, UpdateFloorAccessDTO body = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1FloorAccessIdPutAsyncWithHttpInfo (string id, UpdateFloorAccessDTO body = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of AddFloorAccessResponseApiResponse</returns>
        System.Threading.Tasks.Task<AddFloorAccessResponseApiResponse> ApiV1FloorAccessPostAsync (NewFloorAccessDTO body = null);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse (AddFloorAccessResponseApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddFloorAccessResponseApiResponse>> ApiV1FloorAccessPostAsyncWithHttpInfo (NewFloorAccessDTO body = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="floorZoneList">Fetch with floor zone list details (optional)</param>
        /// <returns>Task of FloorAccessDTOApiResponse</returns>
        System.Threading.Tasks.Task<FloorAccessDTOApiResponse> GetFloorAccessByIdAsync (string id, bool? floorZoneList = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Access UUID</param>
        /// <param name="floorZoneList">Fetch with floor zone list details (optional)</param>
        /// <returns>Task of ApiResponse (FloorAccessDTOApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<FloorAccessDTOApiResponse>> GetFloorAccessByIdAsyncWithHttpInfo (string id, bool? floorZoneList = null);
        #endregion Asynchronous Operations
    }
}
