using System;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;
    
namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDivisionsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// CustomDivivisionsGet
        /// </summary>
        /// <returns>DivisionIListApiOkResponse</returns>
        DivisionIListApiOkResponse ApiV1DivisionsGet ();

        /// <summary>
        /// CustomDivivisionsGet
        /// </summary>
        /// <returns>ApiResponse of DivisionIListApiOkResponse</returns>
        ApiResponse<DivisionIListApiOkResponse > ApiV1DivisionsGetWithHttpInfo ();
        /// <summary>
        /// CustomDivisionsIdDelete
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>ModelApiResponse</returns>
        ModelApiResponse ApiV1DivisionsIdDelete (string id);

        /// <summary>
        /// CustomDivisionsIdDelete
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>ApiResponse of ModelApiResponse</returns>
        ApiResponse< ModelApiResponse > ApiV1DivisionsIdDeleteWithHttpInfo (string id);
        /// <summary>
        /// CustomDivivisionsIdPut
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns></returns>
        void ApiV1DivisionsIdPut (string id, UpdateDivision body = null);

        /// <summary>
        /// CustomDivivisionsIdPut
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1DivisionsIdPutWithHttpInfo (string id, UpdateDivision body = null);
        /// <summary>
        /// CustomDivisionsPost
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>AddDivisionResponseApiOkResponse</returns>
        AddDivisionResponseApiOkResponse ApiV1DivisionsPost (NewDivision body = null);

        /// <summary>
        /// CustomDivisionsPost
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>ApiResponse of AddDivisionResponseApiOkResponse</returns>
        ApiResponse<AddDivisionResponseApiOkResponse > ApiV1DivisionsPostWithHttpInfo (NewDivision body = null);
        /// <summary>
        /// CustomDivivisionsGetById
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>DivisionApiOkResponse</returns>
        DivisionApiOkResponse GetDivisionById (string id);

        /// <summary>
        /// CustomDivivisionsGetById
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>ApiResponse of DivisionApiOkResponse</returns>
        ApiResponse<DivisionApiOkResponse > GetDivisionByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// CustomDivivisionsGet
        /// </summary>
        /// <returns>Task of DivisionIListApiOkResponse</returns>
        System.Threading.Tasks.Task<DivisionIListApiOkResponse> ApiV1DivisionsGetAsync ();

        /// <summary>
        /// CustomDivivisionsGet
        /// </summary>
        /// <returns>Task of ApiResponse (DivisionIListApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<DivisionIListApiOkResponse>> ApiV1DivisionsGetAsyncWithHttpInfo ();
        /// <summary>
        /// CustomDivisionsIdDelete
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>Task of ModelApiResponse</returns>
        System.Threading.Tasks.Task<ModelApiResponse> ApiV1DivisionsIdDeleteAsync (string id);

        /// <summary>
        /// CustomDivisionsIdDelete
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>Task of ApiResponse (ModelApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ModelApiResponse>> ApiV1DivisionsIdDeleteAsyncWithHttpInfo (string id);
        /// <summary>
        /// CustomDivivisionsIdPut
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ApiV1DivisionsIdPutAsync (string id, UpdateDivision body = null);

        /// <summary>
        /// CustomDivivisionsIdPut
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1DivisionsIdPutAsyncWithHttpInfo (string id, UpdateDivision body = null);
        /// <summary>
        /// CustomDivisionsPost
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of AddDivisionResponseApiOkResponse</returns>
        System.Threading.Tasks.Task<AddDivisionResponseApiOkResponse> ApiV1DivisionsPostAsync (NewDivision body = null);

        /// <summary>
        /// CustomDivisionsPost
        /// </summary>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse (AddDivisionResponseApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddDivisionResponseApiOkResponse>> ApiV1DivisionsPostAsyncWithHttpInfo (NewDivision body = null);
        /// <summary>
        /// CustomDivivisionsGetById
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>Task of DivisionApiOkResponse</returns>
        System.Threading.Tasks.Task<DivisionApiOkResponse> GetDivisionByIdAsync (string id);

        /// <summary>
        /// CustomDivivisionsGetById
        /// </summary>
        /// <param name="id">Division UUID</param>
        /// <returns>Task of ApiResponse (DivisionApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<DivisionApiOkResponse>> GetDivisionByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
}
