/*
 * Gives the JSON shape of one stored fingerprint template. Newtonsoft writes the byte array as a
 * Base64 string and the enum properties as their integer values under the lowercase property names
 * below.
 */
using Newtonsoft.Json;

namespace ExtensionLib
{
    internal class Template
    {
        [JsonProperty("fingerprinttemplate")]
        public byte[] FingerprintTemplate { get; set; }

        [JsonProperty("fingerprintnumber")]
        public Finger FingerprintNumber { get; set; }

        [JsonProperty("templatenumber")]
        public bool TemplateNumber { get; set; }

        [JsonProperty("biostatus")]
        public Bio_status BioStatus { get; set; }

        [JsonProperty("templatetype")]
        public Bio_template_type TemplateType { get; set; }
    }
}
