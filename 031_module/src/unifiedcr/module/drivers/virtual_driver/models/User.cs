/*
 * Holds one person record for the virtual driver, with each property bound to a fixed camelCase
 * JSON name for System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace unifiedcr.module.drivers.virtual_driver.models
{
    /// <summary>
    /// Keys are matched exactly as the attributes spell them, so incoming JSON must use names such
    /// as "rightThumprint" and "idNum" character for character.
    /// </summary>
    public record User(
        [property: JsonPropertyName("name")] string Name,
        [property: JsonPropertyName("gender")] bool Gender,
        [property: JsonPropertyName("idNum")] string IdNum,
        [property: JsonPropertyName("citizenship")] string Citizenship,
        [property: JsonPropertyName("race")] string Race,
        [property: JsonPropertyName("religion")] string Religion,
        [property: JsonPropertyName("issuedDate")] DateTime IssuedDate,
        [property: JsonPropertyName("birthDate")] DateTime BirthDate,
        [property: JsonPropertyName("visitBirthplace")] string VisitBirthplace,
        [property: JsonPropertyName("address")] string Address,
        [property: JsonPropertyName("photo")] string Photo,
        [property: JsonPropertyName("rightThumprint")] string RightThumprint,
        [property: JsonPropertyName("leftThumprint")] string LeftThumprint
    );
}
