/*
 * Declares the client-side contract for one REST resource of holiday sets. It offers list, fetch
 * by id, create, update and delete, plus two detail reads. Each operation has a synchronous form
 * returning the deserialized body, a synchronous WithHttpInfo form wrapping it in ApiResponse<T>,
 * and Task-based versions of both. The detail reads run parallel to the plain ones:
 * GetHolidaySetDetails returns a bare List<HolidaySetDetailsDto> next to the List<HolidaySetDto>
 * from ApiV1HolidaySetGet, and GetHolidaySetDetailsById returns HolidaySetDetailsDtoApiResponse
 * next to HolidaySetDtoApiResponse. A caller therefore picks the plain or the details form for
 * each read.
 */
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
    public interface IHolidaySetApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <returns>List&lt;HolidaySetDto&gt;</returns>
        List<HolidaySetDto> ApiV1HolidaySetGet ();
        
        /// <returns>ApiResponse of List&lt;HolidaySetDto&gt;</returns>
        ApiResponse<List<HolidaySetDto>> ApiV1HolidaySetGetWithHttpInfo ();
        
        /// <returns>ApiCommonResponse</returns>
        ApiCommonResponse ApiV1HolidaySetIdDelete (string id);
        
        /// <returns>ApiResponse of ApiCommonResponse</returns>
        ApiResponse<ApiCommonResponse> ApiV1HolidaySetIdDeleteWithHttpInfo (string id);
        
        /// <summary>
        /// The update call returns nothing, so any response data is reachable only through
        /// ApiV1HolidaySetIdPutWithHttpInfo, typed ApiResponse&lt;Object&gt;. The UpdateHolidaySet
        /// body defaults to null, so a caller may pass the id alone. What is sent for a null body
        /// depends on the implementing class, not on this declaration. The synchronous,
        /// WithHttpInfo and both async update forms share this parameter list, so a change here
        /// must be made in all four and in every implementation.
        /// </summary>
        void ApiV1HolidaySetIdPut (string id, UpdateHolidaySet body = null);
        
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1HolidaySetIdPutWithHttpInfo (string id, UpdateHolidaySet body = null);
        
        /// <returns>AddHolidaySetResponseApiResponse</returns>
        AddHolidaySetResponseApiResponse ApiV1HolidaySetPost (NewHolidaySetDTO body = null);
        
        /// <returns>ApiResponse of AddHolidaySetResponseApiResponse</returns>
        ApiResponse<AddHolidaySetResponseApiResponse> ApiV1HolidaySetPostWithHttpInfo (NewHolidaySetDTO body = null);
        
        /// <returns>HolidaySetDtoApiResponse</returns>
        HolidaySetDtoApiResponse GetHolidaySetById (string id);
        
        /// <returns>ApiResponse of HolidaySetDtoApiResponse</returns>
        ApiResponse<HolidaySetDtoApiResponse> GetHolidaySetByIdWithHttpInfo (string id);
        /// <returns>List&lt;HolidaySetDetailsDto&gt;</returns>
        List<HolidaySetDetailsDto> GetHolidaySetDetails ();
        
        /// <returns>ApiResponse of List&lt;HolidaySetDetailsDto&gt;</returns>
        ApiResponse<List<HolidaySetDetailsDto>> GetHolidaySetDetailsWithHttpInfo ();
        
        /// <returns>HolidaySetDetailsDtoApiResponse</returns>
        HolidaySetDetailsDtoApiResponse GetHolidaySetDetailsById (string id);
        
        /// <returns>ApiResponse of HolidaySetDetailsDtoApiResponse</returns>
        ApiResponse<HolidaySetDetailsDtoApiResponse> GetHolidaySetDetailsByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <returns>Task of List&lt;HolidaySetDto&gt;</returns>
        System.Threading.Tasks.Task<List<HolidaySetDto>> ApiV1HolidaySetGetAsync ();
        
        /// <returns>Task of ApiResponse (List&lt;HolidaySetDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<HolidaySetDto>>> ApiV1HolidaySetGetAsyncWithHttpInfo ();
        
        /// <returns>Task of ApiCommonResponse</returns>
        System.Threading.Tasks.Task<ApiCommonResponse> ApiV1HolidaySetIdDeleteAsync (string id);
        
        /// <returns>Task of ApiResponse (ApiCommonResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiCommonResponse>> ApiV1HolidaySetIdDeleteAsyncWithHttpInfo (string id);
        
        /// <returns>Task</returns>
        System.Threading.Tasks.Task ApiV1HolidaySetIdPutAsync (string id, UpdateHolidaySet body = null);
        
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1HolidaySetIdPutAsyncWithHttpInfo (string id, UpdateHolidaySet body = null);
        
        /// <returns>Task of AddHolidaySetResponseApiResponse</returns>
        System.Threading.Tasks.Task<AddHolidaySetResponseApiResponse> ApiV1HolidaySetPostAsync (NewHolidaySetDTO body = null);
        
        /// <returns>Task of ApiResponse (AddHolidaySetResponseApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddHolidaySetResponseApiResponse>> ApiV1HolidaySetPostAsyncWithHttpInfo (NewHolidaySetDTO body = null);
        
        /// <returns>Task of HolidaySetDtoApiResponse</returns>
        System.Threading.Tasks.Task<HolidaySetDtoApiResponse> GetHolidaySetByIdAsync (string id);
        
        /// <returns>Task of ApiResponse (HolidaySetDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<HolidaySetDtoApiResponse>> GetHolidaySetByIdAsyncWithHttpInfo (string id);
        /// <returns>Task of List&lt;HolidaySetDetailsDto&gt;</returns>
        System.Threading.Tasks.Task<List<HolidaySetDetailsDto>> GetHolidaySetDetailsAsync ();
        
        /// <returns>Task of ApiResponse (List&lt;HolidaySetDetailsDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<HolidaySetDetailsDto>>> GetHolidaySetDetailsAsyncWithHttpInfo ();
        
        /// <returns>Task of HolidaySetDetailsDtoApiResponse</returns>
        System.Threading.Tasks.Task<HolidaySetDetailsDtoApiResponse> GetHolidaySetDetailsByIdAsync (string id);
        
        /// <returns>Task of ApiResponse (HolidaySetDetailsDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<HolidaySetDetailsDtoApiResponse>> GetHolidaySetDetailsByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
  
}
