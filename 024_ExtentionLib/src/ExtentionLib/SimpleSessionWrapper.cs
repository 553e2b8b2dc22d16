/*
 * Adapts an Elrevex.Client to the IElrevexSession interface. Each method forwards to one client
 * call and passes APIUtils.API_VERSION. Property maps and key values are wrapped into the client's
 * request types on the way. The constructor must set up the base URL and session token first,
 * because every method relies on that shared client.
 */
#region using

using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using QuadeDor;

#endregion

namespace ExtentionLib
{
    class SimpleSessionWrapper : IElrevexSession
    {
        /// <summary>
        /// Created once in the constructor with its base URL and session token; every call on this
        /// wrapper goes through it.
        /// </summary>
        private Elrevex.Client _client;

        public Task<Elrevex.PagedInstances> GetInstancesAsync(string typeName, string filter = null, int? pageNumber = default(int?))
        {
            return _client.GetInstancesAsync(typeName, filter: filter, pageNumber: pageNumber, api_version: APIUtils.API_VERSION);
        }

        public Task<Elrevex.Response9> GetInstancesCountAsync(string typeName)
        {
            return _client.GetCountAsync(typeName, api_version: APIUtils.API_VERSION);
        }

        public Task<Elrevex.ExecuteMethodResults> ExecuteMethodAsync(string typeName, string methodName, object props, object prms = null)
        {
            // props travels as the property value map and prms as the input parameter map; prms
            // stays null when the caller omits it.
            return _client.ExecuteMethodAsync(typeName, methodName, new Elrevex.ExecuteMethodParameters() { Property_value_map = props, In_parameter_value_map = prms }, api_version: APIUtils.API_VERSION);
        }

        public Task<Elrevex.Type> GetTypeInfoAsync(string typeName)
        {
            return _client.GetTypeAsync(typeName, api_version: APIUtils.API_VERSION);
        }

        public Task<Elrevex.SharedResponseDefinition> ModifyLevelAsync(int levelId, Elrevex.AccessLevel levelData)
        {
            return _client.ModifyAccessLevelAsync(levelId, levelData, APIUtils.API_VERSION);
        }

        public Task<Elrevex.Instance> AddInstanceAsync(string typeName, JObject propValueMap)
        {
            // Add and modify wrap the caller's JObject unchanged; only the client call differs.
            return _client.AddInstanceAsync(typeName, new Elrevex.InstanceDefinition { Property_value_map = propValueMap }, APIUtils.API_VERSION);
        }

        public Task<Elrevex.Instance> ModifyInstanceAsync(string typeName, JObject propValueMap)
        {   
            return _client.ModifyInstanceAsync(typeName, new Elrevex.InstanceDefinition { Property_value_map = propValueMap }, APIUtils.API_VERSION);
        }
        
        public Task<Elrevex.SharedResponseDefinition> DeleteInstanceAsync(string typeName, string keyName, object keyValue)
        {
            // Builds a map holding only the key property, so for keyName "id" and keyValue 5 the
            // request carries {"id": 5}.
            var keyObject = new JObject();
            keyObject.Add(new JProperty(keyName, keyValue));
            return _client.DeleteInstanceAsync(typeName, new Elrevex.InstanceDefinition { Property_value_map = keyObject }, APIUtils.API_VERSION);
        }

        public Task<Elrevex.CardholderOptions> GetCardholderSettingsAsync()
        {
            // The first optional argument is passed as null, so no value is sent for it.
            return _client.GetCardholderSettingsAsync(default(int?), APIUtils.API_VERSION);
        }

        internal SimpleSessionWrapper(string token, string baseUrl)
        {
            // Each wrapper owns its own HttpClient, so sessions with different tokens or base URLs
            // do not share headers.
            _client = new Elrevex.Client(new HttpClient());
            _client.BaseUrl = baseUrl;
            _client.SetSessionToken(token);
        }
    }
}
