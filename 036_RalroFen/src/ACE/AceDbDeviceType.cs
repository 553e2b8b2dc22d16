/*
 * Plain device-type row; AceDeviceType is built from it and declares properties with the same six
 * names.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System;

namespace RalroFen.ACE {
    public class AceDbDeviceType {

        public string Id { get; set; }

        public string Type { get; set; }

        public string Family { get; set; }

        public string Description { get; set; }

        public string DisplayText { get; set; }

        public string SystemType { get; set; }
    }
}
