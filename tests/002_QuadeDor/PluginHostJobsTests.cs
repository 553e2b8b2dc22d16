using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using AM.Extension.Model;
using DRAREREX.Misc;
using Newtonsoft.Json.Linq;
using QuadeDor;
using QuadeDor.GUI;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.AccountManager
{
    /// <summary>One job of each of 033, 035, 039 and 061 as 002 loads and connects them.</summary>
    public partial class PluginHostTests
    {
        /// <summary>The n-th message with this action the core got (a new connector, a new session).</summary>
        Msg sent(string action, int n)
        {
            string line = null;
            coreLine(_ => (line = _coreOut.Where(l => l.StartsWith("<- ") && new Msg(l.Substring(3)).Action == action).ElementAtOrDefault(n)) != null);
            return new Msg(line.Substring(3));
        }

        static IEnumerable<Control> all(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x)));

        [Fact]
        public void CardReaderReadsThroughTheReaderServiceAndRepeatsTheReadWhenTheCoreSaysAutoRead()
        {
            using (var service = new UnifiedCrProcess())
            {
                Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_ADDR", "127.0.0.1");
                Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_PORT", service.Port.ToString());
                try
                {
                    var ext = CoreSingleton.Get().CardReaderExtentions.Single(e => e.SuitableReaders.Contains("COMMON_READERS_ROOT"));
                    ReadCardData card;
                    using (var run = new PluginWindow(() => ext.ProcessExtension(personData("COMMON_READERS_ROOT", "1"))))
                    {
                        answer(sent("GET_MDL_PARAMS", 0), "GET_MDL_PARAMS", "|autoread=0");
                        var dialog = window(run, "ReaderDialog");
                        Button uid = null;
                        Until(() => (uid = (Button)dialog.Invoke(new Func<Button>(() => dialog.Controls.Find("uid", true).OfType<Button>().FirstOrDefault()))) != null);
                        Until(() => (bool)dialog.Invoke(new Func<bool>(() => ((ListBox)Get(dialog, "listBox")).Items.Contains("Duty"))));  // the service's WebSocket greeting
                        dialog.BeginInvoke(new Action(() => uid.PerformClick()));
                        card = (ReadCardData)run.Done();
                    }
                    // the virtual reader's random card in its default format, Wiegand 24: facility one byte, number two
                    Assert.InRange(uint.Parse(card.Facility), 0u, 255u);
                    Assert.InRange(uint.Parse(card.CardCode), 0u, 65535u);
                    // the request that worked is stored at the service under the reader's id ...
                    using (var http = new HttpClient())
                        Assert.Contains("\"actionId\":\"uid\"", http.GetStringAsync(service.BaseUri + "reader/configuration").Result);

                    // ... and repeated with no window work when the core's module says autoread
                    using (var run = new PluginWindow(() => ext.ProcessExtension(personData("COMMON_READERS_ROOT", "1"))))
                    {
                        answer(sent("GET_MDL_PARAMS", 1), "GET_MDL_PARAMS", "|autoread=1");
                        card = (ReadCardData)run.Done();
                    }
                    Assert.InRange(uint.Parse(card.Facility), 0u, 255u);
                    Assert.InRange(uint.Parse(card.CardCode), 0u, 65535u);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_ADDR", null);
                    Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_PORT", null);
                }
            }
        }

        sealed class DropDownService : IWindowsFormsEditorService
        {
            readonly Action<Control> _user;
            public DropDownService(Action<Control> user) { _user = user; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) => _user(control);
            public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
        }

        [Fact]
        public void PersonFieldsDescribedInTheDralariaFileGetTheirTextsAndEditors()
        {
            // the core's folder (no InstallPath in the registry: the program's folder) holds the person file and its texts
            var modules = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules64");
            Directory.CreateDirectory(Path.Combine(modules, "iv"));
            Directory.CreateDirectory(Path.Combine(modules, "en"));
            try
            {
                File.WriteAllText(Path.Combine(modules, "iv", "dralaria.person.axcnfg"), @"{""Root"":{""InternalType"":""ROOT"",""Units"":[{""InternalType"":""PERSON"",""Units"":[],""Properties"":[
                    {""Id"":""access_mode"",""Type"":""int32"",""DefaultValue"":1,""EnumConstraint"":{""Items"":[{""Name"":""$Card"",""Value"":1},{""Name"":""$Face"",""Value"":2}]}},
                    {""Id"":""floor"",""Type"":""int32"",""RangeConstraint"":{""Min"":1,""Max"":9,""Default"":1}}]}]}}");
                File.WriteAllText(Path.Combine(modules, "en", "dralaria.person.resx"),
                    @"<root><data name=""Card"" xml:space=""preserve""><value>Card only</value></data><data name=""Face"" xml:space=""preserve""><value>Face only</value></data></root>");

                // fields the core declares as edited by the "Dralaria" library ({U:Dralaria} in their titles)
                PersonField field(string name, object value) => new PersonField(new PersonFieldExtentionDescriptor(name, name, FieldDBTypes.Integer, "Dralaria"), value);
                Assert.Equal("Face only", Utils.GetDecorateFieldValue(field("access_mode", 2)));
                Assert.Equal("Card only", Utils.GetDecorateFieldValue(field("access_mode", 7)));  // unknown value: the default item
                Assert.Equal("5", Utils.GetDecorateFieldValue(field("floor", 5)));

                var ext = CoreSingleton.Get().ParamExtentions.Single(e => e.ExtensionName == "Dralaria");
                var floor = field("floor", 5);
                new CustomLibraryValue(floor, ext).EditValue(new DropDownService(c => all(c).OfType<NumericUpDown>().Single().Value = 7));
                Assert.Equal(7, floor.Value);
                var mode = field("access_mode", 2);
                new CustomLibraryValue(mode, ext).EditValue(new DropDownService(c => { }));  // closed with no choice: the value stays
                Assert.Equal("2", mode.Value.ToString());
            }
            finally { Directory.Delete(modules, true); }
        }

        [Fact]
        public void FourFingerCaptureOnTheDeviceBecomesThePersonsTemplates()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("MORPHOLITE_SRV"));
            var prms = new Dictionary<string, object>();
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("MORPHOLITE_SRV", "2"), ref prms)))
            {
                var main = window(run, "MainExtentionForm");
                var ask = sent("GET_PERSON_FINGERS");
                Assert.Equal("2", ask.GetParam("person_id"));
                answer(ask, "GET_PERSON_FINGERS", "|fingerprints_data=");
                Until(() => Enabled(main, "addFingerButton"));

                Click(main, "addFingerButton");
                var read = window(run, "FingerReadForm");
                Click(read, "startButton");
                var start = sent("START_CAPTURE");
                Assert.Equal("1", start.GetParam("pext_redirect"));
                Assert.Equal("1", start.GetParam("first_fingerprint"));  // left little, then the three next to it
                Assert.Equal("4", start.GetParam("count_fingerprint"));
                for (int i = 0; i < 4; i++)
                    answer(start, "CAPTURE_DONE", "|quality=7" + i);
                var result = sent("GET_CAPTURE_RESULT");
                var templates = "[{\"fingerprinttemplate\":\"AQI=\",\"fingerprintnumber\":1,\"templatenumber\":false,\"biostatus\":0,\"templatetype\":0}]";
                answer(result, "CAPTURE_RESULT", "|second_template=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(templates)) + "|result_description=done");
                Until(() => Text(read, "infoLabel") == "done");
                Click(read, "okButton");
                Until(() => Enabled(main, "okButton"));

                Click(main, "okButton");
                Assert.True((bool)run.Done());
                var stored = JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)prms["morpholite_fingerprint"])));
                Assert.Equal("AQI=", (string)stored[0]["fingerprinttemplate"]);
                Assert.Equal(1, (int)stored[0]["fingerprintnumber"]);
            }
        }

        [Fact]
        public void PassForAnyDeviceTakesItsNumberFromTheReader()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("TORTAVIO_DEVICE"));
            var prms = new Dictionary<string, object> { { "fio", "Klein Boris" } };
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("TORTAVIO_DEVICE", "1"), ref prms)))
            {
                var form = window(run, "QrCodeForm");
                Assert.Equal("TORTAVIO", sent("TREE_REQUEST").GetParam("objtype"));
                form.Invoke(new Action(() => all(form).OfType<CheckBox>().First().Checked = true));  // access to any device
                form.BeginInvoke(new Action(() => all(form).OfType<Button>().Single(b => b.Text == "Create").PerformClick()));
                var ask = sent("GET_FACE");
                Assert.Equal("1", ask.GetParam("pext_redirect"));
                answer(ask, "GET_FACE", "|number=1234");
                Button ok = null;
                Until(() => (bool)form.Invoke(new Func<bool>(() => (ok = all(form).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK)).Enabled)));
                form.BeginInvoke(new Action(() => ok.PerformClick()));
                Assert.True((bool)run.Done());
                Assert.StartsWith("Klein Boris|000004D2", (string)prms["photo"]);  // card 1234
                Assert.IsType<Bitmap>(prms["service_photo"]);
            }
        }
    }
}
