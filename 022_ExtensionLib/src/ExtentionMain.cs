/*
 * Card-reader extension that offers itself for readers of one type and is not a card writer.
 * Processing localizes resources, enables dump collection, then shows a modal form and turns its
 * counter into read card data.
 */
using AM.Extension.Infrastructure;
using AM.Extension.Model;
using DebugForm;
using DRAREREX.LocalizationForm;
using System.Collections.Generic;
using System.Drawing;

namespace ExtensionLib
{
    public class ExtentionMain: ICardReaderExtension
    {
        public bool OnlyForExistedUsers=>false;
        public string VisibleName=> "Draromex";
        public HashSet<string> SuitableReaders => new HashSet<string> {"DRAROMEX" };

        public Image ExtensionImage => global::ExtensionLib.Properties.Resources.write_card;

        public bool IsCardWriter => false;

        public bool IsNotifySessionStatus(string readerType)
        {
            return false;
        }

        public ReadCardData ProcessExtension(IExtensionData extentionData)
        {
            UILocalizer.Get().LocalizeResource(typeof(Properties.Resources));
            Utility.EnableDumpCollector();
            // The using block disposes the form on both return paths.
            using (MainExtentionForm mform = new MainExtentionForm(extentionData))
            {

                // Any result other than OK, such as a cancel, returns null.
                if (mform.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return null;
                }
                else
                {
                    string facility = "H";
                    int counter = mform.Counter;
                    // The counter is passed as decimal text, so 42 becomes "42".
                    return new ReadCardData(facility, counter.ToString(), null);

                }
            }
        }
    }
}
