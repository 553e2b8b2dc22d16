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
    public interface IJobTitlesApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the List of all JobTitles
        /// </summary>
        /// <remarks>
        /// Gets the List of all JobTitles
        /// </remarks>
        /// <returns>JobTitleIListApiOkResponse</returns>
        JobTitleIListApiOkResponse ApiV1JobTitlesGet ();
        
        /// <summary>
        /// Gets the List of all JobTitles
        /// </summary>
        /// <remarks>
        /// Gets the List of all JobTitles
        /// </remarks>
        /// <returns>ApiResponse of JobTitleIListApiOkResponse</returns>
        ApiResponse<JobTitleIListApiOkResponse> ApiV1JobTitlesGetWithHttpInfo ();
        /// <summary>
        /// Delete JobTitle by Id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the JobTitle to delete</param>
        /// <returns>ModelApiResponse</returns>
        ModelApiResponse ApiV1JobTitlesIdDelete (string id);
        
        /// <summary>
        /// Delete JobTitle by Id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the JobTitle to delete</param>
        /// <returns>ApiResponse of ModelApiResponse</returns>
        ApiResponse<ModelApiResponse> ApiV1JobTitlesIdDeleteWithHttpInfo (string id);
        /// <summary>
        /// Update JobTitle by id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void ApiV1JobTitlesIdPut (string id, UpdateJobTitle body = null);

        /// <summary>
        /// Update JobTitle by id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1JobTitlesIdPutWithHttpInfo (string id, UpdateJobTitle body = null);
        /// <summary>
        /// Add New JobTitle
        /// </summary>
        /// <remarks>
        /// New JobTitle should be added
        /// </remarks>
        /// <returns>AddJobTitleResponseApiOkResponse</returns>
        AddJobTitleResponseApiOkResponse ApiV1JobTitlesPost (NewJobTitle body = null);
        
        /// <summary>
        /// Add New JobTitle
        /// </summary>
        /// <remarks>
        /// New JobTitle should be added
        /// </remarks>
        /// <returns>ApiResponse of AddJobTitleResponseApiOkResponse</returns>
        ApiResponse<AddJobTitleResponseApiOkResponse> ApiV1JobTitlesPostWithHttpInfo (NewJobTitle body = null);
        /// <summary>
        /// Return JobTitle matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the JobTitle matching id in the collection
        /// </remarks>
        /// <param name="id">id of the JobTitle to return</param>
        /// <returns>JobTitleApiOkResponse</returns>
        JobTitleApiOkResponse GetJobTitleById (string id);
        
        /// <summary>
        /// Return JobTitle matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the JobTitle matching id in the collection
        /// </remarks>
        /// <param name="id">id of the JobTitle to return</param>
        /// <returns>ApiResponse of JobTitleApiOkResponse</returns>
        ApiResponse<JobTitleApiOkResponse> GetJobTitleByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the List of all JobTitles
        /// </summary>
        /// <remarks>
        /// Gets the List of all JobTitles
        /// </remarks>
        /// <returns>Task of JobTitleIListApiOkResponse</returns>
        System.Threading.Tasks.Task<JobTitleIListApiOkResponse> ApiV1JobTitlesGetAsync ();
        
        /// <summary>
        /// Gets the List of all JobTitles
        /// </summary>
        /// <remarks>
        /// Gets the List of all JobTitles
        /// </remarks>
        /// <returns>Task of ApiResponse (JobTitleIListApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<JobTitleIListApiOkResponse>> ApiV1JobTitlesGetAsyncWithHttpInfo ();
        /// <summary>
        /// Delete JobTitle by Id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the JobTitle to delete</param>
        /// <returns>Task of ModelApiResponse</returns>
        System.Threading.Tasks.Task<ModelApiResponse> ApiV1JobTitlesIdDeleteAsync (string id);
        
        /// <summary>
        /// Delete JobTitle by Id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the JobTitle to delete</param>
        /// <returns>Task of ApiResponse (ModelApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ModelApiResponse>> ApiV1JobTitlesIdDeleteAsyncWithHttpInfo (string id);
        /// <summary>
        /// Update JobTitle by id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task ApiV1JobTitlesIdPutAsync (string id, UpdateJobTitle body = null);

        /// <summary>
        /// Update JobTitle by id
        /// </summary>
        /// <remarks>
        /// The JobTitle with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1JobTitlesIdPutAsyncWithHttpInfo (string id, UpdateJobTitle body = null);
        /// <summary>
        /// Add New JobTitle
        /// </summary>
        /// <remarks>
        /// New JobTitle should be added
        /// </remarks>
        /// <returns>Task of AddJobTitleResponseApiOkResponse</returns>
        System.Threading.Tasks.Task<AddJobTitleResponseApiOkResponse> ApiV1JobTitlesPostAsync (NewJobTitle body = null);
        
        /// <summary>
        /// Add New JobTitle
        /// </summary>
        /// <remarks>
        /// New JobTitle should be added
        /// </remarks>
        /// <returns>Task of ApiResponse (AddJobTitleResponseApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddJobTitleResponseApiOkResponse>> ApiV1JobTitlesPostAsyncWithHttpInfo (NewJobTitle body = null);
        /// <summary>
        /// Return JobTitle matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the JobTitle matching id in the collection
        /// </remarks>
        /// <param name="id">id of the JobTitle to return</param>
        /// <returns>Task of JobTitleApiOkResponse</returns>
        System.Threading.Tasks.Task<JobTitleApiOkResponse> GetJobTitleByIdAsync (string id);
        
        /// <summary>
        /// Return JobTitle matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the JobTitle matching id in the collection
        /// </remarks>
        /// <param name="id">id of the JobTitle to return</param>
        /// <returns>Task of ApiResponse (JobTitleApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<JobTitleApiOkResponse>> GetJobTitleByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
  
}
