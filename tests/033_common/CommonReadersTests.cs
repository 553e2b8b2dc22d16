extern alias p033;
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using AM.Extension.Model;
using p033::common.readers.amext.common_extension;
using p033::common.readers.amext.views;
using UnifiedCr;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.T033
{
    /// <summary>The card dialog against the unifiedcr stand-in (an external service: ACFA_COMMON_READERS_ADDR/PORT).</summary>
    [Collection("PluginWindow")]
    public class CommonReadersTests : IDisposable
    {
        readonly CardReaderService _service = new CardReaderService(IPAddress.Loopback, 0);

        public CommonReadersTests()
        {
            Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_ADDR", "127.0.0.1");
            Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_PORT", _service.Port.ToString());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_ADDR", null);
            Environment.SetEnvironmentVariable("ACFA_COMMON_READERS_PORT", null);
            _service.Dispose();
        }

        static ReadCardData read(AMHost host, string autoread, Action<Form> user)
        {
            var sent = host.Sent.Count;
            using (var run = new PluginWindow(() => new CardEntrypoint().ProcessExtension(host)))
            {
                Until(() => host.Sent.Count > sent);
                Assert.Equal("GET_MDL_PARAMS", host.Sent.Last().Action);
                host.Core("COMMON_READERS_ROOT|1|GET_MDL_PARAMS|autoread=" + autoread);
                if (user != null) user(run.Window<ReaderDialog>());
                return (ReadCardData)run.Done();
            }
        }

        [Fact]
        public void ManualReadIsSavedAndRepeatedByAutoRead()
        {
            var host = new AMHost("COMMON_READERS_ROOT", "1");
            _service.Card = "16:4660";
            var card = read(host, "0", dialog =>
            {
                Button uid = null;
                Until(() => (uid = (Button)dialog.Invoke(new Func<Button>(() => dialog.Controls.Find("uid", true).OfType<Button>().FirstOrDefault()))) != null);
                Until(() => (bool)dialog.Invoke(new Func<bool>(() => ((ListBox)Get(dialog, "listBox")).Items.Contains("Duty"))));  // the service's WebSocket greeting
                dialog.BeginInvoke(new Action(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(uid, new object[] { EventArgs.Empty })));
            });
            Assert.Equal("16", card.Facility);
            Assert.Equal("4660", card.CardCode);

            _service.Card = "17:5000";
            card = read(host, "1", null);  // no window work: the saved request is repeated
            Assert.Equal("17", card.Facility);
            Assert.Equal("5000", card.CardCode);
        }
    }
}
