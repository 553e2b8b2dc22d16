/*
 * Model wrapper for an AceDbAdditionalFieldDescriptor row; its properties have private setters and
 * the constructor is private, so code outside the class can only build one through Initialize and
 * cannot change its properties.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceProperties;
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AceSyncField : AceObject<AceDbAdditionalFieldDescriptor> {

        internal string Id { get; private set; }
        internal string DescType { get; private set; }
        internal string Label { get; private set; }
        internal bool IsUnique { get; private set; }
        internal string ColName { get; private set; }
        internal string DataType { get; private set; }


        private AceSyncField(AceObjectModel model, AceDbAdditionalFieldDescriptor info) : base(model, info) {
        }

        internal static AceSyncField Initialize(AceObjectModel model, AceDbAdditionalFieldDescriptor info) {
            return new AceSyncField(model, info);
        }

    }
}
