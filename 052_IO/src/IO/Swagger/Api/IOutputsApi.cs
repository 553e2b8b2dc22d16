using System.Collections.Generic;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;

namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IOutputsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the List of all Output Points.
        /// </summary>
        /// <remarks>
        /// Gets the List of all Output Points.
        /// </remarks>
        /// <returns>List&lt;OutputPoint&gt;</returns>
        List<OutputPoint> ApiV1DevicesOutputsGet ();
        
        /// <summary>
        /// Gets the List of all Output Points.
        /// </summary>
        /// <remarks>
        /// Gets the List of all Output Points.
        /// </remarks>
        /// <returns>ApiResponse of List&lt;OutputPoint&gt;</returns>
        ApiResponse<List<OutputPoint>> ApiV1DevicesOutputsGetWithHttpInfo ();
        /// <summary>
        /// Return Output Points matching id in the collection.
        /// </summary>
        /// <remarks>
        /// Return the Output Points matching id in the collection.
        /// </remarks>
        /// <param name="id">id of the Output Points to return</param>
        /// <returns>OutputPoint</returns>
        OutputPoint ApiV1DevicesOutputsIdGet (string id);
        
        /// <summary>
        /// Return Output Points matching id in the collection.
        /// </summary>
        /// <remarks>
        /// Return the Output Points matching id in the collection.
        /// </remarks>
        /// <param name="id">id of the Output Points to return</param>
        /// <returns>ApiResponse of OutputPoint</returns>
        ApiResponse<OutputPoint> ApiV1DevicesOutputsIdGetWithHttpInfo (string id);
        /// <summary>
        /// Send Output Command request
        /// </summary>
        /// <remarks>
        /// Pass the given command to the server to be executed by the Hardware
        /// </remarks>
        /// <returns>CommandResultApiResponse</returns>
        CommandResultApiResponse ApiV1DevicesOutputsSendCommandPost (OutputCommandRequest body = null);
        
        /// <summary>
        /// Send Output Command request
        /// </summary>
        /// <remarks>
        /// Pass the given command to the server to be executed by the Hardware
        /// </remarks>
        /// <returns>ApiResponse of CommandResultApiResponse</returns>
        ApiResponse<CommandResultApiResponse> ApiV1DevicesOutputsSendCommandPostWithHttpInfo (OutputCommandRequest body = null);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the List of all Output Points.
        /// </summary>
        /// <remarks>
        /// Gets the List of all Output Points.
        /// </remarks>
        /// <returns>Task of List&lt;OutputPoint&gt;</returns>
        System.Threading.Tasks.Task<List<OutputPoint>> ApiV1DevicesOutputsGetAsync ();
        
        /// <summary>
        /// Gets the List of all Output Points.
        /// </summary>
        /// <remarks>
        /// Gets the List of all Output Points.
        /// </remarks>
        /// <returns>Task of ApiResponse (List&lt;OutputPoint&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<OutputPoint>>> ApiV1DevicesOutputsGetAsyncWithHttpInfo ();
        /// <summary>
        /// Return Output Points matching id in the collection.
        /// </summary>
        /// <remarks>
        /// Return the Output Points matching id in the collection.
        /// </remarks>
        /// <param name="id">id of the Output Points to return</param>
        /// <returns>Task of OutputPoint</returns>
        System.Threading.Tasks.Task<OutputPoint> ApiV1DevicesOutputsIdGetAsync (string id);
        
        /// <summary>
        /// Return Output Points matching id in the collection.
        /// </summary>
        /// <remarks>
        /// Return the Output Points matching id in the collection.
        /// </remarks>
        /// <param name="id">id of the Output Points to return</param>
        /// <returns>Task of ApiResponse (OutputPoint)</returns>
        System.Threading.Tasks.Task<ApiResponse<OutputPoint>> ApiV1DevicesOutputsIdGetAsyncWithHttpInfo (string id);
        /// <summary>
        /// Send Output Command request
        /// </summary>
        /// <remarks>
        /// Pass the given command to the server to be executed by the Hardware
        /// </remarks>
        /// <returns>Task of CommandResultApiResponse</returns>
        System.Threading.Tasks.Task<CommandResultApiResponse> ApiV1DevicesOutputsSendCommandPostAsync (OutputCommandRequest body = null);
        
        /// <summary>
        /// Send Output Command request
        /// </summary>
        /// <remarks>
        /// Pass the given command to the server to be executed by the Hardware
        /// </remarks>
        /// <returns>Task of ApiResponse (CommandResultApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CommandResultApiResponse>> ApiV1DevicesOutputsSendCommandPostAsyncWithHttpInfo (OutputCommandRequest body = null);
        #endregion Asynchronous Operations
    }
  
}
