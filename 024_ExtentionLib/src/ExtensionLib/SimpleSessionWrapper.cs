/*
 * Adapts the Elrevex client to the QuadeDor.IElrevexSession interface. The constructor creates a
 * client over a new HttpClient and sets its base URL and session token once. Every method then
 * forwards to a single client call, passing QuadeDor.APIUtils.API_VERSION and null for the options
 * it does not expose.
 */
using Elrevex;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ExtensionLib
{
    internal class SimpleSessionWrapper : QuadeDor.IElrevexSession
    {
        internal SimpleSessionWrapper(string token, string baseUrl)
        {
            _client = new Elrevex.Client(new HttpClient());
            _client.BaseUrl = baseUrl;

            // Set once here; every later request goes through this same client.
            _client.SetSessionToken(token);
        }

        public Task<PagedInstances> GetInstancesAsync(string typeName, string filter = null, int? pageNumber = null)
        {
            return _client.GetInstancesAsync(typeName, filter, pageNumber, null, null, QuadeDor.APIUtils.API_VERSION);
        }

        public Task<Response9> GetInstancesCountAsync(string typeName)
        {
            return _client.GetCountAsync(typeName, null, QuadeDor.APIUtils.API_VERSION);
        }

        /// <summary>
        /// props becomes the property value map and prms the input parameter map of the method
        /// call.
        /// </summary>
        public Task<ExecuteMethodResults> ExecuteMethodAsync(string typeName, string methodName, object props, object prms = null)
        {
            return _client.ExecuteMethodAsync(typeName, methodName, new ExecuteMethodParameters()
            {
                Property_value_map = props,
                In_parameter_value_map = prms
            }, QuadeDor.APIUtils.API_VERSION);
        }

        public Task<Elrevex.Type> GetTypeInfoAsync(string typeName)
        {
            return _client.GetTypeAsync(typeName, QuadeDor.APIUtils.API_VERSION);
        }

        public Task<SharedResponseDefinition> ModifyLevelAsync(int levelId, AccessLevel levelData)
        {
            return _client.ModifyAccessLevelAsync(levelId, levelData, QuadeDor.APIUtils.API_VERSION);
        }

        public Task<Instance> AddInstanceAsync(string typeName, JObject propValueMap)
        {
            return _client.AddInstanceAsync(typeName, new InstanceDefinition()
            {
                Property_value_map = propValueMap,
            }, QuadeDor.APIUtils.API_VERSION);
        }

        public Task<Instance> ModifyInstanceAsync(string typeName, JObject propValueMap)
        {
            return _client.ModifyInstanceAsync(typeName, new InstanceDefinition()
            {
                Property_value_map = propValueMap
            }, QuadeDor.APIUtils.API_VERSION);
        }

        /// <summary>
        /// Builds a one-property identity object and sends it as the property map of the instance
        /// to delete. Example: keyName "ID" and keyValue 7 give {"ID": 7}.
        /// </summary>
        public Task<SharedResponseDefinition> DeleteInstanceAsync(string typeName, string keyName, object keyValue)
        {
            JObject identity = new JObject();
            identity.Add(new JProperty(keyName, keyValue));

            return _client.DeleteInstanceAsync(typeName, new InstanceDefinition()
            {
                Property_value_map = identity
            }, QuadeDor.APIUtils.API_VERSION);
        }

        public Task<CardholderOptions> GetCardholderSettingsAsync()
        {
            return _client.GetCardholderSettingsAsync(null, QuadeDor.APIUtils.API_VERSION);
        }

        private Client _client;
    }
}
