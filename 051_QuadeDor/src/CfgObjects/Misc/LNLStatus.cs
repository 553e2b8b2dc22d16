/*
 * Deserialization target for a status value; JSON must carry a non-null Status.
 */
namespace CfgObjects.Misc
{
    public class LNLStatus
    {
        [Newtonsoft.Json.JsonProperty("Status", Required = Newtonsoft.Json.Required.Always)]
        public long? Status { get; set; }
    }
}
