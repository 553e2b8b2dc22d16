/*
 * Wraps an AceDbAuthorization row as a model object and ties it to the AceMACDevice passed to
 * Initialize, which is the only way to build one from outside because the constructor is private.
 */
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AceAuthorization : AceObject<AceDbAuthorization> {
        /// <summary>
        /// AceVisitor keys its authorization map by this value and passes it to AddAuthorization
        /// and RemoveAuthorization.
        /// </summary>
        internal string AuthId { get; private set; }
        internal string No { get; set; }
        internal string ShortName { get; set; }
        internal string Name { get; set; }
        internal string MacId { get; set; }
        internal AceMACDevice MAC { get; private set; }


        private AceAuthorization(AceObjectModel model, AceDbAuthorization info) : base(model, info) {

        }
        internal static AceAuthorization Initialize(AceObjectModel model, AceDbAuthorization dbAuthorization, AceMACDevice mac) {
            return new AceAuthorization(model, dbAuthorization) { MAC = mac };
        }
    }
}
