/*
 * Declares the client-side contract for one REST resource of time sets. It covers list all, fetch
 * by string id, create, update and delete, each in synchronous, synchronous WithHttpInfo
 * (ApiResponse<T>) and the two matching Task-based forms. The list call yields a bare
 * List<TimeSetDto>. Fetch, create and delete return dedicated response types:
 * TimeSetDtoApiResponse, AddTimeSetResponseApiResponse and ApiCommonResponse. Create and update
 * accept an optional body that defaults to null.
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
    public interface ITimeSetApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <returns>List&lt;TimeSetDto&gt;</returns>
        List<TimeSetDto> ApiV1TimeSetGet ();
        
        /// <returns>ApiResponse of List&lt;TimeSetDto&gt;</returns>
        ApiResponse<List<TimeSetDto>> ApiV1TimeSetGetWithHttpInfo ();
        
        /// <returns>ApiCommonResponse</returns>
        ApiCommonResponse ApiV1TimeSetIdDelete (string id);
        
        /// <returns>ApiResponse of ApiCommonResponse</returns>
        ApiResponse<ApiCommonResponse> ApiV1TimeSetIdDeleteWithHttpInfo (string id);
        
        /// <summary>
        /// The update call has no return value, so a caller who needs the response must call
        /// ApiV1TimeSetIdPutWithHttpInfo, which returns ApiResponse&lt;Object&gt;. The
        /// UpdateTimeSet body may be omitted because it defaults to null. The effect of a null body
        /// is decided by the implementation. The four update forms share this parameter list and
        /// must stay in step.
        /// </summary>
        void ApiV1TimeSetIdPut (string id, UpdateTimeSet body = null);
        
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1TimeSetIdPutWithHttpInfo (string id, UpdateTimeSet body = null);
        
        /// <returns>AddTimeSetResponseApiResponse</returns>
        AddTimeSetResponseApiResponse ApiV1TimeSetPost (NewTimeSetDTO body = null);
        
        /// <returns>ApiResponse of AddTimeSetResponseApiResponse</returns>
        ApiResponse<AddTimeSetResponseApiResponse> ApiV1TimeSetPostWithHttpInfo (NewTimeSetDTO body = null);
        
        /// <returns>TimeSetDtoApiResponse</returns>
        TimeSetDtoApiResponse GetTimeSetById (string id);
        
        /// <returns>ApiResponse of TimeSetDtoApiResponse</returns>
        ApiResponse<TimeSetDtoApiResponse> GetTimeSetByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <returns>Task of List&lt;TimeSetDto&gt;</returns>
        System.Threading.Tasks.Task<List<TimeSetDto>> ApiV1TimeSetGetAsync ();
        
        /// <returns>Task of ApiResponse (List&lt;TimeSetDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<TimeSetDto>>> ApiV1TimeSetGetAsyncWithHttpInfo ();
        
        /// <returns>Task of ApiCommonResponse</returns>
        System.Threading.Tasks.Task<ApiCommonResponse> ApiV1TimeSetIdDeleteAsync (string id);
        
        /// <returns>Task of ApiResponse (ApiCommonResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiCommonResponse>> ApiV1TimeSetIdDeleteAsyncWithHttpInfo (string id);
        
        /// <returns>Task</returns>
        System.Threading.Tasks.Task ApiV1TimeSetIdPutAsync (string id, UpdateTimeSet body = null);
        
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1TimeSetIdPutAsyncWithHttpInfo (string id, UpdateTimeSet body = null);
        
        /// <returns>Task of AddTimeSetResponseApiResponse</returns>
        System.Threading.Tasks.Task<AddTimeSetResponseApiResponse> ApiV1TimeSetPostAsync (NewTimeSetDTO body = null);
        
        /// <returns>Task of ApiResponse (AddTimeSetResponseApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddTimeSetResponseApiResponse>> ApiV1TimeSetPostAsyncWithHttpInfo (NewTimeSetDTO body = null);
        
        /// <returns>Task of TimeSetDtoApiResponse</returns>
        System.Threading.Tasks.Task<TimeSetDtoApiResponse> GetTimeSetByIdAsync (string id);
        
        /// <returns>Task of ApiResponse (TimeSetDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<TimeSetDtoApiResponse>> GetTimeSetByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
  
}
