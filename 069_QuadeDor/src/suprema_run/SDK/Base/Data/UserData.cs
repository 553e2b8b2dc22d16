using System;
using System.Collections.Generic;
using QuadeDor.suprema_run.SDK.BioStar1.API;

namespace QuadeDor.suprema_run.SDK.Base.Data
{
    /// <summary>
    /// One terminal user as the driver builds it (Converter, DBUserExtractor) and hands it to a
    /// device command; ConverterData turns it into the SDK's user headers.
    /// </summary>
    internal class UserData
    {
        /// <summary>
        /// One fingerprint template with its duress flag.
        /// </summary>
        internal class Finger
        {
            internal byte[] Data { get; private set; }
            internal bool IsDuress { get; private set; }
            internal uint Checksum { get; private set; }

            public Finger(byte[] data, bool isDuress, uint checksum)
            {
                Data = data;
                IsDuress = isDuress;
                Checksum = checksum;
            }
        }

        internal uint Id { get; set; }
        internal string Name { get; set; }
        internal string Department { get; set; }
        internal uint StatusMask { get; set; }
        internal DateTime StartTime { get; set; }
        internal DateTime ExpiryTime { get; set; }
        internal bool Disabled { get; set; }
        internal BSAuthMode AuthMode { get; set; }
        internal string Password { get; set; }
        internal uint CardId { get; set; }
        internal byte CardCustomID { get; set; }
        internal uint FullCardCustomID { get; set; }
        internal BSCardFlag CardFlag { get; set; }
        internal BSAdminLevel2 AdminLevel { get; set; }
        internal BSSecurityLevel SecurityLevel { get; set; }
        /// <summary>
        /// Four access-group ids, one a byte, the first in the low byte (255: none).
        /// </summary>
        internal uint AccessGroupMask { get; set; }
        internal List<Finger> Fingers { get; private set; }

        public UserData()
        {
            Name = string.Empty;
            Department = string.Empty;
            Password = string.Empty;
            Fingers = new List<Finger>();
        }
    }
}
