/*
 * Declares the client-side contract for one REST resource of time zones. It covers list, fetch by
 * id, create, update and delete, plus a details view. Each operation has a synchronous form, a
 * synchronous WithHttpInfo form returning ApiResponse<T>, and Task-based versions of both. Two
 * read paths sit side by side: ApiV1TimeZoneGet and GetTimeZoneById return TimeZoneDto data, while
 * GetDetails and GetTimeZoneDetailsById return TimeZoneDetailsDto data. The list reads return bare
 * lists, and the by-id reads return wrapper types ending in ApiResponse.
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
    public interface ITimeZoneApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <returns>List&lt;TimeZoneDto&gt;</returns>
        List<TimeZoneDto> ApiV1TimeZoneGet ();
        
        /// <returns>ApiResponse of List&lt;TimeZoneDto&gt;</returns>
        ApiResponse<List<TimeZoneDto>> ApiV1TimeZoneGetWithHttpInfo ();
        
        /// <returns>ApiCommonResponse</returns>
        ApiCommonResponse ApiV1TimeZoneIdDelete (string id);
        
        /// <returns>ApiResponse of ApiCommonResponse</returns>
        ApiResponse<ApiCommonResponse> ApiV1TimeZoneIdDeleteWithHttpInfo (string id);
        
        /// <summary>
        /// Unlike the other update signatures in this namespace, this one takes a body type named
        /// with a DTO suffix, UpdateTimeZoneDTO. The call has no return value, so response details
        /// come only from ApiV1TimeZoneIdPutWithHttpInfo and its async twin, typed
        /// ApiResponse&lt;Object&gt;. The body defaults to null, so a caller can pass the id alone,
        /// and the implementation decides what a null body sends. Changes to this signature must be
        /// repeated in all four update forms and in every implementing class.
        /// </summary>
        void ApiV1TimeZoneIdPut (string id, UpdateTimeZoneDTO body = null);
        
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1TimeZoneIdPutWithHttpInfo (string id, UpdateTimeZoneDTO body = null);
        
        /// <returns>AddTimeZoneResponseApiResponse</returns>
        AddTimeZoneResponseApiResponse ApiV1TimeZonePost (NewTimeZoneDTO body = null);
        
        /// <returns>ApiResponse of AddTimeZoneResponseApiResponse</returns>
        ApiResponse<AddTimeZoneResponseApiResponse> ApiV1TimeZonePostWithHttpInfo (NewTimeZoneDTO body = null);
        /// <returns>List&lt;TimeZoneDetailsDto&gt;</returns>
        List<TimeZoneDetailsDto> GetDetails ();
        
        /// <returns>ApiResponse of List&lt;TimeZoneDetailsDto&gt;</returns>
        ApiResponse<List<TimeZoneDetailsDto>> GetDetailsWithHttpInfo ();
        
        /// <returns>TimeZoneDtoApiResponse</returns>
        TimeZoneDtoApiResponse GetTimeZoneById (string id);
        
        /// <returns>ApiResponse of TimeZoneDtoApiResponse</returns>
        ApiResponse<TimeZoneDtoApiResponse> GetTimeZoneByIdWithHttpInfo (string id);
        
        /// <returns>TimeZoneDetailsDtoApiResponse</returns>
        TimeZoneDetailsDtoApiResponse GetTimeZoneDetailsById (string id);
        
        /// <returns>ApiResponse of TimeZoneDetailsDtoApiResponse</returns>
        ApiResponse<TimeZoneDetailsDtoApiResponse> GetTimeZoneDetailsByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <returns>Task of List&lt;TimeZoneDto&gt;</returns>
        System.Threading.Tasks.Task<List<TimeZoneDto>> ApiV1TimeZoneGetAsync ();
        
        /// <returns>Task of ApiResponse (List&lt;TimeZoneDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<TimeZoneDto>>> ApiV1TimeZoneGetAsyncWithHttpInfo ();
        
        /// <returns>Task of ApiCommonResponse</returns>
        System.Threading.Tasks.Task<ApiCommonResponse> ApiV1TimeZoneIdDeleteAsync (string id);
        
        /// <returns>Task of ApiResponse (ApiCommonResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiCommonResponse>> ApiV1TimeZoneIdDeleteAsyncWithHttpInfo (string id);
        
        /// <returns>Task</returns>
        System.Threading.Tasks.Task ApiV1TimeZoneIdPutAsync (string id, UpdateTimeZoneDTO body = null);
        
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1TimeZoneIdPutAsyncWithHttpInfo (string id, UpdateTimeZoneDTO body = null);
        
        /// <returns>Task of AddTimeZoneResponseApiResponse</returns>
        System.Threading.Tasks.Task<AddTimeZoneResponseApiResponse> ApiV1TimeZonePostAsync (NewTimeZoneDTO body = null);
        
        /// <returns>Task of ApiResponse (AddTimeZoneResponseApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddTimeZoneResponseApiResponse>> ApiV1TimeZonePostAsyncWithHttpInfo (NewTimeZoneDTO body = null);
        /// <returns>Task of List&lt;TimeZoneDetailsDto&gt;</returns>
        System.Threading.Tasks.Task<List<TimeZoneDetailsDto>> GetDetailsAsync ();
        
        /// <returns>Task of ApiResponse (List&lt;TimeZoneDetailsDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<TimeZoneDetailsDto>>> GetDetailsAsyncWithHttpInfo ();
        
        /// <returns>Task of TimeZoneDtoApiResponse</returns>
        System.Threading.Tasks.Task<TimeZoneDtoApiResponse> GetTimeZoneByIdAsync (string id);
        
        /// <returns>Task of ApiResponse (TimeZoneDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<TimeZoneDtoApiResponse>> GetTimeZoneByIdAsyncWithHttpInfo (string id);
        
        /// <returns>Task of TimeZoneDetailsDtoApiResponse</returns>
        System.Threading.Tasks.Task<TimeZoneDetailsDtoApiResponse> GetTimeZoneDetailsByIdAsync (string id);
        
        /// <returns>Task of ApiResponse (TimeZoneDetailsDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<TimeZoneDetailsDtoApiResponse>> GetTimeZoneDetailsByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
  
}
