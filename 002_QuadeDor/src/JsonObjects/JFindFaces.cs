/*
 * Request body for a face search: the constructor sets all three values, which Newtonsoft.Json
 * writes under the keys findPersons, image and server_id.
 */
using Newtonsoft.Json;

namespace QuadeDor.JsonObjects
{
    class JFindFaces
    {
        [JsonProperty("findPersons")]
        public int FindPersons { get; set; }

        [JsonProperty("image")]
        public string ImageBase64 { get; set; }

        [JsonProperty("server_id")]
        public string FirserverID { get; set; }

        internal JFindFaces(string firserverId, int findPersons, string imageData)
        {
            FirserverID = firserverId;
            FindPersons = findPersons;
            ImageBase64 = imageData;
        }
    }
}
