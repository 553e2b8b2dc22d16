/*
 * Shows a modal fingerprint form, starting it with any string stored under
 * "morpholite_fingerprint". The form's finger data is written back under that key only when the
 * user confirms with OK.
 */
using System.Collections.Generic;
using System.Drawing;
using PersonExtentions;
using DebugForm;
using DRAREREX.LocalizationForm;

namespace ExtentionLib
{
    public class ExtentionMain : IPersonExtention
    {
        public bool OnlyForExistedUsers
        {
            get
            {
                // extention can be applied to new and existed users
                return false;
            }
        }

        public string VisibleName
        {
            get { return "RalsalioLite"; }
        }

        public HashSet<string> SuiatableReaders
        {
            get
            {
                // A new set is built on each read, so a caller that changes it does not affect
                // later reads.
                return new HashSet<string>(){ "MORPHOLITE_SRV" };
            }
        }

        public Image ExtentionImage
        {
            get
            { 
                return RalsalioLite_ext_lib.Properties.Resources.ext_img_finger;
            }
        }
        public bool IsNotifySessionStatus(string readerType)
        {
            // Returns true for every reader type, not only the suitable one.
            return true;
        }

        public bool ProcessExtention(ExtentionData extentionData, ref Dictionary<string, object> extentionParams)
        {
            UILocalizer.Get().LocalizeResource(typeof(RalsalioLite_ext_lib.Properties.Resources));
            Utility.EnableDumpCollector();

            string fpData = null;
            // The key check avoids a missing-key exception, and "as" leaves fpData null if the
            // stored value is not a string.
            if (extentionParams.ContainsKey("morpholite_fingerprint"))
            {
                fpData = extentionParams["morpholite_fingerprint"] as string;
            }

            MainExtentionForm ambrForm = new MainExtentionForm(extentionData, fpData);
            // On any result other than OK, extentionParams is left unchanged and false is
            // returned.
            if (ambrForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                extentionParams["morpholite_fingerprint"] = ambrForm.GetPersonFingersData();
                return true;
            }
            return false;
        }
    }
}
