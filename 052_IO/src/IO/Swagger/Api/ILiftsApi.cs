using System.Collections.Generic;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;

namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ILiftsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor
        /// </remarks>
        /// <returns>LiftExApiResponse</returns>
        LiftExApiResponse ApiV1DevicesLiftsFloorsGet ();
        
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor
        /// </remarks>
        /// <returns>ApiResponse of LiftExApiResponse</returns>
        ApiResponse<LiftExApiResponse> ApiV1DevicesLiftsFloorsGetWithHttpInfo ();
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor by Lift ID
        /// </remarks>
        /// <param name="id">Lift ID.</param>
        /// <returns>LiftExApiResponse</returns>
        LiftExApiResponse ApiV1DevicesLiftsFloorsIdGet (string id);
        
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor by Lift ID
        /// </remarks>
        /// <param name="id">Lift ID.</param>
        /// <returns>ApiResponse of LiftExApiResponse</returns>
        ApiResponse<LiftExApiResponse> ApiV1DevicesLiftsFloorsIdGetWithHttpInfo (string id);
        /// <summary>
        /// Gets the List of all Lifts
        /// </summary>
        /// <remarks>
        /// Gets the List of all Lifts
        /// </remarks>
        /// <returns>LiftIListApiResponse</returns>
        LiftIListApiResponse ApiV1DevicesLiftsGet ();
        
        /// <summary>
        /// Gets the List of all Lifts
        /// </summary>
        /// <remarks>
        /// Gets the List of all Lifts
        /// </remarks>
        /// <returns>ApiResponse of LiftIListApiResponse</returns>
        ApiResponse<LiftIListApiResponse> ApiV1DevicesLiftsGetWithHttpInfo ();
        /// <summary>
        /// Return Lift matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the Lift matching id in the collection
        /// </remarks>
        /// <param name="id">id of the Lift to return</param>
        /// <returns>LiftApiResponse</returns>
        LiftApiResponse ApiV1DevicesLiftsIdGet (string id);
        
        /// <summary>
        /// Return Lift matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the Lift matching id in the collection
        /// </remarks>
        /// <param name="id">id of the Lift to return</param>
        /// <returns>ApiResponse of LiftApiResponse</returns>
        ApiResponse<LiftApiResponse> ApiV1DevicesLiftsIdGetWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor
        /// </remarks>
        /// <returns>Task of LiftExApiResponse</returns>
        System.Threading.Tasks.Task<LiftExApiResponse> ApiV1DevicesLiftsFloorsGetAsync ();
        
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor
        /// </remarks>
        /// <returns>Task of ApiResponse (LiftExApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<LiftExApiResponse>> ApiV1DevicesLiftsFloorsGetAsyncWithHttpInfo ();
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor by Lift ID
        /// </remarks>
        /// <param name="id">Lift ID.</param>
        /// <returns>Task of LiftExApiResponse</returns>
        System.Threading.Tasks.Task<LiftExApiResponse> ApiV1DevicesLiftsFloorsIdGetAsync (string id);
        
        /// <summary>
        /// Gets All the Lifts Floor
        /// </summary>
        /// <remarks>
        /// Gets All the Lifts Floor by Lift ID
        /// </remarks>
        /// <param name="id">Lift ID.</param>
        /// <returns>Task of ApiResponse (LiftExApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<LiftExApiResponse>> ApiV1DevicesLiftsFloorsIdGetAsyncWithHttpInfo (string id);
        /// <summary>
        /// Gets the List of all Lifts
        /// </summary>
        /// <remarks>
        /// Gets the List of all Lifts
        /// </remarks>
        /// <returns>Task of LiftIListApiResponse</returns>
        System.Threading.Tasks.Task<LiftIListApiResponse> ApiV1DevicesLiftsGetAsync ();
        
        /// <summary>
        /// Gets the List of all Lifts
        /// </summary>
        /// <remarks>
        /// Gets the List of all Lifts
        /// </remarks>
        /// <returns>Task of ApiResponse (LiftIListApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<LiftIListApiResponse>> ApiV1DevicesLiftsGetAsyncWithHttpInfo ();
        /// <summary>
        /// Return Lift matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the Lift matching id in the collection
        /// </remarks>
        /// <param name="id">id of the Lift to return</param>
        /// <returns>Task of LiftApiResponse</returns>
        System.Threading.Tasks.Task<LiftApiResponse> ApiV1DevicesLiftsIdGetAsync (string id);
        
        /// <summary>
        /// Return Lift matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the Lift matching id in the collection
        /// </remarks>
        /// <param name="id">id of the Lift to return</param>
        /// <returns>Task of ApiResponse (LiftApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<LiftApiResponse>> ApiV1DevicesLiftsIdGetAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
  
}
