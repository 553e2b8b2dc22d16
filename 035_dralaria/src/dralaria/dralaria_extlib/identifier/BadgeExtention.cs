/*
 * Supplies the display name, identifier type and images of an identifier extension, and creates
 * its view.
 */
using AM.Extension.Infrastructure;
using AM.Extension.GUI;
using System.Drawing;
using dralaria.dralaria_extlib.identifier.view;
using System.Reflection;
using System.IO;

namespace dralaria.dralaria_extlib.identifier
{
    public class BadgeExtention
    {
        /// <summary>
        /// Folder of the assembly that holds EntrypointParams. It is recomputed on each access and
        /// is where the small image is read from.
        /// </summary>
        string _path => Path.GetDirectoryName(Assembly.GetAssembly(typeof(dralaria_extlib.EntrypointParams)).Location);
	    public string VisibleName
        {
            get
            {
                return "Dralaria ID";
            }
        }

        public string IdentifierType
        { 
            get
            {
                return "DRALARIA_IDENTIFIER";
            }
        }

        public Image ExtensionImageSmall
        {
            get
            {
                // Reads the file again on every access, so each call returns a new Image;
                // Image.FromFile throws if the file is missing.
                return Image.FromFile(Path.Combine(_path, "card_64x64.png"));
            }
        }

        public Image ExtensionImageLarge
        { 
            get
            {
                return null;
            }
        }

        public Icon ExtensionIcon
        { 
            get
            {
                return null;
            }
        }

        public IdentifierControl CreateControl(IExtensionData extentionData, string typeName, IStorageObject identifier)
        {
            // The view is created without a localizer.
            return new IdentifierView(extentionData, typeName, identifier,null);
        }
    }
}
