extern alias p061;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AM.Extension.Model;
using p061::ExtensionLib;
using p061::tortavio.run.Utility;
using Xunit;

namespace Tests.T061
{
    public class QrPassTests
    {
        static IEnumerable<Control> all(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x)));

        static TreeElement dev(string id, string name, string mac) => new TreeElement
        {
            ObjectType = "TORTAVIO_DEVICE", ObjectId = id, ObjectName = name,
            Parameters = new[] { new ElementParam { Name = "_mac_address", Value = mac } }
        };

        [Fact]
        public void PassForOneDeviceIsTheHeaderAndTheEncryptedPayload()
        {
            var host = new AMHost("TORTAVIO_DEVICE", "1");
            using (var form = new QrCodeForm(host, new Dictionary<string, object> { { "fio", "Ivanov" } }))
            {
                form.Show();
                Assert.Equal(new[] { "TORTAVIO", "TORTAVIO_DEVICE" }, host.TreeRequests);
                host.Tree(new ObjectsTree { RequestedType = "TORTAVIO", RootLevel = new[] { new TreeElement { ObjectType = "TORTAVIO", ObjectId = "1",
                    Parameters = new[] { new ElementParam { Name = "key", Value = "305419896" } } } } });
                host.Tree(new ObjectsTree { RequestedType = "TORTAVIO_DEVICE", RootLevel = new[] { dev("1", "Gate", "00:11:22:AA:BB:CC"), dev("2", "Door", "00:11:22:DD:EE:FF") } });
                var devices = all(form).OfType<CheckedListBox>().Single();
                Assert.Equal(2, devices.Items.Count);
                devices.SetItemChecked(1, true);
                all(form).OfType<NumericUpDown>().Single().Value = 3;
                all(form).OfType<Button>().Single(b => b.Text == "Create").PerformClick();
                Assert.Equal("GET_FACE", host.Sent.Single().Action);

                host.Core("TORTAVIO_DEVICE|1|GET_FACE|number=1234");

                var text = form.GetPersonQrData(out var picture);
                Assert.NotNull(picture);
                Assert.StartsWith("Ivanov|000004D20600", text);  // card 1234, 6 blocks, no remainder, empty key field
                var payload = XXTEA.Decrypt(text.Substring(19), new uint[] { 305419896, 305419896, 305419896, 305419896 });
                // no time limit, 3 passes, open by low 6 MAC digits, no delay, then 24 time digits, 1 MAC: DDEEFF
                Assert.Equal("0003020000300000", payload.Substring(0, 16));
                Assert.Equal("01DDEEFF", payload.Substring(40));
            }
        }

        /// <summary>A pass for any device, the reader's number given; the form shown.</summary>
        static QrCodeForm anyDevicePass(AMHost host, string number, params ElementParam[] root)
        {
            var form = new QrCodeForm(host, new Dictionary<string, object> { { "fio", "Ivanov" } });
            form.Show();
            host.Tree(new ObjectsTree { RequestedType = "TORTAVIO", RootLevel = new[] { new TreeElement { ObjectType = "TORTAVIO", ObjectId = "1", Parameters = root } } });
            all(form).OfType<CheckBox>().First().Checked = true;   // access to any device
            all(form).OfType<Button>().Single(b => b.Text == "Create").PerformClick();
            host.Core("TORTAVIO_DEVICE|1|GET_FACE|number=" + number);
            return form;
        }

        [Fact]
        public void ANegativeNumberFromTheReaderMakesNoPass()
        {
            using (var form = anyDevicePass(new AMHost("TORTAVIO_DEVICE", "1"), "-1"))
            {
                Assert.Null(form.GetPersonQrData(out var picture));
                Assert.Equal("Incorrect QR number!", all(form).OfType<Label>().Last().Text);   // the info line
            }
        }

        [Fact]
        public void AMailThatCannotBeSentIsReported()
        {
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            var port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();                                          // no SMTP server on this port
            using (var form = anyDevicePass(new AMHost("TORTAVIO_DEVICE", "1"), "1234",
                new ElementParam { Name = "smtp_server", Value = "127.0.0.1" }, new ElementParam { Name = "smtp_port", Value = port.ToString() },
                new ElementParam { Name = "mailing_address", Value = "passes@example.com" }))
            {
                Assert.NotNull(form.GetPersonQrData(out var picture));
                all(form).OfType<TextBox>().Last().Text = "ivanov@example.com";     // the e-mail box
                all(form).OfType<Button>().Single(b => b.Text == "Send").PerformClick();
                Assert.NotEqual("", all(form).OfType<Label>().Last().Text);                     // the info line tells of the failure
            }
        }
    }
}
