extern alias p039;
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using p039::ExtensionLib;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.T039
{
    [Collection("PluginWindow")]
    public class RalsalioLiteTests
    {
        [Fact]
        public void FourFingerCaptureOnTheDeviceBecomesThePersonsTemplates()
        {
            var host = new AMHost("MORPHOLITE_SRV", "2") { PersonId = "9" };
            using (var run = new PluginWindow(() =>
            {
                var prms = new Dictionary<string, object>();
                return Tuple.Create(new ExtentionMain().ProcessExtension(host, ref prms), prms);
            }))
            {
                var main = run.Window<MainExtentionForm>();
                Until(() => host.Sent.Count == 1);
                Assert.Equal("GET_PERSON_FINGERS", host.Sent[0].Action);
                host.Core("MORPHOLITE_SRV|2|GET_PERSON_FINGERS|fingerprints_data=");
                Until(() => Enabled(main, "addFingerButton"));

                Click(main, "addFingerButton");
                var read = run.Window<FingerReadForm>();
                Click(read, "startButton");
                Until(() => host.Sent.Count == 2);
                Assert.Equal("START_CAPTURE", host.Sent[1].Action);
                Assert.Equal("1", host.Sent[1].GetParam("first_fingerprint"));  // left little, then the three next to it
                Assert.Equal("4", host.Sent[1].GetParam("count_fingerprint"));
                for (int i = 0; i < 4; i++)
                    host.Core("MORPHOLITE_SRV|2|CAPTURE_DONE|quality=7" + i);
                Until(() => host.Sent.Count == 3);
                Assert.Equal("GET_CAPTURE_RESULT", host.Sent[2].Action);
                var templates = "[{\"fingerprinttemplate\":\"AQI=\",\"fingerprintnumber\":1,\"templatenumber\":false,\"biostatus\":0,\"templatetype\":0}]";
                host.Core("MORPHOLITE_SRV|2|CAPTURE_RESULT|second_template=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(templates)) + "|result_description=done");
                Until(() => Text(read, "infoLabel") == "done");
                Click(read, "okButton");
                Until(() => Enabled(main, "okButton"));

                Click(main, "okButton");
                var result = (Tuple<bool, Dictionary<string, object>>)run.Done();
                Assert.True(result.Item1);
                var stored = JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)result.Item2["morpholite_fingerprint"])));
                Assert.Equal("AQI=", (string)stored[0]["fingerprinttemplate"]);
                Assert.Equal(1, (int)stored[0]["fingerprintnumber"]);
            }
        }
    }
}
