/*
 * Newtonsoft.Json data classes for a face search reply, where the JsonProperty attributes bind the
 * JSON keys to the properties on deserialization. JFacesResponse is the root: it holds a FaceList
 * array and a total duration. Each JFaces entry describes one found face with eye points, a face
 * rectangle and a quality, plus a PersonList of JPerson candidates with their Sim score. Nesting
 * runs from response to faces to persons, and a key absent from the JSON leaves its property at
 * the default value.
 */
using Newtonsoft.Json;
using System;

namespace QuadeDor.JsonObjects
{
    class JPerson
    {
        [JsonProperty("Comment")]
        public string Comment { get; set; }

        [JsonProperty("Department")]
        public string DepartmentName { get; set; }

        [JsonProperty("Id")]
        public Guid PersonGuid { get; set; }

        [JsonProperty("ImageId")]
        public Guid ImageGuid { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Patronymic")]
        public string Patronymic { get; set; }

        /// <summary>
        /// Filled from the JSON key Sim; candidates stay in the array order the reply gives, with
        /// no sorting here.
        /// </summary>
        [JsonProperty("Sim")]
        public double Similarity { get; set; }

        [JsonProperty("Surname")]
        public string Surname { get; set; }

        [JsonProperty("Timestamp")]
        public DateTime Timestamp { get; set; }
    }

    class JFaces
    {
        [JsonProperty("eyeLeftX")]
        public double EyeLeftX { get; set; }

        [JsonProperty("eyeLeftY")]
        public double EyeLeftY { get; set; }

        [JsonProperty("eyeRightX")]
        public double EyeRightX { get; set; }

        [JsonProperty("eyeRightY")]
        public double EyeRightY { get; set; }

        [JsonProperty("faceRectLeft")]
        public double FaceRectLeft { get; set; }

        [JsonProperty("faceRectTop")]
        public double FaceRectTop { get; set; }

        [JsonProperty("faceRectWidth")]
        public double FaceRectWidth { get; set; }

        [JsonProperty("faceRectHeight")]
        public double FaceRectHeight { get; set; }
        
        [JsonProperty("quality")]
        public double Quality { get; set; }

        [JsonProperty("ProcessedPersons")]
        public int ProcessedPersons { get; set; }

        [JsonProperty("ProcessedPersonsDuration")]
        public int ProcessedPersonsDuration { get; set; }

        /// <summary>
        /// Null when the reply has no PersonList key; an empty JSON array yields a zero-length
        /// array.
        /// </summary>
        [JsonProperty("PersonList")]
        public JPerson[] SimilarPersons { get; set; }
    }

    class JFacesResponse
    {
        [JsonProperty("FaceList")]
        public JFaces[] Faces { get; set; }

        [JsonProperty("ProcessedFindFacesDuration")]
        public int ProcessedFindFacesDuration { get; set; }
    }

}
