using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace CardDeviceCommAPI
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class CommandResult 
    {
        [Newtonsoft.Json.JsonProperty("TransactionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string TransactionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("IsError", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsError { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ResultCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CommandResultCode ResultCode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("Count", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public int Count { get; set; }
        
        [Newtonsoft.Json.JsonProperty("EndDateTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? EndDateTime { get; set; }
        
        [Newtonsoft.Json.JsonProperty("ResultString", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ResultString { get; set; }    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class CommandResultApiResponse
    {
        [Newtonsoft.Json.JsonProperty("StatusCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public int StatusCode { get; set; }
        
        [Newtonsoft.Json.JsonProperty("Message", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }
        
        [Newtonsoft.Json.JsonProperty("Result", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CommandResult Result { get; set; }    
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class ProblemDetails
    {
        [JsonProperty("type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }
        
        [JsonProperty("title", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }
        
        [JsonProperty("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Status { get; set; }
        
        [JsonProperty("detail", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Detail { get; set; }
        
        [JsonProperty("instance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Instance { get; set; }

        private System.Collections.Generic.IDictionary<string, object> _additionalProperties = new System.Collections.Generic.Dictionary<string, object>();

		[JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties; }
            set { _additionalProperties = value; }
        }  
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SendCardSettingsByStaffProfile 
    {
        [JsonProperty("ProfileField", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(StringEnumConverter))]
        public StaffProfileField ProfileField { get; set; }
        
        [JsonProperty("StartValue", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        public string StartValue { get; set; }
        
        [JsonProperty("EndValue", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        public string EndValue { get; set; }
        
        [JsonProperty("Action", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SendCardAction Action { get; set; }
        
        [JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ControllerId { get; set; }
        
        [JsonProperty("IsAllCard", Required = Newtonsoft.Json.Required.Always)]
        public bool IsAllCard { get; set; }
        
        [JsonProperty("SelectiveDownload", Required = Newtonsoft.Json.Required.Always)]
        public bool SelectiveDownload { get; set; }    
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SendCardSettingsByBadgeNo 
    {
        [JsonProperty("BadgeCategory", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]

        [JsonConverter(typeof(StringEnumConverter))]
        public BadgeCategory? BadgeCategory { get; set; }
        
        [JsonProperty("StartBadgeNo", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        public string StartBadgeNo { get; set; }
        
        [JsonProperty("EndBadgeNo", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        public string EndBadgeNo { get; set; }
        
        [JsonProperty("Action", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SendCardAction Action { get; set; }
        
        [JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ControllerId { get; set; }
        
        [JsonProperty("IsAllCard", Required = Newtonsoft.Json.Required.Always)]
        public bool IsAllCard { get; set; }
        
        [JsonProperty("SelectiveDownload", Required = Newtonsoft.Json.Required.Always)]
        public bool SelectiveDownload { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SendCardSettingsByCardGuid 
    {
        [JsonProperty("StartCardGuid", Required = Newtonsoft.Json.Required.Always)]
        public int StartCardGuid { get; set; }
        
        [JsonProperty("EndCardGuid", Required = Newtonsoft.Json.Required.Always)]
        public int EndCardGuid { get; set; }
        
        [JsonProperty("Action", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SendCardAction Action { get; set; }
        
        [JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ControllerId { get; set; }
        
        [JsonProperty("IsAllCard", Required = Newtonsoft.Json.Required.Always)]
        public bool IsAllCard { get; set; }
        
        [JsonProperty("SelectiveDownload", Required = Newtonsoft.Json.Required.Always)]
        public bool SelectiveDownload { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SendDeleteCardByBadgeProperties
    {
        [JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ControllerId { get; set; }
        
        [JsonProperty("BadgeNo", Required = Newtonsoft.Json.Required.Always)]

        [Required(AllowEmptyStrings = true)]
        public string BadgeNo { get; set; }

        [JsonProperty("BadgeCategory", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(StringEnumConverter))]
        public BadgeCategory BadgeCategory { get; set; }

        [JsonProperty("CardSerialNo", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CardSerialNo { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SendCardSettingsByDoorAccess 
    {
        [JsonProperty("Action", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SendCardAction Action { get; set; }
        
        [JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ControllerId { get; set; }
        
        [JsonProperty("SelectiveDownload", Required = Newtonsoft.Json.Required.Always)]
        public bool SelectiveDownload { get; set; }
        
        [JsonProperty("StartDoorAccessId", Required = Newtonsoft.Json.Required.Always)]
        public int StartDoorAccessId { get; set; }
        
        [JsonProperty("EndDoorAccessId", Required = Newtonsoft.Json.Required.Always)]
        public int EndDoorAccessId { get; set; }    
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.2.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SendCardSettingsByActivationStatus 
    {
        [JsonProperty("Action", Required = Newtonsoft.Json.Required.Always)]

		[Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(StringEnumConverter))]
        public SendCardAction Action { get; set; }
        
        [JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ControllerId { get; set; }
        
        [JsonProperty("SelectiveDownload", Required = Newtonsoft.Json.Required.Always)]
        public bool SelectiveDownload { get; set; }
        
        [JsonProperty("IsActive", Required = Newtonsoft.Json.Required.Always)]
        public bool IsActive { get; set; }
    }
}
