// The rest of the generated REST client of the access-control server (Client.cs holds one fragment
// of it): its construction, the request plumbing the fragment calls (BaseUrl, _httpClient,
// _settings, PrepareRequest, ReadObjectResponseAsync, ConvertToString) and the endpoints that
// 051's session and 024's badge editor call. Every endpoint sends the session token header set by
// SetSessionToken, answers 200 with its model, 202 with a queued task and anything else with Error.
namespace Elrevex
{
    using System = global::System;

    public partial class Client
    {
        private System.Net.Http.HttpClient _httpClient;
        private System.Lazy<Newtonsoft.Json.JsonSerializerSettings> _settings;
        private string _sessionToken;

        public Client(System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
            _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(() => new Newtonsoft.Json.JsonSerializerSettings());
        }

        public string BaseUrl { get; set; }

        /// <summary>The token of a logged-in session, sent with every later request.</summary>
        public void SetSessionToken(string token) { _sessionToken = token; }

        private void PrepareRequest(System.Net.Http.HttpClient client, System.Net.Http.HttpRequestMessage request, string url)
        {
            request.Headers.Remove("Session-Token");
            if (!string.IsNullOrEmpty(_sessionToken))
                request.Headers.Add("Session-Token", _sessionToken);
            request.Headers.Remove("Application-Id");
            request.Headers.Add("Application-Id", QuadeDor.APIUtils.APPLICATION_ID);
        }

        protected struct ObjectResponseResult<T>
        {
            public ObjectResponseResult(T responseObject, string responseText)
            {
                Object = responseObject;
                Text = responseText;
            }

            public T Object { get; }
            public string Text { get; }
        }

        protected virtual async System.Threading.Tasks.Task<ObjectResponseResult<T>> ReadObjectResponseAsync<T>(System.Net.Http.HttpResponseMessage response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers)
        {
            if (response == null || response.Content == null)
                return new ObjectResponseResult<T>(default(T), string.Empty);
            var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            try
            {
                return new ObjectResponseResult<T>(Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseText, _settings.Value), responseText);
            }
            catch (Newtonsoft.Json.JsonException exception)
            {
                throw new ElrevexOnGuard("Could not deserialize the response body string as " + typeof(T).FullName + ".", (int)response.StatusCode, responseText, headers, exception);
            }
        }

        private string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null) return "";
            if (value is bool) return System.Convert.ToString((bool)value, cultureInfo).ToLowerInvariant();
            if (value is System.Enum) return value.ToString();
            return System.Convert.ToString(value, cultureInfo);
        }

        /// <summary>Builds "BaseUrl/path?name=value&..." from the non-null values.</summary>
        private string buildUrl(string path, params object[] query)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(path).Append("?");
            for (int i = 0; i + 1 < query.Length; i += 2)
            {
                if (query[i + 1] == null) continue;
                urlBuilder_.Append(System.Uri.EscapeDataString((string)query[i]) + "=").Append(System.Uri.EscapeDataString(ConvertToString(query[i + 1], System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            urlBuilder_.Length--;
            return urlBuilder_.ToString();
        }

        private async System.Threading.Tasks.Task<T> sendAsync<T>(string method, string url, object body, System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                if (body != null)
                {
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                }
                request_.Method = new System.Net.Http.HttpMethod(method);
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                request_.RequestUri = new System.Uri(url, System.UriKind.RelativeOrAbsolute);
                PrepareRequest(client_, request_, url);

                var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try
                {
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, _ => _.Key, _ => _.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == "200")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<T>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "202")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<NewQueuedTask>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<NewQueuedTask>("Queued task", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Error>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<Error>("Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }

        /// <summary>Logs in; the answer holds the session token.</summary>
        public System.Threading.Tasks.Task<Authentication> AddAuthenticationAsync(Credentials credentials, string version)
        {
            if (credentials == null) throw new System.ArgumentNullException("credentials");
            return sendAsync<Authentication>("POST", buildUrl("/authentication", "version", version), credentials, System.Threading.CancellationToken.None);
        }

        /// <summary>Ends the session of the token set.</summary>
        public System.Threading.Tasks.Task<SharedResponseDefinition> DeleteAuthenticationAsync(string version)
        {
            return sendAsync<SharedResponseDefinition>("DELETE", buildUrl("/authentication", "version", version), null, System.Threading.CancellationToken.None);
        }

        /// <summary>Extends the session of the token set.</summary>
        public System.Threading.Tasks.Task<KeepAlive> ModifyAuthenticationAsync(string version)
        {
            return sendAsync<KeepAlive>("PUT", buildUrl("/authentication", "version", version), null, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<PagedInstances> GetInstancesAsync(string type_name, string filter, int? page_number, int? page_size, string order_by, string version)
        {
            if (type_name == null) throw new System.ArgumentNullException("type_name");
            return sendAsync<PagedInstances>("GET", buildUrl("/instances", "type_name", type_name, "filter", filter, "page_number", page_number, "page_size", page_size, "order_by", order_by, "version", version), null, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<Response9> GetCountAsync(string type_name, string filter, string version)
        {
            if (type_name == null) throw new System.ArgumentNullException("type_name");
            return sendAsync<Response9>("GET", buildUrl("/count", "type_name", type_name, "filter", filter, "version", version), null, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<Type> GetTypeAsync(string type_name, string version)
        {
            return sendAsync<Type>("GET", buildUrl("/type", "type_name", type_name, "version", version), null, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<ExecuteMethodResults> ExecuteMethodAsync(string type_name, string method_name, ExecuteMethodParameters parameters, string version)
        {
            return sendAsync<ExecuteMethodResults>("POST", buildUrl("/execute_method", "type_name", type_name, "method_name", method_name, "version", version), parameters, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<Instance> AddInstanceAsync(string type_name, InstanceDefinition instance, string version)
        {
            return sendAsync<Instance>("POST", buildUrl("/instances", "type_name", type_name, "version", version), instance, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<Instance> ModifyInstanceAsync(string type_name, InstanceDefinition instance, string version)
        {
            return sendAsync<Instance>("PUT", buildUrl("/instances", "type_name", type_name, "version", version), instance, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<SharedResponseDefinition> DeleteInstanceAsync(string type_name, InstanceDefinition instance, string version)
        {
            return sendAsync<SharedResponseDefinition>("DELETE", buildUrl("/instances", "type_name", type_name, "version", version), instance, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<SharedResponseDefinition> ModifyAccessLevelAsync(int id, AccessLevel access_level, string version)
        {
            return sendAsync<SharedResponseDefinition>("PUT", buildUrl("/access_levels/" + id, "version", version), access_level, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<CardholderOptions> GetCardholderSettingsAsync(string fields, string version)
        {
            return sendAsync<CardholderOptions>("GET", buildUrl("/cardholder_settings", "fields", fields, "version", version), null, System.Threading.CancellationToken.None);
        }

        public System.Threading.Tasks.Task<SharedResponseDefinition> DeleteManagedAccessLevelsAsync(string id, Levels2 levels, string version, bool? queue, System.Threading.CancellationToken cancellationToken)
        {
            if (id == null) throw new System.ArgumentNullException("id");
            if (levels == null) throw new System.ArgumentNullException("levels");
            return sendAsync<SharedResponseDefinition>("DELETE", buildUrl("/user/" + System.Uri.EscapeDataString(id) + "/managed_access_levels", "version", version, "queue", queue), levels, cancellationToken);
        }
    }
}
