/*
 * Adds a QR-code step to the host's person-editing flow. The extension is offered for readers of
 * type TORTAVIO_DEVICE, and also for people not yet saved. ProcessExtension opens QrCodeForm as a
 * modal dialog, and only an OK result writes the form's data into the shared parameter dictionary
 * and reports success. InitSingleton.Init runs before the image or the form is used.
 */
using AM.Extension.Infrastructure;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ExtensionLib
{
    public class QrCodeExtention : IPersonExtension
    {
        public bool OnlyForExistedUsers => false;

        public string VisibleName => "Tortavio";

        public HashSet<string> SuitableReaders => new HashSet<string> { "TORTAVIO_DEVICE" };

        public Image ExtensionImage
        {
            get 
            {
                InitSingleton.Init();
                    
                return obsavan.Properties.Resources.ext_img_qr;
            }
        }

        public bool IsNotifySessionStatus(string readerType)
        {
            return true;
        }
        public bool ProcessExtension(IExtensionData extentionData, ref Dictionary<string, object> extentionParams)
        {
            InitSingleton.Init();

            var form = new QrCodeForm(extentionData, extentionParams);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // GetPersonQrData always fills "photo". "service_photo" is written only when its
                // out value is non-null, so otherwise any existing entry under that key stays as
                // it was.
                extentionParams["photo"] = form.GetPersonQrData(out var sp);
                if (sp != null)
                    extentionParams["service_photo"] = sp;
                return true;
            }
            return false;
        }
    }
}
