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
    public interface IFloorZoneApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="zoneDetails"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>List<FloorZoneDto></returns>
        List<FloorZoneDto> ApiV1FloorZoneGet (bool? zoneDetails = null, int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="zoneDetails"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>ApiResponse of List<FloorZoneDto></returns>
        ApiResponse<List<FloorZoneDto>> ApiV1FloorZoneGetWithHttpInfo (bool? zoneDetails = null, int? limit = null, int? offset = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Zone UUID</param>
        /// <returns>ApiCommonResponse</returns>
        ApiCommonResponse ApiV1FloorZoneIdDelete (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Zone UUID</param>
        /// <returns>ApiResponse of ApiCommonResponse</returns>
        ApiResponse< ApiCommonResponse > ApiV1FloorZoneIdDeleteWithHttpInfo (string id);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns></returns>
        void ApiV1FloorZoneIdPut (string id, UpdateFloorZoneDTO body = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1FloorZoneIdPutWithHttpInfo (string id, UpdateFloorZoneDTO body = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>AddFloorZoneResponseApiResponse</returns>
        AddFloorZoneResponseApiResponse ApiV1FloorZonePost (NewFloorZoneDTO body = null);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>ApiResponse of AddFloorZoneResponseApiResponse</returns>
        ApiResponse<AddFloorZoneResponseApiResponse > ApiV1FloorZonePostWithHttpInfo (NewFloorZoneDTO body = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="zoneDetails">Fetch Zone details (optional)</param>
        /// <returns>FloorZoneDtoApiResponse</returns>
        FloorZoneDtoApiResponse GetFloorZoneById (string id, bool? zoneDetails = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="zoneDetails">Fetch Zone details (optional)</param>
        /// <returns>ApiResponse of FloorZoneDtoApiResponse</returns>
        ApiResponse<FloorZoneDtoApiResponse > GetFloorZoneByIdWithHttpInfo (string id, bool? zoneDetails = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>List<FloorZoneDetailsDto></returns>
        List<FloorZoneDetailsDto> GetFloorZoneDetails (int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>ApiResponse of List<FloorZoneDetailsDto></returns>
        ApiResponse<List<FloorZoneDetailsDto>> GetFloorZoneDetailsWithHttpInfo (int? limit = null, int? offset = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <returns>FloorZoneDetailsDtoApiResponse</returns>
        FloorZoneDetailsDtoApiResponse GetFloorZoneDetailsById (string id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <returns>ApiResponse of FloorZoneDetailsDtoApiResponse</returns>
        ApiResponse<FloorZoneDetailsDtoApiResponse > GetFloorZoneDetailsByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="zoneDetails"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of List<FloorZoneDto></returns>
        System.Threading.Tasks.Task<List<FloorZoneDto>> ApiV1FloorZoneGetAsync (bool? zoneDetails = null, int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="zoneDetails"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of ApiResponse (List<FloorZoneDto>)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<FloorZoneDto>>> ApiV1FloorZoneGetAsyncWithHttpInfo (bool? zoneDetails = null, int? limit = null, int? offset = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Zone UUID</param>
        /// <returns>Task of ApiCommonResponse</returns>
        System.Threading.Tasks.Task<ApiCommonResponse> ApiV1FloorZoneIdDeleteAsync (string id);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="id">Zone UUID</param>
        /// <returns>Task of ApiResponse (ApiCommonResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiCommonResponse>> ApiV1FloorZoneIdDeleteAsyncWithHttpInfo (string id);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiV1FloorZoneIdPutAsync (string id, UpdateFloorZoneDTO body = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1FloorZoneIdPutAsyncWithHttpInfo (string id, UpdateFloorZoneDTO body = null);
        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of AddFloorZoneResponseApiResponse</returns>
        System.Threading.Tasks.Task<AddFloorZoneResponseApiResponse> ApiV1FloorZonePostAsync (NewFloorZoneDTO body = null);

        /// <summary>
        /// __
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse (AddFloorZoneResponseApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddFloorZoneResponseApiResponse>> ApiV1FloorZonePostAsyncWithHttpInfo (NewFloorZoneDTO body = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="zoneDetails">Fetch Zone details (optional)</param>
        /// <returns>Task of FloorZoneDtoApiResponse</returns>
        System.Threading.Tasks.Task<FloorZoneDtoApiResponse> GetFloorZoneByIdAsync (string id, bool? zoneDetails = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Door Access UUID</param>
        /// <param name="zoneDetails">Fetch Zone details (optional)</param>
        /// <returns>Task of ApiResponse (FloorZoneDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<FloorZoneDtoApiResponse>> GetFloorZoneByIdAsyncWithHttpInfo (string id, bool? zoneDetails = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of List<FloorZoneDetailsDto></returns>
        System.Threading.Tasks.Task<List<FloorZoneDetailsDto>> GetFloorZoneDetailsAsync (int? limit = null, int? offset = null);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="limit"> (optional)</param>
        /// <param name="offset"> (optional)</param>
        /// <returns>Task of ApiResponse (List<FloorZoneDetailsDto>)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<FloorZoneDetailsDto>>> GetFloorZoneDetailsAsyncWithHttpInfo (int? limit = null, int? offset = null);
        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <returns>Task of FloorZoneDetailsDtoApiResponse</returns>
        System.Threading.Tasks.Task<FloorZoneDetailsDtoApiResponse> GetFloorZoneDetailsByIdAsync (string id);

        /// <summary>
        /// ___
        /// </summary>
        /// <param name="id">Floor Zone UUID</param>
        /// <returns>Task of ApiResponse (FloorZoneDetailsDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<FloorZoneDetailsDtoApiResponse>> GetFloorZoneDetailsByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
}
