extern alias p044;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using p044::ExtensionLib;
using Xunit;

namespace Tests.T044
{
    public class FPCaptureTests
    {
        [Fact]
        public void StoredFingersComeBackInTheirSlots()
        {
            var stored = new JArray();
            for (int i = 0; i < 10; i++)
                stored.Add(i == 2 ? JObject.Parse("{ReaderSerial:'S1',ReaderModel:'M',ReaderVendor:'V',CaptureTime:'2024-01-02T03:04:05',FingerData:'AQID'}") : null);
            var host = new AMHost("ZK_FP_READER", "1");
            host.PersonParams["zk_fingerprints"] = stored.ToString();
            using (var form = new FPCaptureForm(host, new Dictionary<string, object>()))
            {
                var result = JArray.Parse(form.GetResult());
                Assert.Equal(10, result.Count);
                Assert.Equal("S1", (string)result[2]["ReaderSerial"]);
                Assert.Equal("AQID", (string)result[2]["FingerData"]);
                Assert.Equal(JTokenType.Null, result[3].Type);
            }
        }
    }
}
