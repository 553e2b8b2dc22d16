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
    public interface ITenantsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Gets the List of all Tenants
        /// </summary>
        /// <remarks>
        /// Gets the List of all Tenants
        /// </remarks>
        /// <returns>TenantIListApiOkResponse</returns>
        TenantIListApiOkResponse ApiV1TenantsGet ();
        
        /// <summary>
        /// Gets the List of all Tenants
        /// </summary>
        /// <remarks>
        /// Gets the List of all Tenants
        /// </remarks>
        /// <returns>ApiResponse of TenantIListApiOkResponse</returns>
        ApiResponse<TenantIListApiOkResponse> ApiV1TenantsGetWithHttpInfo ();
        /// <summary>
        /// Delete Tenant by Id
        /// </summary>
        /// <remarks>
        /// The Tenant with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the tenant to delete</param>
        /// <returns>ModelApiResponse</returns>
        ModelApiResponse ApiV1TenantsIdDelete (string id);
        
        /// <summary>
        /// Delete Tenant by Id
        /// </summary>
        /// <remarks>
        /// The Tenant with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the tenant to delete</param>
        /// <returns>ApiResponse of ModelApiResponse</returns>
        ApiResponse<ModelApiResponse> ApiV1TenantsIdDeleteWithHttpInfo (string id);
        /// <summary>
        /// Update tenant by id
        /// </summary>
        /// <remarks>
        /// The tenant with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void ApiV1TenantsIdPut (string id, UpdateTenant body = null);

        /// <summary>
        /// Update tenant by id
        /// </summary>
        /// <remarks>
        /// The tenant with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ApiV1TenantsIdPutWithHttpInfo (string id, UpdateTenant body = null);
        /// <summary>
        /// Add New Tenant
        /// </summary>
        /// <remarks>
        /// New tenant should be added
        /// </remarks>
        /// <returns>AddTenantResponseApiOkResponse</returns>
        AddTenantResponseApiOkResponse ApiV1TenantsPost (NewTenant body = null);
        
        /// <summary>
        /// Add New Tenant
        /// </summary>
        /// <remarks>
        /// New tenant should be added
        /// </remarks>
        /// <returns>ApiResponse of AddTenantResponseApiOkResponse</returns>
        ApiResponse<AddTenantResponseApiOkResponse> ApiV1TenantsPostWithHttpInfo (NewTenant body = null);
        /// <summary>
        /// Return tenant matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the tenant matching id in the collection
        /// </remarks>
        /// <param name="id">id of the tenannt to return</param>
        /// <returns>TenantApiOkResponse</returns>
        TenantApiOkResponse GetTenantById (string id);
        
        /// <summary>
        /// Return tenant matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the tenant matching id in the collection
        /// </remarks>
        /// <param name="id">id of the tenannt to return</param>
        /// <returns>ApiResponse of TenantApiOkResponse</returns>
        ApiResponse<TenantApiOkResponse> GetTenantByIdWithHttpInfo (string id);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Gets the List of all Tenants
        /// </summary>
        /// <remarks>
        /// Gets the List of all Tenants
        /// </remarks>
        /// <returns>Task of TenantIListApiOkResponse</returns>
        System.Threading.Tasks.Task<TenantIListApiOkResponse> ApiV1TenantsGetAsync ();
        
        /// <summary>
        /// Gets the List of all Tenants
        /// </summary>
        /// <remarks>
        /// Gets the List of all Tenants
        /// </remarks>
        /// <returns>Task of ApiResponse (TenantIListApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<TenantIListApiOkResponse>> ApiV1TenantsGetAsyncWithHttpInfo ();
        /// <summary>
        /// Delete Tenant by Id
        /// </summary>
        /// <remarks>
        /// The Tenant with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the tenant to delete</param>
        /// <returns>Task of ModelApiResponse</returns>
        System.Threading.Tasks.Task<ModelApiResponse> ApiV1TenantsIdDeleteAsync (string id);
        
        /// <summary>
        /// Delete Tenant by Id
        /// </summary>
        /// <remarks>
        /// The Tenant with the provided id will be deleted
        /// </remarks>
        /// <param name="id">Id of the tenant to delete</param>
        /// <returns>Task of ApiResponse (ModelApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ModelApiResponse>> ApiV1TenantsIdDeleteAsyncWithHttpInfo (string id);
        /// <summary>
        /// Update tenant by id
        /// </summary>
        /// <remarks>
        /// The tenant with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task ApiV1TenantsIdPutAsync (string id, UpdateTenant body = null);

        /// <summary>
        /// Update tenant by id
        /// </summary>
        /// <remarks>
        /// The tenant with the provided id should be updated
        /// </remarks>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ApiV1TenantsIdPutAsyncWithHttpInfo (string id, UpdateTenant body = null);
        /// <summary>
        /// Add New Tenant
        /// </summary>
        /// <remarks>
        /// New tenant should be added
        /// </remarks>
        /// <returns>Task of AddTenantResponseApiOkResponse</returns>
        System.Threading.Tasks.Task<AddTenantResponseApiOkResponse> ApiV1TenantsPostAsync (NewTenant body = null);
        
        /// <summary>
        /// Add New Tenant
        /// </summary>
        /// <remarks>
        /// New tenant should be added
        /// </remarks>
        /// <returns>Task of ApiResponse (AddTenantResponseApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<AddTenantResponseApiOkResponse>> ApiV1TenantsPostAsyncWithHttpInfo (NewTenant body = null);
        /// <summary>
        /// Return tenant matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the tenant matching id in the collection
        /// </remarks>
        /// <param name="id">id of the tenannt to return</param>
        /// <returns>Task of TenantApiOkResponse</returns>
        System.Threading.Tasks.Task<TenantApiOkResponse> GetTenantByIdAsync (string id);
        
        /// <summary>
        /// Return tenant matching id in the collection
        /// </summary>
        /// <remarks>
        /// Return the tenant matching id in the collection
        /// </remarks>
        /// <param name="id">id of the tenannt to return</param>
        /// <returns>Task of ApiResponse (TenantApiOkResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<TenantApiOkResponse>> GetTenantByIdAsyncWithHttpInfo (string id);
        #endregion Asynchronous Operations
    }
  
}
