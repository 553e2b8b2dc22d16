using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;

namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IIdentityApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Awake the server
        /// </summary>
        /// <remarks>
        /// This Method should be called before and other method to validate the server is awake
        /// </remarks>
        /// <returns>LoginResponseApiOkResponse</returns>
        LoginResponseApiOkResponse ApiV1IdentityLoginPost ();
        
        /// <summary>
        /// Awake the server
        /// </summary>
        /// <remarks>
        /// This Method should be called before and other method to validate the server is awake
        /// </remarks>
        /// <returns>ApiResponse of LoginResponseApiOkResponse</returns>
        ApiResponse<LoginResponseApiOkResponse> ApiV1IdentityLoginPostWithHttpInfo ();
        /// <summary>
        /// terminate user session
        /// </summary>
        /// <remarks>
        /// terminate the session started by the login method
        /// </remarks>
        /// <returns>ModelApiResponse</returns>
        ModelApiResponse ApiV1IdentityLogoutPost ();
        
        /// <summary>
        /// terminate user session
        /// </summary>
        /// <remarks>
        /// terminate the session started by the login method
        /// </remarks>
        /// <returns>ApiResponse of ModelApiResponse</returns>
        ApiResponse<ModelApiResponse> ApiV1IdentityLogoutPostWithHttpInfo ();
        /// <returns>LoginResponseApiOkResponse</returns>
        LoginResponseApiOkResponse ApiV1IdentityRefreshtokenPost (RefreshTokenRequest body = null);
        
        /// <returns>ApiResponse of LoginResponseApiOkResponse</returns>
        ApiResponse<LoginResponseApiOkResponse> ApiV1IdentityRefreshtokenPostWithHttpInfo (RefreshTokenRequest body = null);
        /// <returns>ModelApiResponse</returns>
        ModelApiResponse ApiV1IdentityTerminatesessionPost (TerminateUserRequest body = null);
        
        /// <returns>ApiResponse of ModelApiResponse</returns>
        ApiResponse<ModelApiResponse> ApiV1IdentityTerminatesessionPostWithHttpInfo (TerminateUserRequest body = null);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Awake the server
        /// </summary>
        /// <remarks>
        /// This Method should be called before and other method to validate the server is awake
        /// </remarks>
        /// <returns>Task of LoginResponseApiOkResponse</returns>
        System.Threading.Tasks.Task<LoginResponseApiOkResponse> ApiV1IdentityLoginPostAsync ();
        
        /// <summary>
        /// Awake the server
        /// </summary>
        /// <remarks>
        /// This Method should be called before and other method to validate the server is awake
        /// </remarks>
        /// <returns>Task of ApiResponse (LoginResponseApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<LoginResponseApiOkResponse>> ApiV1IdentityLoginPostAsyncWithHttpInfo ();
        /// <summary>
        /// terminate user session
        /// </summary>
        /// <remarks>
        /// terminate the session started by the login method
        /// </remarks>
        /// <returns>Task of ModelApiResponse</returns>
        System.Threading.Tasks.Task<ModelApiResponse> ApiV1IdentityLogoutPostAsync ();
        
        /// <summary>
        /// terminate user session
        /// </summary>
        /// <remarks>
        /// terminate the session started by the login method
        /// </remarks>
        /// <returns>Task of ApiResponse (ModelApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ModelApiResponse>> ApiV1IdentityLogoutPostAsyncWithHttpInfo ();
        /// <returns>Task of LoginResponseApiOkResponse</returns>
        System.Threading.Tasks.Task<LoginResponseApiOkResponse> ApiV1IdentityRefreshtokenPostAsync (RefreshTokenRequest body = null);
        
        /// <returns>Task of ApiResponse (LoginResponseApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<LoginResponseApiOkResponse>> ApiV1IdentityRefreshtokenPostAsyncWithHttpInfo (RefreshTokenRequest body = null);
        /// <returns>Task of ModelApiResponse</returns>
        System.Threading.Tasks.Task<ModelApiResponse> ApiV1IdentityTerminatesessionPostAsync (TerminateUserRequest body = null);
        
        /// <returns>Task of ApiResponse (ModelApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ModelApiResponse>> ApiV1IdentityTerminatesessionPostAsyncWithHttpInfo (TerminateUserRequest body = null);
        #endregion Asynchronous Operations
    }
  
}
