using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;


namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class AdminApi : IAdminApi, IApiAccessor
    {
        /// <summary>
        /// Send a list of identifier forward rules to Access Engine and get back a list of links with forwarding rule ids 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="body"></param>
        /// <returns>ForwardLinkIdResultArray</returns>
        public IO.Swagger.Client.ApiResponse <ForwardLinkIdResultArray> ForwardItemsLinkPostWithHttpInfo (ForwardRuleListLink body)
        {
            
            
                        // verify the required parameter 'body' is set
                        if (body == null)
                        throw new IO.Swagger.Client.ApiException(400, "Missing required parameter 'body' when calling AdminApi->ForwardItemsLinkPost");
            
                        
               var path = "/forward/items/link";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // The headers start as a copy of Configuration.DefaultHeader, so the Accept and
               // Authorization entries added below stay with this call and never change the shared
               // defaults.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
                   "application/json"
               };
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Dictionary.Add throws ArgumentException if the key is already there, so
               // DefaultHeader must not hold an "Accept" entry or every call through this method
               // fails before sending.
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

               if (body != null && body.GetType() != typeof(byte[]))
               {
                   postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
               }
               else
               {
                   postBody = body; // byte array
               }

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // The indexer is used instead of Add, so a bearer token replaces any
                    // "Authorization" entry copied from DefaultHeader. With a null or empty
                    // AccessToken nothing is written, and the request goes out with whatever
                    // DefaultHeader holds, possibly no Authorization at all.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path, 
                   Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // The status code is read before the exception check, so the returned ApiResponse
               // carries it even when ExceptionFactory is null or returns null for an error
               // status.
               int statusCode = (int) response.StatusCode;

               // Errors are raised only through ExceptionFactory. If it is null, or returns null
               // for this response, a failed call goes on to deserialization and returns normally
               // with whatever Data that yields.
               if (ExceptionFactory != null)
               {
                   // The operation name passed here is what the factory sees, so it must stay in
                   // step with the method name if the method is renamed.
                   Exception exception = ExceptionFactory("ForwardItemsLinkPost", response);
                   if (exception != null) throw exception;
               }
               

               // Repeated response headers are folded into one comma-joined string per name, for
               // example two values "a" and "b" give "a,b". ToDictionary throws ArgumentException
               // if the header collection lists the same name twice as separate entries.
               return new IO.Swagger.Client.ApiResponse<ForwardLinkIdResultArray>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                    (ForwardLinkIdResultArray) Configuration.ApiClient.Deserialize(response, typeof(ForwardLinkIdResultArray)));
            
        }

              /// <summary>
        /// Send a list of identifier forward rules to Access Engine and get back a list of links with forwarding rule ids 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="body"></param>
        /// <returns>Task of ForwardLinkIdResultArray</returns>
        public async System.Threading.Tasks.Task<ForwardLinkIdResultArray> ForwardItemsLinkPostAsync (ForwardRuleListLink body)
        {
             // Only Data is handed back, so the status code and headers of the response are
             // dropped. Callers that need them should use ForwardItemsLinkPostAsyncWithHttpInfo.
             ApiResponse<ForwardLinkIdResultArray> localVarResponse = await ForwardItemsLinkPostAsyncWithHttpInfo(body);
             return localVarResponse.Data;

        }

              /// <summary>
        /// Send a list of identifier forward rules to Access Engine and get back a list of links with forwarding rule ids 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ForwardLinkIdResultArray)</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<ForwardLinkIdResultArray>> ForwardItemsLinkPostAsyncWithHttpInfo (ForwardRuleListLink body)
        {
            
            
                        // verify the required parameter 'body' is set
                        if (body == null)
                        throw new IO.Swagger.Client.ApiException(400, "Missing required parameter 'body' when calling AdminApi->ForwardItemsLinkPost");
            
                        
               var path = "/forward/items/link";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // This is a copy of DefaultHeader, so adding Accept or Authorization here never
               // leaks into other requests.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
                   "application/json"
               };
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Add throws if DefaultHeader already contains "Accept". This is the same rule as
               // in the synchronous variant.
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

               if (body != null && body.GetType() != typeof(byte[]))
               {
                   postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
               }
               else
               {
                   postBody = body; // byte array
               }

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // This overwrites any default Authorization entry. An empty or null
                    // AccessToken leaves the defaults untouched.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path, 
                   Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // This is captured for the returned ApiResponse whether or not the call succeeded.
               int statusCode = (int) response.StatusCode;

               // Without an ExceptionFactory, or with one that returns null, HTTP errors do not
               // throw here and the method returns normally with the error status.
               if (ExceptionFactory != null)
               {
                   // The name must match the synchronous variant so the factory treats both paths
                   // alike.
                   Exception exception = ExceptionFactory("ForwardItemsLinkPost", response);
                   if (exception != null) throw exception;
               }
               

               // Header values with the same name are joined with ",". Duplicate header names in
               // the collection would make ToDictionary throw.
               return new IO.Swagger.Client.ApiResponse<ForwardLinkIdResultArray>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                   (ForwardLinkIdResultArray) Configuration.ApiClient.Deserialize(response, typeof(ForwardLinkIdResultArray)));
            
        }

        /// <summary>
        /// Returns identifier item data by its Identifier number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>IdentifierList</returns>
        public IO.Swagger.Model.IdentifierList GetAccessIdentifierItems (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
             // This returns only the deserialized list, so status code and headers are discarded.
             // Use GetAccessIdentifierItemsWithHttpInfo to inspect them.
             ApiResponse< IO.Swagger.Model.IdentifierList > localVarResponse = GetAccessIdentifierItemsWithHttpInfo(limit, pageNumber, sortField, sortType, filter);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Returns identifier item data by its Identifier number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>ApiResponse (IdentifierList)</returns>
        public IO.Swagger.Client.ApiResponse< IO.Swagger.Model.IdentifierList > GetAccessIdentifierItemsWithHttpInfo (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
            
            
                        
               var path = "/access/identifier/items";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // The headers are copied from DefaultHeader so per-call additions stay local to
               // this request.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
               };
               // The list of content types is empty because this GET sends no body. postBody stays
               // null throughout.
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Add throws ArgumentException when DefaultHeader already has "Accept".
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

                 // Each query parameter is added only when non-null, so an omitted argument leaves
                 // the key out entirely and the server default applies. Parameters are appended in
                 // this fixed order: limit, page_number, sort_field, sort_type, filter.
                 if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
 if (pageNumber != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "page_number", pageNumber)); // query parameter
 // The check is for null only, so an empty sortField or sortType string is still sent as a key
 // with an empty value.
 if (sortField != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_field", sortField)); // query parameter
 if (sortType != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_type", sortType)); // query parameter
 // The filter object is turned into query pairs by ApiClient.ParameterToKeyValuePairs. AddRange
 // appends every pair it returns, and an empty result adds nothing.
 if (filter != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "filter", filter)); // query parameter
                                    
                                 

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // A non-empty token overwrites any default Authorization header. An empty
                    // token leaves the defaults as they are.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path, 
                   Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // This is kept for the returned ApiResponse even when the request failed.
               int statusCode = (int) response.StatusCode;

               // Errors throw only if ExceptionFactory is set and returns an exception for this
               // response. Otherwise the error response is deserialized and returned.
               if (ExceptionFactory != null)
               {
                   Exception exception = ExceptionFactory("GetAccessIdentifierItems", response);
                   if (exception != null) throw exception;
               }
               

               // Headers become one entry per name with values joined by ",". Duplicate names in
               // the collection would throw.
               return new IO.Swagger.Client.ApiResponse<IO.Swagger.Model.IdentifierList>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                    (IO.Swagger.Model.IdentifierList) Configuration.ApiClient.Deserialize(response, typeof(IO.Swagger.Model.IdentifierList)));
            
        }

              /// <summary>
        /// Returns identifier item data by its Identifier number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>Task of IdentifierList</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Model.IdentifierList> GetAccessIdentifierItemsAsync (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
             // Only Data is returned, and status and headers are dropped.
             ApiResponse<IO.Swagger.Model.IdentifierList> localVarResponse = await GetAccessIdentifierItemsAsyncWithHttpInfo(limit, pageNumber, sortField, sortType, filter);
             return localVarResponse.Data;

        }

              /// <summary>
        /// Returns identifier item data by its Identifier number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>Task of ApiResponse (IdentifierList)</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<IO.Swagger.Model.IdentifierList>> GetAccessIdentifierItemsAsyncWithHttpInfo (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
            
            
                        
               var path = "/access/identifier/items";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // This is a local copy of DefaultHeader, the same as the synchronous variant.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
               };
               // No content types are listed because the GET carries no body.
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Add fails if "Accept" is already among the default headers.
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

                 // A null argument omits its key from the query. The order of keys matches the
                 // synchronous variant.
                 if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
 if (pageNumber != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "page_number", pageNumber)); // query parameter
 // Only null is skipped, so empty strings are sent as empty values.
 if (sortField != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_field", sortField)); // query parameter
 if (sortType != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_type", sortType)); // query parameter
 if (filter != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "filter", filter)); // query parameter
                                    
                                 

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // The token replaces any default Authorization entry and is skipped when
                    // empty.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path, 
                   Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // This is recorded for the response regardless of success.
               int statusCode = (int) response.StatusCode;

               // An HTTP error throws only through a non-null ExceptionFactory result.
               if (ExceptionFactory != null)
               {
                   Exception exception = ExceptionFactory("GetAccessIdentifierItems", response);
                   if (exception != null) throw exception;
               }
               

               // Headers with the same name are comma-joined. Duplicate names make ToDictionary
               // throw.
               return new IO.Swagger.Client.ApiResponse<IO.Swagger.Model.IdentifierList>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                   (IO.Swagger.Model.IdentifierList) Configuration.ApiClient.Deserialize(response, typeof(IO.Swagger.Model.IdentifierList)));
            
        }

        /// <summary>
        /// Returns links for identifier item by its Identifier\\* number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>IdentifierListLink</returns>
        public IO.Swagger.Model.IdentifierListLink GetAccessIdentifierItemsLink (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
             // This returns Data alone. The WithHttpInfo variant keeps status and headers.
             ApiResponse< IO.Swagger.Model.IdentifierListLink > localVarResponse = GetAccessIdentifierItemsLinkWithHttpInfo(limit, pageNumber, sortField, sortType, filter);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Returns links for identifier item by its Identifier\\* number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>ApiResponse (IdentifierListLink)</returns>
        public IO.Swagger.Client.ApiResponse< IO.Swagger.Model.IdentifierListLink > GetAccessIdentifierItemsLinkWithHttpInfo (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
            
            
                        
               var path = "/access/identifier/items/link";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // Copying DefaultHeader keeps this call's Accept and Authorization entries out of
               // the shared defaults.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
               };
               // This is an empty list because no request body is sent on this GET.
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Dictionary.Add throws if DefaultHeader already defines "Accept".
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

                 // Null arguments are left out of the query string, and the rest are appended in
                 // the order limit, page_number, sort_field, sort_type, filter.
                 if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
 if (pageNumber != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "page_number", pageNumber)); // query parameter
 // An empty sortField or sortType passes the null check and is sent as an empty value.
 if (sortField != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_field", sortField)); // query parameter
 if (sortType != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_type", sortType)); // query parameter
 if (filter != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "filter", filter)); // query parameter
                                    
                                 

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // This overrides a default Authorization header. A null or empty token sends
                    // only what the defaults provide.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path, 
                   Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // This is kept in the result even for error responses.
               int statusCode = (int) response.StatusCode;

               // Without a factory, or when it returns null, error responses are not thrown and
               // flow into deserialization.
               if (ExceptionFactory != null)
               {
                   // The operation name given to the factory must match this method's name.
                   Exception exception = ExceptionFactory("GetAccessIdentifierItemsLink", response);
                   if (exception != null) throw exception;
               }
               

               // Each header name maps to its values joined with ",". Duplicate names in the
               // collection would throw.
               return new IO.Swagger.Client.ApiResponse<IO.Swagger.Model.IdentifierListLink>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                    (IO.Swagger.Model.IdentifierListLink) Configuration.ApiClient.Deserialize(response, typeof(IO.Swagger.Model.IdentifierListLink)));
            
        }

              /// <summary>
        /// Returns links for identifier item by its Identifier\\* number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>Task of IdentifierListLink</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Model.IdentifierListLink> GetAccessIdentifierItemsLinkAsync (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
             // Status code and headers are discarded here.
             ApiResponse<IO.Swagger.Model.IdentifierListLink> localVarResponse = await GetAccessIdentifierItemsLinkAsyncWithHttpInfo(limit, pageNumber, sortField, sortType, filter);
             return localVarResponse.Data;

        }

              /// <summary>
        /// Returns links for identifier item by its Identifier\\* number list 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>Task of ApiResponse (IdentifierListLink)</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<IO.Swagger.Model.IdentifierListLink>> GetAccessIdentifierItemsLinkAsyncWithHttpInfo (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, IdentifierRequestFilterOptions filter = null)
        {
            
            
                        
               var path = "/access/identifier/items/link";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // This is a per-call copy of the default headers.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
               };
               // Nothing is listed because there is no body on this GET.
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Add throws when "Accept" already exists in DefaultHeader.
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

                 // Only non-null arguments become query keys, in the same order as the synchronous
                 // variant.
                 if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
 if (pageNumber != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "page_number", pageNumber)); // query parameter
 // Empty strings are still sent, because only null is filtered out.
 if (sortField != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_field", sortField)); // query parameter
 if (sortType != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_type", sortType)); // query parameter
 if (filter != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "filter", filter)); // query parameter
                                    
                                 

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // The token overwrites any default Authorization entry and is skipped when
                    // empty.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path, 
                   Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // This is recorded for the result whether the call succeeded or not.
               int statusCode = (int) response.StatusCode;

               // Errors surface only if ExceptionFactory yields an exception.
               if (ExceptionFactory != null)
               {
                   Exception exception = ExceptionFactory("GetAccessIdentifierItemsLink", response);
                   if (exception != null) throw exception;
               }
               

               // Repeated values are comma-joined. Duplicate header names would make ToDictionary
               // throw.
               return new IO.Swagger.Client.ApiResponse<IO.Swagger.Model.IdentifierListLink>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                   (IO.Swagger.Model.IdentifierListLink) Configuration.ApiClient.Deserialize(response, typeof(IO.Swagger.Model.IdentifierListLink)));
            
        }

        /// <summary>
        /// Returns link items for identifier time profiles 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>TimeProfileListLink</returns>
        public IO.Swagger.Model.TimeProfileListLink GetAccessTimeprofileItemsLink (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, TimeProfileRequestFilterOptions filter = null)
        {
             // Only the deserialized list is returned, and status and headers are dropped.
             ApiResponse< IO.Swagger.Model.TimeProfileListLink > localVarResponse = GetAccessTimeprofileItemsLinkWithHttpInfo(limit, pageNumber, sortField, sortType, filter);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Returns link items for identifier time profiles 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>ApiResponse (TimeProfileListLink)</returns>
        public IO.Swagger.Client.ApiResponse< IO.Swagger.Model.TimeProfileListLink > GetAccessTimeprofileItemsLinkWithHttpInfo (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, TimeProfileRequestFilterOptions filter = null)
        {
            
            
                        
               var path = "/access/timeprofile/items/link";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // The default headers are copied so changes stay local to this request.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
               };
               // No content types are listed because this GET sends no body.
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Add throws if DefaultHeader already carries "Accept".
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

                 // Null arguments are omitted from the query, and the keys follow the fixed order
                 // limit, page_number, sort_field, sort_type, filter. The filter here is a
                 // TimeProfileRequestFilterOptions and is expanded by ParameterToKeyValuePairs.
                 if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
 if (pageNumber != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "page_number", pageNumber)); // query parameter
 // An empty sortField or sortType is not null, so it is sent with an empty value.
 if (sortField != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_field", sortField)); // query parameter
 if (sortType != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_type", sortType)); // query parameter
 if (filter != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "filter", filter)); // query parameter
                                    
                                 

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // This replaces any default Authorization entry, and nothing is set for a null
                    // or empty token.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path, 
                   Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // This is kept for the returned response even on failure.
               int statusCode = (int) response.StatusCode;

               // Failed requests throw only when the factory returns an exception. Otherwise they
               // are returned with deserialized Data.
               if (ExceptionFactory != null)
               {
                   // The name given to the factory identifies this operation and should follow any
                   // rename.
                   Exception exception = ExceptionFactory("GetAccessTimeprofileItemsLink", response);
                   if (exception != null) throw exception;
               }
               

               // Values for one header name are joined with ",". Duplicate names would throw.
               return new IO.Swagger.Client.ApiResponse<IO.Swagger.Model.TimeProfileListLink>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                    (IO.Swagger.Model.TimeProfileListLink) Configuration.ApiClient.Deserialize(response, typeof(IO.Swagger.Model.TimeProfileListLink)));
            
        }

              /// <summary>
        /// Returns link items for identifier time profiles 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>Task of TimeProfileListLink</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Model.TimeProfileListLink> GetAccessTimeprofileItemsLinkAsync (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, TimeProfileRequestFilterOptions filter = null)
        {
             // Status and headers are discarded, and only Data is returned.
             ApiResponse<IO.Swagger.Model.TimeProfileListLink> localVarResponse = await GetAccessTimeprofileItemsLinkAsyncWithHttpInfo(limit, pageNumber, sortField, sortType, filter);
             return localVarResponse.Data;

        }

              /// <summary>
        /// Returns link items for identifier time profiles 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>Task of ApiResponse (TimeProfileListLink)</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<IO.Swagger.Model.TimeProfileListLink>> GetAccessTimeprofileItemsLinkAsyncWithHttpInfo (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, TimeProfileRequestFilterOptions filter = null)
        {
            
            
                        
               var path = "/access/timeprofile/items/link";
               var pathParams = new Dictionary<String, String>();
               var queryParams = new List<KeyValuePair<String, String>>();
               // This is a per-call copy of DefaultHeader.
               var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
               var formParams = new Dictionary<String, String>();
               var fileParams = new Dictionary<String, FileParameter>();
               Object postBody = null;

               // to determine the Content-Type header
               string[] httpContentTypes = new string[] {
               };
               // The list is empty because this GET carries no body.
               string httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

               // to determine the Accept header
               string[] httpHeaderAccepts = new string[] {
                   "application/json"
               };
               string httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
               // Add throws when DefaultHeader already contains "Accept".
               if (httpHeaderAccept != null)
                   headerParams.Add("Accept", httpHeaderAccept);

                 // Non-null arguments only, in the same key order as the synchronous variant.
                 if (limit != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "limit", limit)); // query parameter
 if (pageNumber != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "page_number", pageNumber)); // query parameter
 // Empty strings are still sent because only null is skipped.
 if (sortField != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_field", sortField)); // query parameter
 if (sortType != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "sort_type", sortType)); // query parameter
 if (filter != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "filter", filter)); // query parameter
                                    
                                 

               // authentication (ApiKeyHeader) required
                if (!String.IsNullOrEmpty(Configuration.AccessToken))
                {
                    // The token overrides a default Authorization header and is skipped when
                    // empty.
                    headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
                }
               

               // make the HTTP request
               IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path, 
                   Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                   pathParams, httpContentType);

               // This is kept for the result regardless of outcome.
               int statusCode = (int) response.StatusCode;

               // Error responses throw only through a non-null factory result.
               if (ExceptionFactory != null)
               {
                   Exception exception = ExceptionFactory("GetAccessTimeprofileItemsLink", response);
                   if (exception != null) throw exception;
               }
               

               // Header values are comma-joined per name. Duplicate names would throw.
               return new IO.Swagger.Client.ApiResponse<IO.Swagger.Model.TimeProfileListLink>(statusCode,
                   response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                   (IO.Swagger.Model.TimeProfileListLink) Configuration.ApiClient.Deserialize(response, typeof(IO.Swagger.Model.TimeProfileListLink)));
            
        }

        /// <summary>
        /// Returns link items for apartment 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
                /// <param name="limit">Max number of items to be returned (optional)</param>
                /// <param name="pageNumber">Number of page to be displayed according to limit (optional)</param>
                /// <param name="sortField">Field to be used for sortering (optional)</param>
                /// <param name="sortType">Sort ascending or descending (optional)</param>
                /// <param name="filter">Adding filter to the search (optional)</param>
        /// <returns>ApartmentListLink</returns>
        public IO.Swagger.Model.ApartmentListLink GetApartmentItemsLink (int? limit = null, int? pageNumber = null, string sortField = null, string sortType = null, ApartmentRequestFilterOptions filter = null)
        {
             // This returns only Data. The filter is an ApartmentRequestFilterOptions and passes
             // straight through to the WithHttpInfo variant.
             ApiResponse< IO.Swagger.Model.ApartmentListLink > localVarResponse = GetApartmentItemsLinkWithHttpInfo(limit, pageNumber, sortField, sortType, filter);
             return localVarResponse.Data;
        }
    }
}
