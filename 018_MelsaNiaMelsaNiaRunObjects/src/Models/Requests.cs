/*
 * Plain classes that carry request and response data as JSON through Newtonsoft.Json. Only
 * UpdateExternalIdRequest names its JSON fields explicitly, and it converts the external id from a
 * string to an int when it is built.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.Models
{
    class CardsInfoByExternalId
    {
        public int TotalCount { get; set; }
        // Тут не простая модель, ждет объект со строковыми полями
        public List<CardsUsersInfos> CardsUsersInfos { get; set; }
    }

    class CardsUsersInfos
    {
        public string Id { get; set; }
        public DateTime PaidUntil { get; set; }
        public string CardUsabilityStatus { get; set; }
        public CurrentAssignment CurrentAssignment { get; set; }

    }
    
    class CurrentAssignment
    {
        /// <summary>
        /// Typed as Object, this property and DateClaimed and LastPinged accept any JSON value
        /// without a fixed CLR type.
        /// </summary>
        public Object OwningDeviceProfileId { get; set; }
        public String ActivationCode { get; set; }
        public int CardNum { get; set; }
        public DateTime ActivationCodeValidUntil { get; set; }
        public DateTime CardAssigneUntil { get; set; }
        public Object DateClaimed { get; set; }
        public Object LastPinged { get; set; }
        public int MaxAllowedPingIntervalMinutes { get; set; }
    }

    class GetFirstCardRequestModel
    {
        public DateTime AssignedUntil { get; set; }
        public String ClaimCode { get; set; }
        public DateTime ClaimCodeValidUntil { get; set; }
        public int CardNumber { get; set; }
    }

    class UpdateExternalIdRequest
    {
        [JsonProperty("cardNumber")]
        public UInt64 CardNumber { get; set; }

        [JsonProperty("externalId")]
        public Int32 ExternalId { get; set; }
        public UpdateExternalIdRequest(UInt64 cardNumber, string externalId)
        {
            CardNumber = cardNumber;
            // Int32.Parse throws on null, on text that is not a number, and on values outside the
            // int range. For example, "42" gives 42, while "abc" throws FormatException.
            ExternalId = Int32.Parse(externalId);
        }
    }

    public class UserDbo
    {
        public string Id { get; set; }
        public bool IsBlocked { get; set; }    
        /// <summary>
        /// This is nullable, so a missing or null JSON value gives null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? Expired { get; set; }
    }
}
