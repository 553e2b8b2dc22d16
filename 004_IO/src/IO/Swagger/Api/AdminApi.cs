/*
 * Wraps HTTP calls for a desktop wallpaper, desktop weather and forwarding-rule links, all sent
 * through Configuration.ApiClient. The plain and Async wrappers delegate to a WithHttpInfo
 * counterpart and return only its Data, or return nothing when the operation has no result model.
 * The WithHttpInfo methods do the real work: they build fresh parameter collections and copy
 * Configuration.DefaultHeader. They then add Accept and an optional Bearer Authorization header,
 * serialize any request body, and call CallApi or CallApiAsync. The response then goes to
 * ExceptionFactory when one is set, which may turn it into a thrown exception; otherwise it is
 * wrapped with its numeric status, its headers flattened into a dictionary and, for typed results,
 * a deserialized model. The shared state these methods read is Configuration (default headers,
 * access token, client) and ExceptionFactory; each call builds its own collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;

namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class AdminApi : IAdminApi
    {
        /// <summary>
        /// 更改屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns></returns>

        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<Object>> DesktopWallpaperDeleteAsyncWithHttpInfo ()
        {

            // DELETE on the wallpaper path sends no body and no query, form, file or path values,
            // so every collection below stays empty and postBody stays null.
            var path = "/desktop/wallpaper";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            // Copying Configuration.DefaultHeader into a new dictionary lets this call add Accept
            // and Authorization without changing the shared defaults that later calls start from.
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] contentTypes = new String[] {
            };
            // The empty list is passed as is; whatever SelectHeaderContentType returns for it
            // reaches CallApiAsync as contentType, even though no body is sent.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            // SelectHeaderAccept may return null, and the check below then leaves the request with
            // no Accept header at all.
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            // Add, unlike the indexer used for Authorization, throws ArgumentException if the
            // copied defaults already hold an "Accept" key.
            if (accept != null)
                headerParams.Add("Accept", accept);


            // A null or empty token leaves any Authorization copied from DefaultHeader untouched;
            // a non-empty one overwrites it through the indexer, so token "abc" yields the value
            // "Bearer abc".
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path,
                Method.DELETE, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // The HttpStatusCode enum is cast to its number, so NotFound becomes 404; nothing at
            // this point treats a status as an error.
            int statusCode = (int)response.StatusCode;

            // With no ExceptionFactory set, an error status does not throw here; the caller
            // receives an ApiResponse carrying that status instead.
            if (ExceptionFactory != null)
            {
                // The operation name lets one factory tell calls apart; a null return means the
                // response is accepted and processing continues.
                Exception exception = ExceptionFactory("DesktopWallpaperDelete", response);
                if (exception != null) throw exception;
            }

            // Headers are folded into a dictionary keyed by name, so a response repeating a header
            // name makes ToDictionary throw; Data is null because this DELETE reads back no model.
            return new IO.Swagger.Client.ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);
            
        }

        /// <summary>
        /// 获取屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ImageUrl</returns>
        public ImageUrl DesktopWallpaperGet ()
        {
             // Only the deserialized body is returned; status and headers are dropped, and any
             // exception from the WithHttpInfo call propagates unchanged.
             ApiResponse<ImageUrl> localVarResponse = DesktopWallpaperGetWithHttpInfo();
             return localVarResponse.Data;
        }

        /// <summary>
        /// 获取屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of ImageUrl</returns>
        public ApiResponse< ImageUrl > DesktopWallpaperGetWithHttpInfo ()
        {

            // This GET builds the same empty collections as the wallpaper DELETE; only the HTTP
            // method and the deserialized result differ.
            var path = "/desktop/wallpaper";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            // A per-call copy, so the Accept and Authorization entries added below never end up in
            // Configuration.DefaultHeader.
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] contentTypes = new String[] {
            };
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            // The only offered Accept type is application/json, matching the ImageUrl that
            // Deserialize is asked for below.
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // The token is read on every call, so changing Configuration.AccessToken between calls
            // takes effect on the next request.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path,
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // CallApi returns the finished response synchronously, so the status is available here
            // without awaiting.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // Both the sync and async variants pass the same name, so a factory handles them
                // as one operation.
                Exception exception = ExceptionFactory("DesktopWallpaperGet", response);
                if (exception != null) throw exception;
            }

            // Deserialize receives the whole response together with the target type; its result is
            // cast to ImageUrl and becomes Data, which DesktopWallpaperGet returns.
            return new ApiResponse<ImageUrl>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (ImageUrl) Configuration.ApiClient.Deserialize(response, typeof(ImageUrl)));
            
        }

        /// <summary>
        /// 获取屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ImageUrl</returns>
        public async System.Threading.Tasks.Task<ImageUrl> DesktopWallpaperGetAsync ()
        {
             // Awaits the async WithHttpInfo variant and unwraps Data, mirroring the synchronous
             // DesktopWallpaperGet.
             ApiResponse<ImageUrl> localVarResponse = await DesktopWallpaperGetAsyncWithHttpInfo();
             return localVarResponse.Data;

        }

        /// <summary>
        /// 获取屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (ImageUrl)</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<ImageUrl>> DesktopWallpaperGetAsyncWithHttpInfo ()
        {

            // Same request as DesktopWallpaperGetWithHttpInfo, but it is sent through CallApiAsync
            // and awaited, so the calling thread is not held while it runs.
            var path = "/desktop/wallpaper";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] contentTypes = new String[] {
            };
            // The empty content-type list behaves as in the other bodiless requests; the result
            // goes to the call unchanged.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            // As in the other methods, a null result skips the Accept header rather than adding an
            // empty one.
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // A non-empty token replaces any default Authorization value; an empty one sends
            // whatever the defaults held.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path,
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // Read after the await completes, so the status reflects the finished response.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The factory runs before deserialization, so a thrown exception means no ImageUrl
                // is built.
                Exception exception = ExceptionFactory("DesktopWallpaperGet", response);
                if (exception != null) throw exception;
            }

            // The cast result is stored as Data; DesktopWallpaperGetAsync hands only that back to
            // its caller.
            return new IO.Swagger.Client.ApiResponse<ImageUrl>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (ImageUrl) Configuration.ApiClient.Deserialize(response, typeof(ImageUrl)));
            
        }

        /// <summary>
        /// 设置屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns></returns>
        public void DesktopWallpaperPost (Object body)
        {
             // The ApiResponse is discarded; the call matters for its effect on the server and for
             // any exception raised, including the 400 ApiException thrown for a null body.
             DesktopWallpaperPostWithHttpInfo(body);
        }

        /// <summary>
        /// 设置屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> DesktopWallpaperPostWithHttpInfo (Object body)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling AdminApi->DesktopWallpaperPost");


            // The null check above has already thrown for a missing body, so from here body is
            // non-null and the request is always built with one.
            var path = "/desktop/wallpaper";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            // postBody starts null and is filled by the byte-array check below.
            Object postBody = null;

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            // Accept is chosen before Content-Type here; the order does not matter, since both
            // only feed headerParams and contentType.
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // to determine the Content-Type header
            String[] contentTypes = new String[] {
                "application/octet-stream"
            };
            // application/octet-stream is the only content type offered, and it is used whether
            // the body is raw bytes or the output of Serialize.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // Since body is non-null here, the branch depends only on its runtime type: an exact
            // byte[] is sent untouched, while any other object, such as a string or a model, goes
            // through Serialize first.
            if (body != null && body.GetType() != typeof(byte[]))
            {
                postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                // Raw bytes skip serialization, so image data reaches the request exactly as the
                // caller supplied it.
                postBody = body; // byte array
            }

            // Authorization is added after the body is prepared; it depends only on the token, not
            // on the body.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path,
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // The synchronous CallApi has already finished, so the status can be read directly.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // An error status only becomes an exception if the factory returns one for this
                // operation name.
                Exception exception = ExceptionFactory("DesktopWallpaperPost", response);
                if (exception != null) throw exception;
            }

            // No model is read back for this POST, so Data is null and only the status and headers
            // reach the caller.
            return new IO.Swagger.Client.ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);
            
        }

        /// <summary>
        /// 设置屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task DesktopWallpaperPostAsync (Object body)
        {
             // Awaits the ApiResponse and drops it, so callers observe only completion or an
             // exception.
             await DesktopWallpaperPostAsyncWithHttpInfo(body);

        }

        /// <summary>
        /// 设置屏幕背景图 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<Object>> DesktopWallpaperPostAsyncWithHttpInfo (Object body)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling AdminApi->DesktopWallpaperPost");


            // This is the async twin of DesktopWallpaperPostWithHttpInfo, with the same null
            // check, headers and body handling.
            var path = "/desktop/wallpaper";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            // Stays null only until the branch below assigns either the raw bytes or the
            // serialized object.
            Object postBody = null;

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // to determine the Content-Type header
            String[] contentTypes = new String[] {
                "application/octet-stream"
            };
            // Octet-stream again, so the server receives the same content type from the sync and
            // async posts.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // A byte[] argument is passed through untouched, while any other non-null object is
            // serialized before sending.
            if (body != null && body.GetType() != typeof(byte[]))
            {
                postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                // The bytes themselves become the request body, with no copy or encoding step
                // here.
                postBody = body; // byte array
            }

            // Same token rule as the other requests: if the token is empty, no Bearer header is
            // added.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path,
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // The numeric status is taken after the awaited call has finished.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The operation name matches the synchronous post, so one factory rule covers
                // both.
                Exception exception = ExceptionFactory("DesktopWallpaperPost", response);
                if (exception != null) throw exception;
            }

            // As with the synchronous post, no body is deserialized and Data is null.
            return new IO.Swagger.Client.ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);
            
        }

        /// <summary>
        /// 获取当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Weather</returns>
        public Weather DesktopWeatherGet ()
        {
             // Unwraps only the Weather model from the full response; status and headers are not
             // exposed.
             ApiResponse<Weather> localVarResponse = DesktopWeatherGetWithHttpInfo();
             return localVarResponse.Data;
        }

        /// <summary>
        /// 获取当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Weather</returns>
        public ApiResponse< Weather > DesktopWeatherGetWithHttpInfo ()
        {

            // The weather endpoint takes no parameters, so every collection stays empty for this
            // GET.
            var path = "/desktop/weather";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            // A fresh copy of the default headers, so this call's Accept and Authorization stay
            // local to it.
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] contentTypes = new String[] {
            };
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            // JSON is the only accepted type, since the body is deserialized into a Weather model
            // below.
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // An empty token sends the request without a Bearer header unless the defaults supply
            // one.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path,
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // The status is kept even on success, so callers of the WithHttpInfo form can inspect
            // it.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // A factory exception stops the method before any Weather object is deserialized.
                Exception exception = ExceptionFactory("DesktopWeatherGet", response);
                if (exception != null) throw exception;
            }

            // Deserialize converts the response into Weather, and that value is what
            // DesktopWeatherGet returns as Data.
            return new ApiResponse<Weather>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (Weather) Configuration.ApiClient.Deserialize(response, typeof(Weather)));
            
        }

        /// <summary>
        /// 获取当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of Weather</returns>
        public async System.Threading.Tasks.Task<Weather> DesktopWeatherGetAsync ()
        {
             // Awaits the async variant and returns only its Data, just as DesktopWeatherGet does
             // synchronously.
             ApiResponse<Weather> localVarResponse = await DesktopWeatherGetAsyncWithHttpInfo();
             return localVarResponse.Data;

        }

        /// <summary>
        /// 获取当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (Weather)</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<Weather>> DesktopWeatherGetAsyncWithHttpInfo ()
        {

            // Same request as the synchronous weather GET, sent through CallApiAsync instead of
            // CallApi.
            var path = "/desktop/weather";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] contentTypes = new String[] {
            };
            // With an empty list, contentType is whatever SelectHeaderContentType yields for no
            // candidates.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            // If this is null, the request carries no Accept header.
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // The Bearer prefix is added here, so AccessToken must hold the bare token.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path,
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // Taken after the await, once the response is complete.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // Returning null from the factory lets the method go on to deserialize.
                Exception exception = ExceptionFactory("DesktopWeatherGet", response);
                if (exception != null) throw exception;
            }

            // The deserialized Weather becomes Data for DesktopWeatherGetAsync to unwrap.
            return new IO.Swagger.Client.ApiResponse<Weather>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (Weather) Configuration.ApiClient.Deserialize(response, typeof(Weather)));
            
        }

        /// <summary>
        /// 更新当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns></returns>
        public void DesktopWeatherPost (Weather body)
        {
             // The ApiResponse is ignored; a null body still fails with a 400 ApiException before
             // any request is sent.
             DesktopWeatherPostWithHttpInfo(body);
        }

        /// <summary>
        /// 更新当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> DesktopWeatherPostWithHttpInfo (Weather body)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling AdminApi->DesktopWeatherPost");


            // Same path as the weather GET, but this POST carries the Weather model as its body.
            var path = "/desktop/weather";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // to determine the Content-Type header
            String[] contentTypes = new String[] {
                "application/json"
            };
            // JSON is the only content type offered for the Weather body.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // For a Weather argument the runtime type is never byte[], so the body always goes
            // through Serialize.
            if (body != null && body.GetType() != typeof(byte[]))
            {
                postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // The token is applied after serialization, so a Serialize failure raises its
            // exception before any header work.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path,
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // A completed synchronous response supplies the status here.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // Any exception the factory builds for this operation name is thrown before the
                // result is assembled.
                Exception exception = ExceptionFactory("DesktopWeatherPost", response);
                if (exception != null) throw exception;
            }

            // No model is deserialized for this POST, so the ApiResponse carries a null Data.
            return new IO.Swagger.Client.ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);
            
        }

        /// <summary>
        /// 更新当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task DesktopWeatherPostAsync (Weather body)
        {
             // Awaits the WithHttpInfo result and discards it, so callers see only completion or
             // failure.
             await DesktopWeatherPostAsyncWithHttpInfo(body);

        }

        /// <summary>
        /// 更新当前天气 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<Object>> DesktopWeatherPostAsyncWithHttpInfo (Weather body)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling AdminApi->DesktopWeatherPost");


            // This is the async twin of DesktopWeatherPostWithHttpInfo, with the same null check,
            // content type and serialization.
            var path = "/desktop/weather";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // to determine the Content-Type header
            String[] contentTypes = new String[] {
                "application/json"
            };
            // application/json is the only content type offered, matching the serialized Weather
            // body.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // body is a non-null Weather at this point, so the Serialize branch is the one that
            // runs.
            if (body != null && body.GetType() != typeof(byte[]))
            {
                postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // As in every method here, only a non-empty token adds or overwrites Authorization.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path,
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // The numeric status comes from the awaited response.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The same operation name as the synchronous weather post.
                Exception exception = ExceptionFactory("DesktopWeatherPost", response);
                if (exception != null) throw exception;
            }

            // Data is null; the caller learns the outcome only from the status and headers.
            return new IO.Swagger.Client.ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);
            
        }

        /// <summary>
        /// 删除转发规则 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>ForwardLinkIdResultArray</returns>
        public ForwardLinkIdResultArray ForwardItemsLinkDelete (ForwardRuleIdList body)
        {
             // Returns only the ForwardLinkIdResultArray produced by the WithHttpInfo call.
             ApiResponse<ForwardLinkIdResultArray> localVarResponse = ForwardItemsLinkDeleteWithHttpInfo(body);
             return localVarResponse.Data;
        }

        /// <summary>
        /// 删除转发规则 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ForwardLinkIdResultArray</returns>
        public ApiResponse< ForwardLinkIdResultArray > ForwardItemsLinkDeleteWithHttpInfo (ForwardRuleIdList body)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling AdminApi->ForwardItemsLinkDelete");


            // This DELETE, unlike the wallpaper DELETE, carries a JSON body holding the rule
            // identifiers.
            var path = "/forward/items/link";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // to determine the Content-Type header
            String[] contentTypes = new String[] {
                "application/json"
            };
            // JSON is offered because the ForwardRuleIdList body is serialized below.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // A ForwardRuleIdList is never a byte[], so it always goes through Serialize.
            if (body != null && body.GetType() != typeof(byte[]))
            {
                postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // The Bearer header is added only when a token is configured.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) Configuration.ApiClient.CallApi(path,
                Method.DELETE, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // The numeric status of the finished synchronous DELETE.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The factory sees the full response and can throw before the result array is
                // deserialized.
                Exception exception = ExceptionFactory("ForwardItemsLinkDelete", response);
                if (exception != null) throw exception;
            }

            // Unlike the wallpaper DELETE, this one reads back a model: Deserialize builds a
            // ForwardLinkIdResultArray, which becomes Data.
            return new IO.Swagger.Client.ApiResponse<ForwardLinkIdResultArray>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (ForwardLinkIdResultArray) Configuration.ApiClient.Deserialize(response, typeof(ForwardLinkIdResultArray)));
            
        }

        /// <summary>
        /// 删除转发规则 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of ForwardLinkIdResultArray</returns>
        public async System.Threading.Tasks.Task<ForwardLinkIdResultArray> ForwardItemsLinkDeleteAsync (ForwardRuleIdList body)
        {
             // Awaits the async DELETE and unwraps the result array from Data.
             ApiResponse<ForwardLinkIdResultArray> localVarResponse = await ForwardItemsLinkDeleteAsyncWithHttpInfo(body);
             return localVarResponse.Data;

        }

        /// <summary>
        /// 删除转发规则 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ForwardLinkIdResultArray)</returns>
        public async System.Threading.Tasks.Task<IO.Swagger.Client.ApiResponse<ForwardLinkIdResultArray>> ForwardItemsLinkDeleteAsyncWithHttpInfo (ForwardRuleIdList body)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling AdminApi->ForwardItemsLinkDelete");


            // Same DELETE with a JSON body as the synchronous version, but sent through
            // CallApiAsync.
            var path = "/forward/items/link";
            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Accept header
            string[] accepts = new string[] {
                "application/json"
            };
            // JSON is accepted, since the response is deserialized into ForwardLinkIdResultArray.
            String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null)
                headerParams.Add("Accept", accept);


            // to determine the Content-Type header
            String[] contentTypes = new String[] {
                "application/json"
            };
            // The request body is sent as JSON, the only content type offered.
            String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

            // The rule list is serialized; the byte-array path applies only to byte[] arguments.
            if (body != null && body.GetType() != typeof(byte[]))
            {
                postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // A non-empty token overwrites any Authorization value from the defaults.
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
                headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await Configuration.ApiClient.CallApiAsync(path,
                Method.DELETE, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, contentType);

            // Read after the awaited DELETE has finished.
            int statusCode = (int)response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The same operation name as the synchronous DELETE, so a factory treats both
                // alike.
                Exception exception = ExceptionFactory("ForwardItemsLinkDelete", response);
                if (exception != null) throw exception;
            }

            // The cast ForwardLinkIdResultArray is stored as Data for ForwardItemsLinkDeleteAsync
            // to return.
            return new IO.Swagger.Client.ApiResponse<ForwardLinkIdResultArray>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (ForwardLinkIdResultArray) Configuration.ApiClient.Deserialize(response, typeof(ForwardLinkIdResultArray)));
            
        }

        /// <summary>
        /// 查询转发规则 
        /// </summary>
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="body"></param>
        /// <returns>ForwardLinkIdResultArray</returns>
        public ForwardLinkIdResultArray ForwardItemsLinkPost (ForwardRuleListLink body)
        {
             // Delegates to ForwardItemsLinkPostWithHttpInfo and returns only the Data of its
             // ApiResponse, dropping status and headers.
             ApiResponse<ForwardLinkIdResultArray> localVarResponse = ForwardItemsLinkPostWithHttpInfo(body);
             return localVarResponse.Data;
        }
    }
}
