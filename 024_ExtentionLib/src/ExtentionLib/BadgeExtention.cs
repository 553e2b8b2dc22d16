/*
 * Adds a badge identifier type to the host extension framework through ICustomIdentifierExtension.
 * It supplies a fixed display name, a type key and images taken from the project resources. It
 * also has a factory that builds a BadgeControl for each identifier the host hands it.
 */
using System.Drawing;
using AM.Extension.GUI;
using AM.Extension.Infrastructure;

namespace ExtensionLib
{
    public class BadgeExtention : ICustomIdentifierExtension
    {
        public string VisibleName
        {
            get   { return "OnGuard Badge"; }
        }

        /// <summary>
        /// Constant type key, returned unchanged on every read.
        /// </summary>
        public string IdentifierType
        {
            get    { return "ELREVEX_BADGE";  }
        }

        public Image ExtensionImageSmall
        {
            get { return Properties.Resources.ext_img_badge_small; }
         }

        public Image ExtensionImageLarge
        {
            get { return Properties.Resources.ext_img_badge_large; }
        }

        public Icon ExtensionIcon
        {
           get { return Properties.Resources.ext_img_badge_icon; }
        }

        /// <summary>
        /// typeName is not used; each call builds a new BadgeControl over the given extension data
        /// and identifier.
        /// </summary>
        public IdentifierControl CreateControl(IExtensionData extentionData, string typeName, IStorageObject identifier)
        {
            return new BadgeControl(extentionData, identifier);
        }
    }
}
