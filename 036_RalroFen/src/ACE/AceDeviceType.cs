/*
 * Model wrapper for an AceDbDeviceType row; the constructor is private, so code outside the class
 * gets one only through Initialize, which passes the row and model to the AceObject base.
 */
using System;
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AceDeviceType : AceObject<AceDbDeviceType> {

        internal string Id { get; set; }

        internal string Type { get; set; }

        internal string Family { get; set; }

        internal string Description { get; set; }

        internal string DisplayText { get; set; }

        internal string SystemType { get; set; }

        private AceDeviceType(AceObjectModel model, AceDbDeviceType info) : base(model, info) {

        }

        internal static AceDeviceType Initialize(AceObjectModel model, AceDbDeviceType info) {
            return new AceDeviceType(model, info);
        }
    }
}
