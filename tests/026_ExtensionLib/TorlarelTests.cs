extern alias p026;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using p026::ExtensionLib;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.T026
{
    [Collection("PluginWindow")]
    public class TorlarelTests
    {
        static string b64(string s) => Convert.ToBase64String(Encoding.ASCII.GetBytes(s));

        [Fact]
        public void ControllerCaptureIsAddedToTheStoredTemplates()
        {
            var host = new AMHost("BSVEINS_BS4", "3") { PersonId = "5" };
            using (var run = new PluginWindow(() =>
            {
                var prms = new Dictionary<string, object>();
                return Tuple.Create(new ExtentionMain().ProcessExtension(host, ref prms), prms);
            }))
            {
                var main = run.Window<MainExtensionForm>();
                Until(() => host.Sent.Count == 1);
                Assert.Equal("GET_PERSON_FINGERS", host.Sent[0].Action);
                Assert.Equal("5", host.Sent[0].GetParam("person_id"));
                host.Core("BSVEINS_BS4|3|GET_PERSON_FINGERS|torlarel2_fingerprint=" + b64("<root><fingerprint>T1</fingerprint></root>") + "|quality=60");
                Until(() => Text(main, "infoLabel") == "Total templates: 1");
                Assert.False(Enabled(main, "okButton"));

                Click(main, "addFingerButton");
                var capture = run.Window<QuadeDorForm>();
                Until(() => host.Sent.Count == 2);
                Assert.Equal("START_CAPTURE_FINGER", host.Sent[1].Action);
                host.Core("BSVEINS_BS4|3|SESSION_FINGER_DATA|finger_template=T2|finger_quality=77");
                Until(() => Enabled(capture, "okButton"));
                Click(capture, "okButton");
                Until(() => Text(main, "infoLabel") == "Total templates: 2");

                Click(main, "okButton");
                var result = (Tuple<bool, Dictionary<string, object>>)run.Done();
                Assert.True(result.Item1);
                Assert.Equal(2, result.Item2["torlarel2_fingerprint_info"]);
                var xml = XElement.Parse(Encoding.ASCII.GetString(Convert.FromBase64String((string)result.Item2["torlarel2_fingerprint"])));
                Assert.Equal(new[] { "T1", "T2" }, xml.Elements("fingerprint").Select(e => e.Value));
            }
        }
    }
}
