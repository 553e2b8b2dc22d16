/*
 * One fingerprint record for JSON exchange through Newtonsoft.Json. It holds a guid, type and
 * flag, two template strings, and a verification result with an optional score.
 */
using Newtonsoft.Json;

namespace SolveTra.Fingerprints.Intellect
{
    class FingerprintIntellectData
    {
        /// <summary>
        /// Required.Always makes deserialization throw when any of these keys is missing or null.
        /// The attribute also makes Newtonsoft include these internal properties.
        /// </summary>
        [JsonProperty("guid", Required = Required.Always)]
        internal string Guid { get; set; }

        [JsonProperty("type", Required = Required.Always)]
        internal int Type { get; set; }

        [JsonProperty("flag", Required = Required.Always)]
        internal int Flag { get; set; }

        [JsonProperty("template1", Required = Required.Always)]
        internal string Template1 { get; set; }

        [JsonProperty("template2", Required = Required.Always)]
        internal string Template2 { get; set; }

        [JsonProperty("is_verify", Required = Required.Always)]
        internal bool IsVerify { get; set; }

        [JsonProperty("has_verify_score", Required = Required.Always)]
        internal bool HasVerifyScore { get; set; }

        [JsonProperty("verify_score", Required = Required.Always)]
        internal float VerifyScore { get; set; }

        /// <summary>
        /// Defaults are empty strings, zeros and false, so a new instance serializes with every
        /// required key present and non-null.
        /// </summary>
        public FingerprintIntellectData()
        {
            Guid = string.Empty;

            Type = 0;

            Flag = 0;

            Template1 = string.Empty;

            Template2 = string.Empty;

            IsVerify = false;
            HasVerifyScore = false;
            VerifyScore = 0;
        }
    }
}
