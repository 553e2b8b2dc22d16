using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using AM.Extension.Infrastructure;

namespace ExtensionLib {
    /// <summary>
    /// Template class for extension enabled in Administration module on Person page
    /// </summary>
    public class FingersExtentionMain : IPersonExtension {

/// <summary>
/// If false, extension appears in Administration only in case of editing existing person, but not when adding new person
/// </summary>
        public bool OnlyForExistedUsers {
            // False keeps the extension available when a new person is being added, too.
            get { return false; }
        }

/// <summary>
/// Extension name, visible on button
/// </summary>
        public string VisibleName {
            get {
                InitSingleton.Init();
                return ExtensionLib.Properties.Resources.ExtVisibleName;
            }
        }

/// <summary>
/// Types of readers on which extension can work
/// </summary>
        public HashSet<string> SuitableReaders {
            get { return new HashSet<string> { "ZK_FP_READER" }; }
        }

/// <summary>
/// Image on extension button
/// </summary>
        public Image ExtensionImage {
            get { return null; }
        }

        public bool IsNotifySessionStatus(string readerType) {
            return false;
        }

/// <summary>
/// Extension entry point. Call reader settings dialog here, write received configuration into extentionParams ref variable and return true.
/// If extension can't or don't need to process this reader, return false.
/// </summary>
/// <param name="extentionData">Contains reader data, person data (if available) and parameters, passed to Administration into extensionParams field</param>
/// <param name="extentionParams">Save configuration, returned by extension</param>
/// <returns>true, if reader configured successfully; false, in case of error or if reader isn't supported</returns>
        public bool ProcessExtension(IExtensionData extentionData, ref Dictionary<string, object> extentionParams) {
            InitSingleton.Init();
            // The host may pass null. A fresh dictionary is made so the results always have
            // somewhere to go.
            extentionParams = extentionParams ?? new Dictionary<string, object>();

            // The working directory points at the ZKACS folder next to this assembly while the
            // dialog runs. Files resolved relative to it are then found there. The finally block
            // restores it even if the dialog throws.
            string prevCwd = Environment.CurrentDirectory;
            try {
                Environment.CurrentDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ZKACS");
                using (FPCaptureForm dlg = new FPCaptureForm(extentionData, extentionParams)) {
                    // The keys are written only on OK. On cancel the dictionary is returned as it
                    // came in, or empty if it was null.
                    if (dlg.ShowDialog() == DialogResult.OK) {
                        extentionParams["zk_fingerprints"] = dlg.GetResult();
                        extentionParams["serial_number"] = dlg.GetScannerSerial();
                        return true;
                    } else {
                        return false;
                    }
                }
            } finally {
                Environment.CurrentDirectory = prevCwd;
            }
        }
    }
}
