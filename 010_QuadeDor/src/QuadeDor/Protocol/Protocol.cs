/*
 * Holds a factory that maps a protocol enum value to its implementation, plus plain data holders.
 * The holders cover access-control capabilities, device identity and network details, and
 * face-recognition capabilities. Of the data types, only DeviceInfo has behaviour: it projects its
 * fields into a string-keyed dictionary.
 */
using QuadeDor.Protocol.CGI;
using QuadeDor.Protocol.SDK;
using QuadeDor.run.Properties;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Timers;

namespace QuadeDor.Protocol
{
    internal class MelnonexProtocol
    {
        /// <summary>
        /// Returns a new instance on every call: SDK gives SDKProtocol and CGI gives CGIProtocol.
        /// Any other enum value, including an undefined numeric cast, throws an ArgumentException
        /// that names the value.
        /// </summary>
        internal static IMelnonexProtocol Create(MelnonexProto protocol)
        {
            switch (protocol)
            {
                case MelnonexProto.SDK:
                    return new SDKProtocol();
                case MelnonexProto.CGI:
                    return new CGIProtocol();
                default:
                    throw new ArgumentException($"Unrecognized protocol {protocol}");
            }
        }
    }

    /// <summary>
    /// Properties are grouped by prefix: general, SpecialDaySch, User, Card, FP and Face. Each
    /// group has its own limits and, where present, its own insert rate.
    /// </summary>
    internal class DeviceACCaps
    {
        public ACGen Generation { get; set; }
        public int Channels { get; set; }
        public PassEncription PasswordEncryptionType { get; set; }
        public FPSupport FPSupport { get; set; }
        public ACFeatures Features { get; set; }
        public int MaxInsertRate { get; set; }

        public int SpecialDaySchMaxSpecialDaysSchedules { get; set; }
        public int SpecialDaySchMaxTimePeriodsPerDay { get; set; }
        public int SpecialDaySchMaxSpecialDayGroups { get; set; }
        public int SpecialDaySchMaxDaysInSpecialDayGroup { get; set; }

        public int UserMaxInsertRate { get; set; }        
        public int UserMaxUsers { get; set; }
        public int UserMaxFingerPrintsPerUser { get; set; }
        public int UserMaxCardsPerUser { get; set; }

        public int CardMaxInsertRate { get; set; }        
        public int CardMaxCard { get; set; }

        public int FPMaxInsertRate { get; set; }        
        public int FPMaxFingerprintSize { get; set; }
        public int FPMaxFingerprints { get; set; }

        public int FaceMaxInsertRate { get; set; }        
        public int FaceMaxFace { get; set; }
        public int FaceRecognitionType { get; set; }
        public int FaceRecognitionAlgorithm { get; set; }
        public uint FaceRecognitionVersion { get; set; }
        public int FaceMinPhotoSize { get; set; }
        public int FaceMaxPhotoSize { get; set; }
        public int FaceMaxGetPhotoNumber { get; set; }
    }

    internal class DeviceInfo
    {
        public int IPVer { get; set; }
        public string Type { get; set; }
        public string Model { get; set; }
        public string Serial { get; set; }
        public string SWVersion { get; set; }
        public string MAC { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public string Mask { get; set; }
        public string Gate { get; set; }

        /// <summary>
        /// IPVer is not included. String fields are passed through unchanged, so a null property
        /// appears as a null value under its key.
        /// </summary>
        internal Dictionary<string, object> ToDictionary() =>
            new Dictionary<string, object>()
            {
                {"serial", Serial},
                {"devmodel", Model},
                {"devtype", Type},
                {"swversion", SWVersion},
                {"mac", MAC},
                {"ip", IP},
                {"mask", Mask},
                {"gate", Gate },
                {"port", Port },
            };
    }

    /// <summary>
    /// All members are internal, so this type can only be filled and read inside the assembly.
    /// </summary>
    internal class FaceInfoCaps
    {
        internal int RecognitionType { get; set; }
        internal RecogintionAlgorithType RecognitionAlgorithm { get; set; }
        internal uint RecognitionVersion { get; set; }
        internal uint MaxFaces { get; set; }
        internal int MaxPhotoSize { get; set; }
        internal uint MaxInsertRate { get; set; }
        internal bool IsSupportGetPhoto { get; set; }
        internal bool IsSupportFaceEigen { get; set; }
        internal bool IsSupportMultiFace { get; set; }
    }
}
