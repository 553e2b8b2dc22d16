/*
 * Configuration row for one device type: a response mnemonic that raises an alarm and the reset
 * mnemonic that clears it. JsonProperty lets Newtonsoft.Json bind these internal properties.
 */
using Newtonsoft.Json;

namespace QuadeDor
{
    internal class Event
    {
        [JsonProperty()]
        internal G4T.enDeviceTypes DeviceType { get; set; }

        [JsonProperty()]
        internal string EnglishResponseName { get; set; }

        [JsonProperty()]
        internal int ResponseMnemonic { get; set; }

        [JsonProperty()]
        internal int ResetMnemonic { get; set; }
    }
}
