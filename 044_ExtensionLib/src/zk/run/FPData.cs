/*
 * Holds one captured fingerprint template together with the serial, model and vendor of the reader
 * and the capture time. Json.NET serializes its readonly fields through their [JsonProperty]
 * attributes.
 */
using System;
using Newtonsoft.Json;

namespace zk.run
{
    // Captured fp template container

    sealed class FPData
    {
        // Device serial number 'S/N'
        [JsonProperty]
        internal readonly string ReaderSerial;

        // [Optional] Device model number
        [JsonProperty]
        internal readonly string ReaderModel;

        // [Optional] Device Vendor
        [JsonProperty]
        internal readonly string ReaderVendor;

        // Capture datetime
        [JsonProperty]
        internal readonly DateTime CaptureTime;

        // Captured fp template
        [JsonProperty]
        internal readonly byte[] FingerData;

        internal FPData(string readerSerial, string readerModel, string readerVendor, DateTime captureTime, byte[] fingerData)
        {
            ReaderSerial = readerSerial;
            ReaderModel = readerModel;
            ReaderVendor = readerVendor;
            CaptureTime = captureTime;
            FingerData = fingerData;
        }

        /// <summary>
        /// The empty form uses empty strings, DateTime.MinValue and a null template, so callers
        /// must check FingerData before reading it.
        /// </summary>
        internal FPData() : this(string.Empty, string.Empty, string.Empty, DateTime.MinValue, null) { }
    }
}
