/*
 * Plain device-group row with parent references, direction and a nullable DateDeleted;
 * AceDeviceGroup is built from it.
 */
using System;

namespace RalroFen.ACE {
    internal class AceDbDeviceGroup {

        public string DevGroupId { get; set; }

        public string Type { get; set; }

        public string ParentDevice { get; set; }

        public string ParentMAC { get; set; }

        public string DisplayText { get; set; }

        public string Description { get; set; }

        public string Direction { get; set; }

        public DateTime? DateDeleted { get; set; }

        /// <summary>
        /// Returns DisplayText, so lists show the group by that text.
        /// </summary>
        public override string ToString() => DisplayText;

    }
}
