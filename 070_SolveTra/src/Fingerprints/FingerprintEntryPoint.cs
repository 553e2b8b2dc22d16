using System.Collections.Generic;
using System.Drawing;
using AM.Extension.Infrastructure;
using SolveTra.Fingerprints.ExtensionImpl;
using SolveTra.Properties;

namespace SolveTra.Fingerprints
{
    /// <summary>Fingerprint editing on the person form for the "torvinix" fingerprint controller host (069's SUPREMA_HOST).</summary>
    public class FingerprintEntryPoint : EntryPoint
    {
        protected override string getVisibleName()
        {
            return Resources.FingerprintEditExtension_VisibleName + " " + base.getVisibleName();
        }

        protected override Image getExtensionImage()
        {
            return Resources.finger_32;
        }

        protected override HashSet<string> GetSuitableReaders()
        {
            return new HashSet<string> { "SUPREMA_HOST" };
        }

        protected override bool processExtension(IExtensionData extentionData, ref Dictionary<string, object> updatedParams)
        {
            using (var impl = new FingerprintEditExtensionImpl())
                return impl.ProcessExtention(extentionData, ref updatedParams);
        }
    }
}
