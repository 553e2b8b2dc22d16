using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using AM.Extension.Model;
using QuadeDor;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.AccountManager
{
    /// <summary>016's other jobs (VELDEDOR plug-in) through 002's loader, editors and connector.</summary>
    public partial class PluginHostTests
    {
        /// <summary>The plug-in's own text, as its window shows it.</summary>
        static string text016(string name) => (string)CoreSingleton.Get().PersonExtentions.First(e => e.GetType().Assembly.GetName().Name == "ExtensionLib.veldedor")
            .GetType().Assembly.GetType("ExtensionLib.Properties.Resources").GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        static XElement unpack(object base64) => XElement.Parse(Encoding.Default.GetString(Convert.FromBase64String((string)base64)));

        /// <summary>The property grid's editor service: a dialog editor's window runs modal.</summary>
        sealed class DialogService : IWindowsFormsEditorService
        {
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();
        }

        [Fact]
        public void VeldedorPersonOptionsAreSetForTheDevicesOfTheCoresTree()
        {
            var ext = CoreSingleton.Get().ParamExtentions.Single(e => e.ExtensionName == "VeldedorParamExt");
            Guid gone = Guid.NewGuid(), gate = Guid.NewGuid(), door = Guid.NewGuid(), staff = Guid.NewGuid();
            // the stored options name a terminal the core no longer has
            var field = new PersonField(new PersonFieldExtentionDescriptor("hik_ext", "hik_ext", FieldDBTypes.String, "VeldedorParamExt"),
                Convert.ToBase64String(Encoding.Default.GetBytes(new XElement("VeldedorExtRoot", new XElement("VELDEDOR_K1T605XF", new XAttribute("guid", gone),
                    new XElement("LeaderCard", true))).ToString())));
            using (var run = new PluginWindow(() => { new CustomLibraryValue(field, ext).EditValue(new DialogService()); return null; }))
            {
                var ask = sent("TREE_REQUEST");
                Assert.Equal("VELDEDOR", ask.GetParam("objtype"));
                _core.StandardInput.WriteLine("AM|1|TREE_RESULT|pext_session_guid=" + ask.GetParam("pext_session_guid") + "|tree=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "<TreeResult success=\"true\" requestedType=\"VELDEDOR\"><Child type=\"VELDEDOR\" id=\"1\" name=\"Veldedor\" guid=\"" + Guid.NewGuid() + "\">" +
                    "<Child type=\"VELDEDOR_K1T606X\" id=\"2\" name=\"Gate\" guid=\"" + gate + "\"><Child type=\"VELDEDOR_K1T606X_CARD_GRP\" id=\"3\" name=\"Staff\" guid=\"" + staff + "\"/></Child>" +
                    "<Child type=\"VELDEDOR_28X\" id=\"4\" name=\"Door\" guid=\"" + door + "\"/></Child></TreeResult>")));
                var form = window(run, "ParamExtDialogForm");
                var tree = (TreeView)Get(form, "mainTree");
                Until(() => (int)form.Invoke(new Func<int>(() => tree.Nodes.Count == 1 ? tree.Nodes[0].Nodes.Count : 0)) == 2);
                form.Invoke(new Action(() =>
                {
                    tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Gate");
                    ((CheckBox)Get(form, "leaderCardCheck")).Checked = true;
                    ((NumericUpDown)Get(form, "swipeTimesSpin")).Value = 3;
                    ((CheckedListBox)Get(form, "groupsList")).SetItemChecked(0, true);
                }));
                Until(() => Enabled(form, "applyButton"));
                Click(form, "applyButton");
                run.Done();
            }
            var options = unpack(field.Value).Elements().ToList();
            Assert.Equal(new[] { "VELDEDOR_28X", "VELDEDOR_K1T606X" }, options.Select(o => o.Name.LocalName).OrderBy(n => n));   // the missing terminal is dropped
            var gateOptions = options.Single(o => (Guid)o.Attribute("guid") == gate);
            Assert.Equal("true", gateOptions.Element("LeaderCard").Value);
            Assert.Equal("3", gateOptions.Element("MaxSwipeTimes").Value);
            Assert.Equal(staff.ToString(), gateOptions.Element("Groups").Element("Group").Value);
            Assert.Equal("false", options.Single(o => (Guid)o.Attribute("guid") == door).Element("LeaderCard").Value);
        }

        [Fact]
        public void VeldedorFaceIsCapturedOnTheTerminalWithItsPhoto()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.GetType().FullName == "ExtensionLib.FaceExtentionMain");
            var prms = new Dictionary<string, object>();
            string photo;
            using (var bmp = new System.Drawing.Bitmap(30, 40))
            using (var png = new MemoryStream())
            {
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                photo = Convert.ToBase64String(png.ToArray());
            }
            using (var run = new PluginWindow(() =>
            {
                // as 002's person form runs a plug-in that asks for the session status
                var data = personData("VELDEDOR_K1T605XF_DOOR", "5");
                if (ext.IsNotifySessionStatus("VELDEDOR_K1T605XF_DOOR")) data.CoreConnector.DoReact("PEXT_SESSION_STARTED");
                return ext.ProcessExtension(data, ref prms);
            }))
            {
                var form = window(run, "FaceCaptureForm");
                var session = sent("PEXT_SESSION_STARTED");
                answer(session, "SESSION_ACCEPTED", "");
                Until(() => Enabled(form, "captureButton"));
                Click(form, "captureButton");
                var start = sent("START_CAPTURE_FACE");
                Assert.Equal("1", start.GetParam("pext_redirect"));
                answer(start, "SESSION_FACE_DATA", CaptureDevice);                          // a capture with no template: nothing to keep
                Until(() => Text(form, "infoLabel") == text016("PEXTFaceDataNotPresent"));
                Assert.False(Enabled(form, "okButton"));
                answer(start, "SESSION_FACE_DATA", "|face_t1=AQID|face_q1=81|face_t2=BAUG|face_q2=77|face_pic=" + photo + "|capture_date_time=" + DateTime.Now + CaptureDevice);
                Until(() => Enabled(form, "okButton"));
                Click(form, "okButton");
                Assert.True((bool)run.Done());
            }
            var face = unpack(prms["hik_face"]);
            Assert.Equal(new[] { "AQID", "BAUG" }, face.Elements("template").Select(t => t.Value));
            Assert.Equal("SN1", face.Element("CaptureDevice").Attribute("cd_serial").Value);
            Assert.Equal(new System.Drawing.Size(30, 40), ((System.Drawing.Image)prms["service_photo"]).Size);
        }

        [Fact]
        public void VeldedorDesktopReaderTakesTheNumberTheReaderTyped()
        {
            var ext = CoreSingleton.Get().CardReaderExtentions.Single(e => e.SuitableReaders.Contains("HIK_CR_K1F100_D8E"));
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("HIK_CR_K1F100_D8E", "1"))))
            {
                var form = window(run, "CardReaderDialog");
                Set(form, "cardTextBox", "12A4");                                           // no card number
                Click(form, "okButton");
                Until(() => Text(form, "infoLabel") == text016("Error"));
                Set(form, "cardTextBox", "3054127");
                Click(form, "okButton");
                Assert.Equal("3054127", ((ReadCardData)run.Done()).CardCode);
            }
        }

        [Fact]
        public void VeldedorDesktopFingerprintModuleEnrolsAFingerBesideTheStoredOne()
        {
            var finger = Path.GetTempFileName();                                            // empty: no finger on the sensor yet
            Environment.SetEnvironmentVariable("FPMODULE_FINGER", finger);
            try
            {
                var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.GetType().FullName == "ExtensionLib.FingersExtentionMain" && e.GetType().Assembly.GetName().Name == "ExtensionLib.veldedor");
                Assert.False(ext.IsNotifySessionStatus("HIK_CR_K1F820_F"));                // as the person form asks first
                var prms = new Dictionary<string, object>();
                using (var run = new PluginWindow(() => ext.ProcessExtension(personData("HIK_CR_K1F820_F", "1"), ref prms)))
                {
                    var form = window(run, "FingerprintsCaptureForm");
                    var ask = sent("GET_PERSON_FINGERS");
                    var stored = Convert.ToBase64String(Encoding.Default.GetBytes(new XElement("VeldedorFingerprintsBiometric",
                        new XElement("template", "AQID", new XAttribute("quality", 70), new XAttribute("template_length", 3), new XAttribute("finger_number", 6),
                            new XAttribute("captureDateTime", DateTime.Now),
                            new XElement("CaptureDevice", new XAttribute("cd_core_type", "HIK_CR_K1F820_F"), new XAttribute("cd_core_id", "1"), new XAttribute("cd_core_name", ""),
                                new XAttribute("cd_core_guid", Guid.Empty), new XAttribute("cd_hw_type", "K1F820-F 1.0"), new XAttribute("cd_serial", "")))).ToString()));
                    answer(ask, "GET_PERSON_FINGERS", "|hik_fingers=" + stored);
                    Until(() => Text(form, "infoLabel") == text016("SelectFingerInvitation"));
                    var selector = Get(form, "fingerSelector");
                    form.Invoke(new Action(() => selector.GetType().GetProperty("SelectedFinger").SetValue(selector, 7)));
                    Until(() => Enabled(form, "controlButton"));
                    Click(form, "controlButton");
                    Until(() => Text(form, "infoLabel") == text016("ErrorTimeout"));         // nothing pressed on the module
                    Assert.False(Enabled(form, "okButton"));
                    File.WriteAllBytes(finger, Enumerable.Range(0, 160).Select(i => (byte)i).ToArray());
                    Click(form, "controlButton");
                    Until(() => Enabled(form, "okButton"));
                    Assert.Equal("K1F820-F 1.0", Text(form, "infoHWTypeLabel"));
                    Click(form, "okButton");
                    Assert.True((bool)run.Done());
                }
                var fingers = unpack(prms["hik_fingers"]).Elements("template").ToList();
                Assert.Equal(new[] { "6", "7" }, fingers.Select(f => f.Attribute("finger_number").Value).OrderBy(n => n));
                // the module's template: the mean gray of each 20x20 block of the rows 0, 1 .. 159
                Assert.Equal(Enumerable.Range(0, 64).Select(i => (byte)(i % 8 * 20 + 9)), Convert.FromBase64String(fingers.Single(f => f.Attribute("finger_number").Value == "7").Value));
            }
            finally { Environment.SetEnvironmentVariable("FPMODULE_FINGER", null); File.Delete(finger); }
        }
            [Fact]
        public void VeldedorCardGeneratorAddsARandomCardThatThePersonCardSaves()
        {
            var person = CoreSingleton.Get().Storage.Persons.Single(p => p.CoreId == "2");
            using (var run = new PluginWindow(() => { using (var card = new PersonModifyForm(person, null, null)) return card.ShowDialog() == DialogResult.OK ? card.GetResult() : null; }))
            {
                var card = window(run, "PersonModifyForm");
                // the AM object's card format takes no "H" facility: every number the generator draws is refused
                Click(card, "_cardsManagementButton");
                var refused = window(run, "MessageBoxForm");
                Assert.Equal(text016("CardGenUITryLimit"), (string)refused.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(refused));  // Mono's message box
                refused.BeginInvoke(new Action(refused.Close));
                Until(() => !(bool)card.Invoke(new Func<bool>(() => Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm"))));
                Assert.Equal(0, (int)card.Invoke(new Func<int>(() => ((ListView)Get(card, "_cardsList")).Items.Count)));

                // the core sets the VELDEDOR card format: facility "H", a number 1..65535
                _core.StandardInput.WriteLine("AM|1|SET_PARAMS|name=AM|operator_id=1|departments_add=1|users_add=1|control_readers=1|cards_settings=" + Convert.ToBase64String(Encoding.Default.GetBytes(
                    "<CardsSettings CardType=\"Veldedor\" MinAmount=\"Unlimited\" MaxAmount=\"Unlimited\"><FacilitySettings Mode=\"FixedChar\" Min=\"0\" Max=\"0\" Pattern=\"H\"/>" +
                    "<CodeSettings Mode=\"Decimal\" Min=\"1\" Max=\"65535\"/></CardsSettings>")));
                Until(() => CoreSingleton.Get().Root.CardsSettings.CardType == CardTypes.Veldedor);
                Click(card, "_cardsManagementButton");
                Until(() => (int)card.Invoke(new Func<int>(() => ((ListView)Get(card, "_cardsList")).Items.Count)) == 1);
                Click(card, "_personSaveButton");
                var saved = (Person)run.Done();                                            // the person the card hands its view to send
                var generated = saved.Cards.Single();
                Assert.Equal("H", generated.Facility);
                Assert.InRange(int.Parse(generated.CardCode), 1, 65534);
            }
        }
    }
}
