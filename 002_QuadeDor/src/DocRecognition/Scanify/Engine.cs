/*
 * Recognizes document images through the ScAPI proxy. Init creates one shared instance and reports
 * its version. Recognize opens the file as a reader set to the template, scans and recognizes a
 * package, reads the fields of the first document only, and picks a DocumentDetails subclass by
 * template name.
 */
using QuadeDor;
using QuadeDor.GUI;
using System;
using System.Collections.Generic;

namespace DocRecognition.Scanify
{
    sealed class Engine : IRecognitionEngine
    {
        /// <summary>
        /// Each of the four keys is also the ScAPI configuration name, mapped to the first four
        /// DocRecTemplate resources. The switch in Recognize must list the same keys.
        /// </summary>
        static readonly IReadOnlyDictionary<string, string> _localizedSchemes = new Dictionary<string, string>
        {
            { "ScanPassportAndDriveLic", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate0 },
            { "ScanInoPassportRF", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate1 },
            { "ScanInoPassport", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate2 },
            { "ScanDriveLic", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate3 },
        };
        public IReadOnlyDictionary<string, string> Templates { get { return _localizedSchemes; } }
        /// <summary>
        /// Static and created lazily by Init, which has no try/catch around CreateInstance.
        /// </summary>
        static ScAPI.IInstance _engine;
        public string Init()
        {
            if (_engine == null)
                _engine = ScAPI.ScProxy.CreateInstance();
            return string.Format("Scanify. Version: {0}", _engine.GetScanifyAPIVersion());
        }
        public DocumentDetails Recognize(string imagePath, string template, out List<RecognizedListViewItem> textListItems)
        {
            textListItems = new List<RecognizedListViewItem>();
            var device = _engine.OpenFileReader(imagePath);
            // The template name doubles as the reader's configuration name.
            device.ConfigName = template;

            var pk = _engine.CreatePackage();
            pk.Scan(device, 0);
            pk.Recog();
            if (pk.Documents.Length == 0)
            {
                // Closes and destroys the package before throwing the resource message for an
                // empty result.
                pk.Close();
                pk.Destroy();
                throw new Exception(QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogErrorDocEmpty);
            }
            var list = new List<RecognizedListViewItem>();
            foreach (ScAPI.IField f in pk.Documents[0].Form.Fields)
            {
                var v = pk.Documents[0].GetFieldValue(f);
                if (v != null)
                {
                    var item = new PassportFieldScanifyListItem(v);
                    list.Add(item);
                    // Unlike the SDK-backed engines, every field, image or not, also goes into the
                    // text items.
                    textListItems.Add(item);
                }
            }
            switch (template)
            {
                case "ScanPassportAndDriveLic":
                    return new RusPassDetails(list);
                case "ScanInoPassportRF":
                    return new RusTravelPassDetails(list);
                case "ScanInoPassport":
                    return new InoPassDetails(list);
                case "ScanDriveLic":
                    return new RusDriversLicDetails(list);
                default:
                    // A template outside the four cases is rejected only here, after scanning and
                    // after textListItems was filled.
                    throw new Exception(QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogErrorValidate);
            }
        }
    }
}
