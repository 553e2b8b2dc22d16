/*
 * Exposes a person extension to the host: it declares the readers it applies to and, when invoked,
 * localizes resources and shows a capture dialog seeded with any template string already stored.
 * Only when that dialog returns OK are the fingerprint data and its count written back into the
 * shared parameter dictionary and true returned.
 */
using ExtensionLib.Properties;
using DRAREREX.LocalizationForm;
using AM.Extension.Infrastructure;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ExtensionLib
{
	/// <summary>
	/// Enrollment extension offered for the FS80CR, BSVEINS_BS4 and BSVEINS_BS5M readers. It reads
	/// and writes the template under the "torlarel2_fingerprint" key.
	/// </summary>
	public class ExtentionMain : IPersonExtension
	{
        public bool OnlyForExistedUsers
        {
            get { return false; }
        }

        public string VisibleName
        {
            get { return "Suprema/Torlarel"; }
        }

        public HashSet<string> SuitableReaders
        {
            // A new set is built on every read, so a caller that changes the returned set does not
            // affect later reads.
            get { return new HashSet<string> { "FS80CR", "BSVEINS_BS4", "BSVEINS_BS5M" }; }
        }

        public Image ExtensionImage
        {
            get { return Resources.ext_img_finger; }
        }

        public bool IsNotifySessionStatus(string readerType)
        {
            return true;
        }

		public bool ProcessExtension(IExtensionData extentionData, ref Dictionary<string, object> extentionParams)
		{
            UILocalizer.Get().LocalizeResource(typeof(Resources));
            DebugForm.Utility.EnableDumpCollector();

            string oldData = null;
            // A missing key, or a value that is not a string, leaves oldData null, so the form
            // starts with no prior template.
            if (extentionParams.ContainsKey("torlarel2_fingerprint"))
            {
                oldData = extentionParams["torlarel2_fingerprint"] as string;
            }

            MainExtensionForm extentionForm = new MainExtensionForm(extentionData, oldData);
			if (extentionForm.ShowDialog() == DialogResult.OK)
			{
				// Both keys are written only on OK; on any other dialog result the method returns
				// false and leaves existing entries untouched.
				extentionParams["torlarel2_fingerprint"] = extentionForm.GetPersonFingersData();
                extentionParams["torlarel2_fingerprint_info"] = extentionForm.GetPersonFingersCount();
				return true;
			}

			return false;
		}
	}
}
