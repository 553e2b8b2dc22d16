using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using QuadeDor;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.AccountManager
{
    /// <summary>016's and 059's jobs through 002's loader and connector (see PluginHostTests).</summary>
    public partial class PluginHostTests
    {
        const string CaptureDevice = "|face_cd_core_type=VELDEDOR_K1T605XF|face_cd_core_id=5|face_cd_core_name=Entry|face_cd_core_guid=6f1c8e0e-0d9b-4a5e-9a51-1c1c1c1c1c1c|face_cd_hw_type=K1T605|face_cd_hw_serial=SN1";

        [Fact]
        public void VeldedorFingerprintsKeepTheStoredFingerAndAddACapturedOne()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.GetType().FullName == "ExtensionLib.FingersExtentionMain" && e.GetType().Assembly.GetName().Name == "ExtensionLib.veldedor");
            Assert.True(ext.IsNotifySessionStatus("VELDEDOR_K1T605XF_DOOR"));   // as the person form asks first
            var stored = Convert.ToBase64String(Encoding.Default.GetBytes(new XElement("VeldedorFingerprintsBiometric",
                new XElement("template", Convert.ToBase64String(new byte[] { 1, 2, 3 }), new XAttribute("quality", 70), new XAttribute("template_length", 3),
                    new XAttribute("finger_number", 1), new XAttribute("captureDateTime", DateTime.Now),
                    new XElement("CaptureDevice", new XAttribute("cd_core_type", "VELDEDOR_K1T605XF"), new XAttribute("cd_core_id", "5"), new XAttribute("cd_core_name", "Entry"),
                        new XAttribute("cd_core_guid", Guid.NewGuid()), new XAttribute("cd_hw_type", "K1T605"), new XAttribute("cd_serial", "SN1")))).ToString()));
            var prms = new Dictionary<string, object>();
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("VELDEDOR_K1T605XF_DOOR", "5"), ref prms)))
            {
                var form = window(run, "FingerprintsCaptureForm");
                var ask = sent("GET_PERSON_FINGERS");
                Assert.Equal("2", ask.GetParam("person_id"));
                answer(ask, "GET_PERSON_FINGERS", "|hik_fingers=" + stored);
                answer(ask, "SESSION_ACCEPTED", "");
                Until(() => Enabled(form, "fingerSelector"));
                var selector = Get(form, "fingerSelector");
                form.Invoke(new Action(() => selector.GetType().GetProperty("SelectedFinger").SetValue(selector, 2)));
                Until(() => Enabled(form, "controlButton"));
                Click(form, "controlButton");
                var start = sent("START_CAPTURE_FINGER");
                Assert.Equal("2", start.GetParam("finger_number"));
                answer(start, "SESSION_BIO_FAILED", "|info=Finger not recognized");          // the device's failure: capture again
                Until(() => Text(form, "infoLabel") == "Finger not recognized");
                Assert.False(Enabled(form, "okButton"));
                Click(form, "controlButton");
                Until(() => _coreOut.Count(l => l.Contains("START_CAPTURE_FINGER")) == 2);
                answer(start, "SESSION_FINGER_DATA", "|finger_t=" + Convert.ToBase64String(new byte[] { 9, 8, 7, 6 }) + "|finger_q=80|finger_tl=4|capture_date_time=" + DateTime.Now + CaptureDevice);
                Until(() => Enabled(form, "okButton"));
                Click(form, "okButton");
                Assert.True((bool)run.Done());
            }
            var fingers = XElement.Parse(Encoding.Default.GetString(Convert.FromBase64String((string)prms["hik_fingers"]))).Elements("template");
            Assert.Equal(new[] { "1", "2" }, fingers.Select(f => f.Attribute("finger_number").Value).OrderBy(n => n));
        }

        [Fact]
        public void PalmVeinsAddATemplateCapturedOnTheController()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS_WTC"));
            var prms = new Dictionary<string, object> { { "palm_veins", Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }) } };
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS_WTC", "6"), ref prms)))
            {
                Until(() => run.Error != null || Application.OpenForms.Cast<Form>().Any(f => f.GetType().FullName == "ExtensionLib.Extension.MainExtentionForm"));
                Assert.Null(run.Error);
                var main = Application.OpenForms.Cast<Form>().Single(f => f.GetType().FullName == "ExtensionLib.Extension.MainExtentionForm");
                Until(() => Text(main, "infoLabel") == "Total templates: 1");
                Click(main, "addButton");
                var capture = window(run, "CtrlVeinReadForm");
                var start = sent("START_CAPTURE_PALM");
                answer(start, "SESSION_PALM_DATA", "|palm_user=7|palm_user_info=Ivanov|palm_template=AAAA|palm_size=3|palm_quality=80");   // another person's palm
                Until(() => Text(capture, "infoLabel").Contains("Ivanov"));
                Assert.False(Enabled(capture, "okButton"));
                answer(start, "SESSION_PALM_DATA", "|palm_user=|palm_template=" + Convert.ToBase64String(new byte[] { 5, 6, 7, 8, 9 }) + "|palm_size=5|palm_quality=77");
                Until(() => Enabled(capture, "okButton"));
                Click(capture, "okButton");
                Until(() => Text(main, "infoLabel") == "Total templates: 2");
                Click(main, "okButton");
                Assert.True((bool)run.Done());
            }
            Assert.Equal(2, prms["palm_veins_info"]);
            Assert.Equal(2, ((string)prms["palm_veins"]).Split(' ').Length);
        }
    }
}
