using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using QuadeDor;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.AccountManager
{
    /// <summary>059's local palm scanners through 002's loader and connector: the native SDKs stand in
    /// (stubs/PalmVeinSdk), the palm over the scanner is the file named by PALMVEIN_PALM.</summary>
    public partial class PluginHostTests
    {
        /// <summary>Puts a palm over the scanner at once (the scanner reads the whole file or none).</summary>
        static void holdPalm(string file, byte[] pixels)
        {
            File.WriteAllBytes(file + ".new", pixels);
            File.Delete(file);
            File.Move(file + ".new", file);
        }

        static readonly byte[] Palm = Enumerable.Range(0, 320 * 480).Select(i => (byte)(i * 7 % 251)).ToArray();

        static Form palmList(PluginWindow run)
        {
            Until(() => run.Error != null || Application.OpenForms.Cast<Form>().Any(f => f.GetType().FullName == "ExtensionLib.Extension.MainExtentionForm"));
            Assert.Null(run.Error);
            return Application.OpenForms.Cast<Form>().Single(f => f.GetType().FullName == "ExtensionLib.Extension.MainExtentionForm");
        }

        [Fact]
        public void AirPalmScannerEnrolsAPalmOnceItsQualityIsEnoughAndKeepsTheScanner()
        {
            var palm = Path.GetTempFileName();
            File.WriteAllBytes(palm, new byte[] { 128, 129 });          // a palm too dim to take
            Environment.SetEnvironmentVariable("PALMVEIN_PALM", palm);
            try
            {
                var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS_AIR_PALM"));
                var prms = new Dictionary<string, object> { { "palm_veins", Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }) } };
                using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS_AIR_PALM", "8"), ref prms)))
                {
                    var main = palmList(run);
                    Click(main, "addButton");
                    var air = window(run, "AirPalmForm");
                    Until(() => Text(air, "qualityLabel") == "Quality: 0%");
                    holdPalm(palm, Palm);
                    var check = sent("CHECK_PALM_IDENTITY");
                    Assert.Equal("2", check.GetParam("palm_user"));
                    Assert.Equal(532, Convert.FromBase64String(check.GetParam("palm_template")).Length);
                    answer(check, "SESSION_PALM_DATA", "|palm_user=7|palm_user_info=Ivanov");     // another person's palm
                    Until(() => Text(air, "infoLabel").Contains("Ivanov"));
                    Assert.False(Enabled(air, "okButton"));
                    answer(check, "SESSION_PALM_DATA", "|palm_user=");
                    Until(() => Enabled(air, "okButton"));
                    Click(air, "okButton");
                    var cfg = Encoding.ASCII.GetString(Convert.FromBase64String(sent("SET_AIRPALM_CFG").GetParam("airpalm_cfg")));
                    Assert.Contains("<serial>6059001</serial>", cfg);
                    Until(() => Text(main, "infoLabel") == "Total templates: 4");   // the stored one and a series of three
                    Click(main, "okButton");
                    Assert.True((bool)run.Done());
                }
                Assert.Equal(4, prms["palm_veins_info"]);
            }
            finally { Environment.SetEnvironmentVariable("PALMVEIN_PALM", null); File.Delete(palm); }
        }

        [Fact]
        public void AScannerSearchAfterADuplicatePalmLeavesOkDisabled()
        {
            var palm = Path.GetTempFileName();
            holdPalm(palm, Palm);
            Environment.SetEnvironmentVariable("PALMVEIN_PALM", palm);
            try
            {
                var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS_AIR_PALM"));
                var prms = new Dictionary<string, object>();
                using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS_AIR_PALM", "8"), ref prms)))
                {
                    var main = palmList(run);
                    Click(main, "addButton");
                    var air = window(run, "AirPalmForm");
                    var check = sent("CHECK_PALM_IDENTITY");
                    answer(check, "SESSION_PALM_DATA", "|palm_user=7|palm_user_info=Ivanov");     // another person's palm
                    Until(() => Text(air, "infoLabel").Contains("Ivanov"));
                    Click(air, "btnRefreshScanners");
                    // the search ends by opening the first scanner found, which enrols the palm again
                    Func<string, bool> isCheck = l => l.StartsWith("<- ") && new DRAREREX.Misc.Msg(l.Substring(3)).Action == "CHECK_PALM_IDENTITY";
                    coreLine(l => isCheck(l) && _coreOut.Count(isCheck) == 2);
                    Assert.False(Enabled(air, "okButton"));
                    Click(air, "cancelButton");
                    Click(main, "cancelButton");
                    Assert.False((bool)run.Done());
                }
                Assert.False(prms.ContainsKey("palm_veins"));
            }
            finally { Environment.SetEnvironmentVariable("PALMVEIN_PALM", null); File.Delete(palm); }
        }

        [Fact]
        public void V5ScannerRetriesALowQualityPalmAndAddsTheNextOne()
        {
            var palm = Path.GetTempFileName();
            File.WriteAllBytes(palm, new byte[] { 128, 129 });
            Environment.SetEnvironmentVariable("PALMVEIN_PALM", palm);
            try
            {
                var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS_PALM_SCANNER"));
                var prms = new Dictionary<string, object>();
                using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS_PALM_SCANNER", "9"), ref prms)))
                {
                    var main = palmList(run);
                    Click(main, "addButton");
                    var scanner = window(run, "PalmScannerForm");
                    Until(() => Text(scanner, "infoLabel").StartsWith("Live captudre failed with status: 11"));   // ENROLL_FAILED
                    holdPalm(palm, Palm);
                    var check = sent("CHECK_PALM_IDENTITY");
                    Assert.Equal(532, Convert.FromBase64String(check.GetParam("palm_template")).Length);
                    answer(check, "SESSION_PALM_DATA", "|palm_user=2");                           // the person's own palm
                    Until(() => Enabled(scanner, "okButton"));
                    Click(scanner, "okButton");
                    Until(() => Text(main, "infoLabel") == "Total templates: 1");
                    Click(main, "okButton");
                    Assert.True((bool)run.Done());
                }
                Assert.Equal(1, prms["palm_veins_info"]);
            }
            finally { Environment.SetEnvironmentVariable("PALMVEIN_PALM", null); File.Delete(palm); }
        }

        [Fact]
        public void ControllerCaptureOfADuplicatePalmAfterAGoodOneDisablesOk()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS_WTC"));
            var prms = new Dictionary<string, object>();
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS_WTC", "6"), ref prms)))
            {
                var main = palmList(run);
                Click(main, "addButton");
                var capture = window(run, "CtrlVeinReadForm");
                var start = sent("START_CAPTURE_PALM");
                answer(start, "SESSION_PALM_DATA", "|palm_user=|palm_template=AAAA|palm_size=3|palm_quality=80");
                Until(() => Enabled(capture, "okButton"));
                answer(start, "SESSION_PALM_DATA", "|palm_user=7|palm_user_info=Ivanov|palm_template=BBBB|palm_size=3|palm_quality=80");   // another person's palm
                Until(() => !Enabled(capture, "okButton"));
                Click(capture, "cancelButton");
                Click(main, "cancelButton");
                Assert.False((bool)run.Done());
            }
        }

        [Fact]
        public void QuasarListShowsAndKeepsTheStoredFaceTemplates()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS_QUASAR") && e.GetType().Assembly.GetName().Name == "ExtensionLib.torlarel");
            var face = Convert.ToBase64String(new byte[] { 9, 9, 9 });
            var prms = new Dictionary<string, object> { { "torlarel_face", face },
                { "palm_veins", Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }) + " " + Convert.ToBase64String(new byte[] { 5, 6, 7, 8 }) } };
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS_QUASAR", "5"), ref prms)))
            {
                var main = palmList(run);
                Until(() => Text(main, "infoLabel") == "Total templates: 1");
                Click(main, "okButton");
                Assert.True((bool)run.Done());
            }
            Assert.Equal(face, prms["torlarel_face"]);
            Assert.Equal(1, prms["torlarel_face_info"]);
        }

        [Fact]
        public void FaceTemplateIsMadeFromAPhotoWithAFaceAndAddedToTheStoredOne()
        {
            // The photos are PNG files under another ending: the second dialog opens in their folder, and Mono's
            // dialog makes thumbnails of the image files it lists on a thread that invokes the dialog while it
            // holds the lock that the dialog's next folder change waits for (a deadlock).
            var dir = Path.Combine(Path.GetTempPath(), "059-face-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Func<string, bool, string> photo = (name, face) =>
            {
                var path = Path.Combine(dir, name);
                using (var bmp = new System.Drawing.Bitmap(120, 160))
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.Clear(System.Drawing.Color.White);
                    if (face) g.FillEllipse(System.Drawing.Brushes.SaddleBrown, 30, 30, 60, 90);
                    bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                }
                return path;
            };
            try
            {
                var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS") && e.GetType().Assembly.GetName().Name == "ExtensionLib.torlarel");
                var prms = new Dictionary<string, object> { { "torlarel_face", Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }) } };
                using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS", "10"), ref prms)))
                {
                    var form = window(run, "TemplateFromPhotoForm");
                    Assert.Equal("Total templates: 1", Text(form, "infoLabel"));
                    Click(form, "photoFromAmButton");                                   // the host hands no photo of this person
                    Until(() => Text(form, "infoLabel") == "No photo");
                    Func<object> shown = () => form.Invoke(new Func<object>(() => ((PictureBox)Get(form, "photoBox")).Image));
                    Click(form, "anotherPhotoButton");
                    PersonCardJobsTests.pickFile(photo("blank.photo", false));        // a photo with no face
                    Until(() => Enabled(form, "createTemplateButton"));
                    Click(form, "createTemplateButton");
                    Until(() => Text(form, "infoLabel").StartsWith("Face undetected"));
                    Click(form, "anotherPhotoButton");
                    PersonCardJobsTests.pickFile(photo("face.photo", true));
                    var blank = shown();
                    Until(() => shown() != blank);
                    Click(form, "createTemplateButton");
                    Until(() => Text(form, "infoLabel") == "Total templates: 2");
                    Click(form, "okButton");
                    Assert.True((bool)run.Done());
                }
                Assert.Equal(2, prms["torlarel_face_info"]);
                Assert.Equal(256, Convert.FromBase64String(((string)prms["torlarel_face"]).Split(' ')[1]).Length);   // the face SDK's template
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
