/*
 * Declares the client-side contract for one REST resource of holiday dates: list all, fetch one by
 * string id, create, update and delete. Each operation comes in four forms: a synchronous call
 * that returns the deserialized body, a synchronous WithHttpInfo call that wraps that body in
 * ApiResponse<T>, and asynchronous Task versions of both. The list call returns a bare
 * List<HolidayDateDto>, while fetch, create and delete return their own response types. Create and
 * update take an optional body that defaults to null. The interface also extends IApiAccessor, so
 * any implementation must satisfy that contract as well.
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
    public interface IHolidayDateApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <returns>List&lt;HolidayDateDto&gt;</returns>
        List<HolidayDateDto> ApiV1HolidayDateGet ();
        
        /// <returns>ApiResponse of List&lt;HolidayDateDto&gt;</returns>
        ApiResponse<List<HolidayDateDto>> ApiV1HolidayDateGetWithHttpInfo ();
        
        /// <returns>ApiCommonResponse</returns>
        ApiCommonResponse ApiV1HolidayDateIdDelete (string id);
        
        /// <returns>ApiResponse of ApiCommonResponse</returns>
        ApiResponse<ApiCommonResponse> ApiV1HolidayDateIdDeleteWithHttpInfo (string id);
        
        /// <summary>
        /// The update call yields no result, so a caller who needs the response must use
        /// ApiV1HolidayDateIdPutWithHttpInfo, whose payload type is Object. The id is required, but
        /// the UpdateHolidayDate body defaults to null, so a call with only the id compiles. What
        /// is sent in that case is left to the implementing class. Any change to this signature
        /// must be mirrored in the three other update forms and in every class that implements the
        /// interface.
        /// </summary>
        void ApiV1HolidayDateIdPut (string id, UpdateHolidayDate body = null);
        
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1HolidayDateIdPutWithHttpInfo (string id, UpdateHolidayDate body = null);
        
        /// <returns>AddHolidayDateResponseApiResponse</returns>
        AddHolidayDateResponseApiResponse ApiV1HolidayDatePost (NewHolidayDateDTO body = null);
        
        /// <returns>ApiResponse of AddHolidayDateResponseApiResponse</returns>
        ApiResponse<AddHolidayDateResponseApiResponse> ApiV1HolidayDatePostWithHttpInfo (NewHolidayDateDTO body = null);
        
        /// <returns>HolidayDateDtoApiResponse</returns>
        HolidayDateDtoApiResponse GetHolidayDateById (string id);
        
        /// <returns>ApiResponse of HolidayDateDtoApiResponse</returns>
        ApiResponse<HolidayDateDtoApiResponse> GetHolidayDateByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <returns>Task of List&lt;HolidayDateDto&gt;</returns>
        System.Threading.Tasks.Task<List<HolidayDateDto>> ApiV1HolidayDateGetAsync ();
        
        /// <returns>Task of ApiResponse (List&lt;HolidayDateDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<HolidayDateDto>>> ApiV1HolidayDateGetAsyncWithHttpInfo ();
        
        /// <returns>Task of ApiCommonResponse</returns>
        System.Threading.Tasks.Task<ApiCommonResponse> ApiV1HolidayDateIdDeleteAsync (string id);
        
        /// <returns>Task of ApiResponse (ApiCommonResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiCommonResponse>> ApiV1HolidayDateIdDeleteAsyncWithHttpInfo (string id);
        
        /// <returns>Task</returns>
        System.Threading.Tasks.Task ApiV1HolidayDateIdPutAsync (string id, UpdateHolidayDate body = null);
        
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1HolidayDateIdPutAsyncWithHttpInfo (string id, UpdateHolidayDate body = null);
        
        /// <returns>Task of AddHolidayDateResponseApiResponse</returns>
        System.Threading.Tasks.Task<AddHolidayDateResponseApiResponse> ApiV1HolidayDatePostAsync (NewHolidayDateDTO body = null);
        
        /// <returns>Task of ApiResponse (AddHolidayDateResponseApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddHolidayDateResponseApiResponse>> ApiV1HolidayDatePostAsyncWithHttpInfo (NewHolidayDateDTO body = null);
        
        /// <returns>Task of HolidayDateDtoApiResponse</returns>
        System.Threading.Tasks.Task<HolidayDateDtoApiResponse> GetHolidayDateByIdAsync (string id);
        
        /// <returns>Task of ApiResponse (HolidayDateDtoApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<HolidayDateDtoApiResponse>> GetHolidayDateByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
  
}
