/*
 * Converts between JSON text and lists of FingerprintIntellectData. Parse or serialization
 * failures become a null result instead of an exception.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolveTra.Fingerprints.Intellect
{
    static class FingerprintIntellectDataConverter
    {
        public static List<FingerprintIntellectData> StringToFingerprintIntelelctDataList(string value)
        {
            // Null input throws, an empty string gives an empty list, and malformed JSON gives
            // null. Callers must tell null apart from an empty list.
            if (value == null)
                throw new ArgumentNullException("value");

            if (string.IsNullOrEmpty(value))
                return new List<FingerprintIntellectData>();

            try
            {
                return JsonConvert.DeserializeObject<List<FingerprintIntellectData>>(value);
            }
            catch
            {
                return null;
            }
        }

        public static string FingerprintIntelelctDataListToString(List<FingerprintIntellectData> value)
        {
            // Only a null list throws; a failure inside SerializeObject returns null instead.
            if (value == null)
                throw new ArgumentNullException("value");

            try
            {
                return JsonConvert.SerializeObject(value);
            }
            catch
            {
                return null;
            }
        }
    }
}
