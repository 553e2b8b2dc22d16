extern alias p022;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AM.Extension.Model;
using p022::ExtensionLib;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.T022
{
    /// <summary>The card window runs as 002 runs it; the card is a file on the IM1100U stand-in.</summary>
    [Collection("PluginWindow")]
    public class DraromexTests : IDisposable
    {
        readonly string _card = Path.GetTempFileName();
        readonly AMHost _host = new AMHost("DRAROMEX", "1") { PersonId = "7" };
        readonly PluginWindow _run;
        readonly Form _form;

        public DraromexTests()
        {
            Environment.SetEnvironmentVariable("IM1100U_CARD", _card);
            _run = new PluginWindow(() => new ExtentionMain().ProcessExtension(_host));
            _form = _run.Window<MainExtentionForm>();
            Until(() => _host.Sent.Count > 0);
        }

        public void Dispose()
        {
            _run.Dispose();
            Environment.SetEnvironmentVariable("IM1100U_CARD", null);
            File.Delete(_card);
        }

        [Fact]
        public void CardGetsTheCoreCounterWrittenAndIsReturned()
        {
            Assert.Equal("UPDATE_COUNTER", _host.Sent[0].Action);
            Assert.Equal("7", _host.Sent[0].GetParam("person_id"));
            _host.Core("DRAROMEX|1|UPDATE_COUNTER|USERS_CARD=|draromex_counter=543001");
            Assert.Equal("0000543001000000", Text(_form, "textBoxDataW"));

            Click(_form, "WriteCardBlockButton");
            Until(() => Text(_form, "textBoxLog").Contains("Card block written: 0000543001000000"));
            Assert.Equal("0000543001000000", Encoding.ASCII.GetString(File.ReadAllBytes(_card), 4 * 16, 16)); // sector 1, block 4

            Click(_form, "DoneButton");
            var card = (ReadCardData)_run.Done();
            Assert.Equal("543002", _host.Sent.Last().GetParam("draromex_counter"));
            Assert.Equal("543001", card.CardCode);
        }

        [Fact]
        public void AfterAKeyChangeTheOldKeyNoLongerOpensTheSector()
        {
            Set(_form, "textBoxOldPasC", "FFFFFFFFFFFF");
            Set(_form, "textBoxNewPasC", "A0A1A2A3A4A5");
            Set(_form, "textBoxNewPas2C", "A0A1A2A3A4A5");
            Click(_form, "ModifyPasswordButton");
            Until(() => Text(_form, "textBoxLog").Contains("New sector key written"));

            Set(_form, "textBoxDataW", "X");  // one character: its padding once fell short of 36 digits and the write task died
            Click(_form, "WriteCardBlockButton");
            Until(() => Text(_form, "infoLabel") == "Sector login failed");
        }
    }
}
