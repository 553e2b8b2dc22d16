// The models and the exception of the generated REST client (Client.cs, ClientCore.cs): only the
// members that 051 and 024 read or set, named as their callers name them; JSON names are the
// snake_case of the member names.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Elrevex
{
    public class ElrevexOnGuard : System.Exception
    {
        public int StatusCode { get; private set; }
        public string Response { get; private set; }
        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; private set; }

        public ElrevexOnGuard(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, System.Exception innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + (response == null ? "(null)" : response.Substring(0, response.Length >= 512 ? 512 : response.Length)), innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }
    }

    /// <summary>A server answer other than 200, with its body.</summary>
    public class ElrevexOnGuard<TResult> : ElrevexOnGuard
    {
        public TResult Result { get; private set; }

        public ElrevexOnGuard(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result, System.Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }
    }

    public class Error
    {
        [JsonProperty("error")] public Error2 Error1 { get; set; }
    }

    public class Error2
    {
        [JsonProperty("code")] public string Code { get; set; }
        [JsonProperty("message")] public string Message { get; set; }
    }

    public class NewQueuedTask
    {
        [JsonProperty("task_id")] public string Task_id { get; set; }
    }

    public class SharedResponseDefinition
    {
        [JsonProperty("version")] public string Version { get; set; }
    }

    public class Credentials
    {
        [JsonProperty("user_name")] public string User_name { get; set; }
        [JsonProperty("password")] public string Password { get; set; }
        [JsonProperty("directory_id")] public string Directory_id { get; set; }
    }

    public class Authentication : SharedResponseDefinition
    {
        [JsonProperty("session_token")] public string Session_token { get; set; }
        [JsonProperty("token_expiration_time")] public System.DateTimeOffset? Token_expiration_time { get; set; }
    }

    public class KeepAlive : SharedResponseDefinition
    {
        [JsonProperty("token_expiration_time")] public System.DateTimeOffset? Token_expiration_time { get; set; }
    }

    public class Instance : SharedResponseDefinition
    {
        [JsonProperty("type_name")] public string Type_name { get; set; }
        [JsonProperty("property_value_map")] public object Property_value_map { get; set; }
    }

    public class InstanceDefinition
    {
        [JsonProperty("property_value_map")] public object Property_value_map { get; set; }
    }

    public class PagedInstances : SharedResponseDefinition
    {
        [JsonProperty("page_number")] public int? Page_number { get; set; }
        [JsonProperty("page_size")] public int? Page_size { get; set; }
        [JsonProperty("total_pages")] public int? Total_pages { get; set; }
        [JsonProperty("total_items")] public int? Total_items { get; set; }
        [JsonProperty("item_list")] public List<Instance> Item_list { get; set; } = new List<Instance>();
    }

    public class Response9 : SharedResponseDefinition
    {
        [JsonProperty("total_items")] public int? Total_items { get; set; }
    }

    public class ExecuteMethodParameters
    {
        [JsonProperty("property_value_map")] public object Property_value_map { get; set; }
        [JsonProperty("in_parameter_value_map")] public object In_parameter_value_map { get; set; }
    }

    public class ExecuteMethodResults : SharedResponseDefinition
    {
        [JsonProperty("property_value_map")] public object Property_value_map { get; set; }
        [JsonProperty("out_parameter_value_map")] public object Out_parameter_value_map { get; set; }
    }

    public class Type : SharedResponseDefinition
    {
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("property_list")] public List<object> Property_list { get; set; }
    }

    public class CardholderOptions : SharedResponseDefinition
    {
        [JsonProperty("badge_id_max_length")] public int? Badge_id_max_length { get; set; }
        [JsonProperty("pin_max_length")] public int? Pin_max_length { get; set; }
    }

    public class Readers
    {
        [JsonProperty("panel_id")] public int Panel_id { get; set; }
        [JsonProperty("reader_id")] public int Reader_id { get; set; }
        [JsonProperty("timezone_id")] public int Timezone_id { get; set; }
    }

    public class AccessLevel
    {
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("readers")] public List<Readers> Readers { get; set; }
    }

    public class Levels
    {
        [JsonProperty("access_level_ids")] public List<int> Access_level_ids { get; set; }
    }

    public class Levels2
    {
        [JsonProperty("access_level_ids")] public List<int> Access_level_ids { get; set; }
    }

    public class ManagedAccessLevels : SharedResponseDefinition
    {
        [JsonProperty("access_level_ids")] public List<int> Access_level_ids { get; set; }
    }

    public class GetLoggedEvents : PagedInstances { }

    public class NewEventSubscription
    {
        [JsonProperty("description")] public string Description { get; set; }
        [JsonProperty("is_durable")] public bool Is_durable { get; set; }
    }

    public class EventSubscription : NewEventSubscription
    {
        [JsonProperty("id")] public int? Id { get; set; }
        [JsonProperty("created_date")] public System.DateTimeOffset? Created_date { get; set; }
    }

    public enum Access_level_search_type2 { ALL, ANY }
    public enum Reader_name_list_search_type2 { ALL, ANY }
    public enum Timezone_name_list_search_type2 { ALL, ANY }
}
